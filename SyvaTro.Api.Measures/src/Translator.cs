/*
 * Turns a text into its final form in two stages: an optional plural selection that picks one
 * '|'-separated variant by a number, then substitution of %name% placeholders from name/value
 * pairs. Variants can carry an explicit set such as {1,2} or an interval such as [2,5[, and these
 * are checked first. Otherwise the language's plural rule chooses among the plain variants. The
 * TranslatorExtensions methods only forward strings to Translator.Format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SyvaTro.Api.Measures
{
    static class TranslatorExtensions
    {
        public static string TranslateFormat(this string text, params string[] args)
        {
            return Translator.Format(text, args);
        }

        public static string TranslateFormat(this string text, double number, IFormatProvider formatProvider = null, params string[] args)
        {
            return Translator.Format(text, number, formatProvider, args);
        }
    }

    /// <summary>
    /// The translator goal is to translate strings like this
    /// {0:GolfCenter} strikes has been checked in, register into the game
    ///
    /// C-plural example. Value for GolfCenter is
    /// &lt;test>
    ///  &lt;i18n>
    ///    &lt;pluralCase> {1} golf center&lt;/pluralCase>
    ///    &lt;pluralCase> [2, 3] small town&lt;/pluralCase>
    ///    &lt;pluralCase> {4,5,6,7,8} %%0%% center&lt;/pluralCase>
    ///    &lt;pluralCase> ] 8, Inf [ Major city&lt;/pluralCase>
    ///    &lt;pluralCase> ] -Inf, 8, [ Metropolis&lt;/pluralCase>
    ///  &lt;/i18n>
    ///&lt;/test>
    ///
    /// I-plural example, same as above plus
    ///  &lt;pluralCase> in form itest1&lt;/pluralCase>
    ///  &lt;pluralCase> in form itest1&lt;/pluralCase>
    ///  &lt;pluralCase> in form itest2&lt;/pluralCase>
    ///
    /// String example
    ///  &lt;pluralCase> in category teststring: text in category teststring&lt;/pluralCase>
    ///
    /// /// </summary>
    public class Translator
    {
        static char placeHolderPrefix = '%';
        static char placeHolderSuffix = '%';
        static char pluralSeparator = '|';

        // for example "en" "it"
        public static string defaultTwoLetterISOLanguageName = "en";

        static readonly Regex SPluralRegex = new Regex(@"^\w+\: +(.+)$");

        /// <summary>
        /// Matches a variant that starts with a brace set or an interval, and captures the text
        /// after it as the last group.
        /// </summary>
        static readonly Regex CPluralRegex = new Regex(@"^\s*((\{\s*(\-?\d+[\s*,\s*\-?\d+]*)\s*\})|([\[\]])\s*(-Inf|\-?\d+)\s*,\s*(\+?Inf|\-?\d+)\s*([\[\]]))\s?(.+?)$");

        /// <summary>
        /// Parses the condition part again: groups 1 and 2 hold the brace set, and groups 3 to 6
        /// hold the opening bracket, lower bound, upper bound and closing bracket of an interval.
        /// </summary>
        static readonly Regex IPluralRegex = new Regex(@"^\s*(\{\s*(\-?\d+[\s*,\s*\-?\d+]*)\s*\})|([\[\]])\s*(-Inf|\-?\d+)\s*,\s*(\+?Inf|\-?\d+)\s*([\[\]])");

        /// <summary>
        /// Tolerance used when comparing the number with the integers listed in a brace set.
        /// </summary>
        private const double EPSILON = 2.220446049250313e-16;

        private static string ReplacePlaceholders(string text, params string[] args)
        {
            // http://stackoverflow.com/questions/11362448/string-format-strings-with-curley-braces

            // Check format the first time in order to save a lot of time..
            if (args != null && args.Length % 2 == 0)
            {
                // Args are read as name/value pairs, and an odd count leaves the text unchanged.
                // For args "count" and "3", every "%count%" in the text becomes "3".
                for (int i = 0; i < args.Length; i += 2)
                {
                    // Matching uses the pattern as a regex, while the replacement below uses its
                    // text literally.
                    var regex = new Regex(placeHolderPrefix + args[i] + placeHolderSuffix);
                    if (regex.IsMatch(text))
                    {
                        var replaceString = regex.ToString();
                        text = text.Replace(replaceString, args[i + 1]);
                    }
                }
            }

            return text;
        }

        private static int ConvertNumber(string inputNumber)
        {
            // Infinite interval ends map to the int range limits, so the comparisons in Pluralize
            // need no special case.
            if ("-Inf" == inputNumber)
            {
                return int.MinValue;
            }

            if ("+Inf" == inputNumber || "Inf" == inputNumber)
            {
                return int.MaxValue;
            }

            return int.Parse(inputNumber);
        }

        private static string Pluralize(string text, double number, IFormatProvider formatProvider)
        {
            var plurals = new Dictionary<string, String>();
            var textParts = new List<String>();

            // Variants with a condition go into plurals, keyed by the whole variant. Variants of
            // the form "word: text" keep only the text, and anything else is a plain variant for
            // the language rule.
            foreach (var textPart in text.Split(pluralSeparator))
            {
                if (CPluralRegex.IsMatch(textPart))
                {
                    var matches = CPluralRegex.Match(textPart);
                    plurals[matches.Groups[0].Value] = matches.Groups[matches.Groups.Count - 1].Value;
                }
                else if (SPluralRegex.IsMatch(textPart))
                {
                    var matches = SPluralRegex.Match(textPart);
                    textParts.Add(matches.Groups[1].Value);
                }
                else
                { 
                    textParts.Add(textPart);
                }
            }

            {
                foreach (var plural in plurals)
                {
                    if (IPluralRegex.IsMatch(plural.Key))
                    {
                        var matches = IPluralRegex.Match(plural.Key);

                        // Group 1 succeeds only for the brace form; the interval alternative of
                        // the pattern leaves it empty.
                        if (matches.Groups[1].Success && matches.Groups[1].Value != "")
                        {
                            // In form {-1,2,3}
                            var inVals = matches.Groups[2].Value.Split(',');
                            foreach (var inVal in inVals)
                            {
                                if (Math.Abs(number - int.Parse(inVal)) < EPSILON)
                                {
                                    return plural.Value;
                                }
                            }
                        }
                        else
                        {
                            // Form [-1,2[, ]-Inf, 1] or similar
                            var lowerBound = ConvertNumber(matches.Groups[4].Value);
                            var upperBound = ConvertNumber(matches.Groups[5].Value);
                            // An opening '[' makes the lower bound inclusive and ']' makes it
                            // exclusive; for the upper bound, ']' is inclusive and '[' is
                            // exclusive. With "]1,Inf] many" and number 5, 5 > 1 and 5 <=
                            // int.MaxValue, so "many" is returned.
                            if ("[" == matches.Groups[3].Value ? number >= lowerBound : number > lowerBound)
                            {
                                if ("]" == matches.Groups[6].Value ? number <= upperBound : number < upperBound)
                                {
                                    return plural.Value;
                                }
                            }
                        }
                    }
                }

                // A CultureInfo gives its two-letter language name; any other provider, including
                // null, uses the shared default.
                var language = (formatProvider as CultureInfo)?.TwoLetterISOLanguageName ?? defaultTwoLetterISOLanguageName;

                var pluralDelegate = PluralRules.GetPluralRule(language);
                if (pluralDelegate != null)
                {
                    // The rule receives the count of plain variants and returns an index. An index
                    // that is negative or too large falls through to the first plain variant.
                    int pluralIndex = pluralDelegate(Convert.ToDecimal(number), textParts.Count);

                    if (pluralIndex > -1 && textParts.Count > pluralIndex)
                        return textParts[pluralIndex];
                }

                // Returns null when the text has no plain forms, so the caller keeps the text.
                return textParts.Count > 0 ? textParts[0] : null;
            }
        }

        public static string Format(string text, params string[] args)
        {
            return ReplacePlaceholders(text, args);
        }

        public static string Format(string text, double number, IFormatProvider formatProvider, params string[] args)
        {
            if (!string.IsNullOrEmpty(text))
            {
                // Pluralize runs before placeholder replacement, so a chosen variant can still
                // contain %name% placeholders.
                text = Pluralize(text, number, formatProvider) ?? text;
            }

            return ReplacePlaceholders(text, args);
        }
    }
}
