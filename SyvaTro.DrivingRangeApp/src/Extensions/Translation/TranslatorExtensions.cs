/*
 * String extensions that pass the text and its arguments to Translator.Format; the numeric
 * overload also sends a null argument.
 */
using SyvaTro.Api.Measures;

namespace SyvaTro.DrivingRangeApp.Extensions.Translation
{
    public static class TranslatorExtensions
    {
        public static string TranslateFormat(this string text, params string[] args)
        {
            return Translator.Format(text, args);
        }

        public static string TranslateFormat(this string text, int number, params string[] args)
        {
            return Translator.Format(text, number, null, args);
        }
    }
}
