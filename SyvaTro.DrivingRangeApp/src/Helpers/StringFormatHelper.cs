using System.Text.RegularExpressions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    public class StringFormatHelper
    {
        /// <summary>
        /// Determines whether a bayName can be converted to an int and then
        /// translates it accordingly if so.
        /// </summary>
        /// <param name="bayName">bayName to evaluate</param>
        /// <param name="useShortString">whether or not to use the short string in the translation, defaults to false </param>
        public static string FixBayName(string bayName, bool useShortString = false)
        {
            if (!string.IsNullOrEmpty(bayName))
            {
                if (int.TryParse(bayName, out _))
                {
                    if (!useShortString)
                    {
                        return TranslatorExtensions.TranslateFormat(SyvaTro.DrivingRangeApp.Resources.Strings.BayWithOnlyDigit, "bayNumber", bayName);
                    }
                    return TranslatorExtensions.TranslateFormat(SyvaTro.DrivingRangeApp.Resources.Strings.BayWithOnlyDigitShort, "bayNumber", bayName);
                }
                return bayName;
            }
            return SyvaTro.DrivingRangeApp.Resources.Strings.BayNotAvailable;
        }

        /// <summary>
        /// Tokens are used as regex patterns, so special characters must be escaped by the caller.
        /// The greedy group spans to the last closing token, and no match gives an empty string.
        /// </summary>
        public static string GetSubstringBetweenTokens(string input, string tokenA, string tokenB = null)
        {
            if (string.IsNullOrEmpty(input) || string.IsNullOrEmpty(tokenA))
                return null;

            var regex = new Regex(tokenA + "(.*)" + (tokenB ?? tokenA));
            return regex.Match(input).Groups[1].Value;
        }
    }
}
