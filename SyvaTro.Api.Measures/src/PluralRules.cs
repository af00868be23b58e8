using System;

namespace SyvaTro.Api.Measures
{
    /// <summary>
    /// Picks which of a text's plural forms fits a number, by language.
    /// </summary>
    static class PluralRules
    {
        /// <summary>
        /// The rule takes the number and the count of forms, and returns the index of the form.
        /// </summary>
        public static Func<decimal, int, int> GetPluralRule(string twoLetterISOLanguageName)
        {
            switch (twoLetterISOLanguageName)
            {
                // One form for every number.
                case "ja":
                case "ko":
                case "zh":
                    return (n, count) => 0;
                // The singular also takes zero and fractions below two.
                case "fr":
                    return (n, count) => n < 2 ? 0 : 1;
                default:
                    return (n, count) => n == 1 ? 0 : 1;
            }
        }
    }
}
