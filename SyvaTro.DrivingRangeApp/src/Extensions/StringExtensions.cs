using System;
using System.Globalization;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using System.Linq;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class StringExtensions
    {

        /// <summary>
        /// Returns the source with only the first match of find swapped for replace; a null source
        /// comes back as null, and a source without a match comes back unchanged.
        /// </summary>
        public static string ReplaceFirst(this string source, string find, string replace, StringComparison comparisonType = StringComparison.CurrentCulture)
        {
            if (source == null)
            {
                return source;
            }

            var place = source.IndexOf(find, comparisonType);
            if (place == -1)
            {
                return source;
            }

            // The removal length is find.Length, which only equals the matched length when the
            // comparison matches character for character, as ordinal comparison does.
            return source
                .Remove(place, find.Length)
                .Insert(place, replace);
        }
        /// <summary>
        /// Works like ReplaceFirst, but swaps only the last match of find.
        /// </summary>
        public static string ReplaceLast(this string source, string find, string replace, StringComparison comparisonType = StringComparison.CurrentCulture)
        {
            if (source == null)
            {
                return source;
            }

            var place = source.LastIndexOf(find, comparisonType);
            if (place == -1)
            {
                return source;
            }

            return source
                .Remove(place, find.Length)
                .Insert(place, replace);
        }

        /// <summary>
        /// Compare 2 strings ignoring case.
        /// </summary>
        public static bool Compare(this string source, string comparison)
        {
            return string.Equals(source, comparison, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        ///  Convert a string in Title Case.
        /// </summary>
        /// <param name="input">string to convert.</param>
        /// <returns>converted string</returns>
        public static string ToTitleCase(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            // Splitting on single spaces keeps runs of spaces, because the empty pieces pass
            // through and Join puts them back; "hELLO  wORLD" becomes "Hello  World".
            return string.Join(" ", input.Split(' ').Select(i => i.Length == 0 ? i : i.Substring(0, 1).ToUpper() + i.Substring(1).ToLower()).ToArray());
        }

        /// <summary>
        /// Return SafeTrim a character, if input is null, then the function does nothing.
        /// </summary>
        public static string SafeTrim(this string input)
        {
            if (!string.IsNullOrEmpty(input))
            {
                return input.Trim();
            }

            return input;
        }

        /// <summary>
        /// Lowers the articles and "and" only when they sit between spaces, so a leading "The"
        /// keeps its capital; meant to run after ToTitleCase.
        /// </summary>
        public static string ReplaceArticles(this string input)
        {
            if (!string.IsNullOrWhiteSpace(input))
            {
                if (input.Contains(" The "))
                {
                    input = input.Replace(" The ", " the ");
                }
                if (input.Contains(" And "))
                {
                    input = input.Replace(" And ", " and ");
                }
                if (input.Contains(" A "))
                {
                    input = input.Replace(" A ", " a ");
                }
                if (input.Contains(" An "))
                {
                    input = input.Replace(" An ", " an ");
                }
            }
            return input;
        }

        /// <summary>
        /// Codes starting with "zh" are returned whole, since only their full form tells the
        /// variants apart; any other code becomes its last dash-separated part in upper case, so
        /// "fr-CA" gives "CA".
        /// </summary>
        public static string LanguageCode(this string value)
        {
            if (value.StartsWith("zh", StringComparison.InvariantCultureIgnoreCase))
            {
                return value;
            }

            // A value with no dash comes back whole in upper case, so "de" gives "DE".
            var code = value.Split('-').Last().ToUpperInvariant();

            // special case for US, as we support all languages in the US
            if (code == "US")
            {
                code = "EN";
            }

            return code;
        }

        /// <summary>
        /// return a nullable <see cref="DateTime"/>
        /// </summary>
        public static DateTime? ConvertToDateTime(this string value)
        {
            if (!value.IsNullOrEmpty())
            {
                // Parses with the current culture and throws on text that is not a date.
                return DateTime.Parse(value);
            }
            
            return null;
        }


        /// <summary>
        /// Compares two strings and succeds when they are equal, ignoring cases.
        /// </summary>
        public static bool EqualsTo(this string a, string b)
        {
            // Special case, if a is an empty string or null, then it is equal to b 
            // only if b is also null or empty.
            if (string.IsNullOrEmpty(a))
            {
                return string.IsNullOrEmpty(b);
            }

            // Special case, if b is null or empty, then the two strings cannot be equal.
            if (string.IsNullOrEmpty(b))
            {
                return false;
            }

            // Both sides are trimmed first, so " Driver" equals "driver ".
            return string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Converts a string to double, with the correct settings for handicaps
        /// </summary>
        public static double ConvertTextToHandicap(this string value)
        {
            if (value[0].Equals('+'))
            {
                // double.Parse accepts the '+' sign, so negating the parsed value gives the stored
                // negative.
                return -double.Parse(value);
            }

            return double.Parse(value);
        }

        /// <summary>
        /// Converts an handicap double to a string
        /// </summary>
        public static string ToHandicapText(this double value)
        {
            
            // This reverses ConvertTextToHandicap: -2.5 gives "+2.5", and every value gets one
            // decimal in the current culture.
            return value < 0
                ? "+" + Math.Abs(value).ToString("0.0", CultureInfo.CurrentCulture)
                : value.ToString("0.0", CultureInfo.CurrentCulture);
        }

        public static string ToHTMLBold(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            return $"<strong>{value}</strong>";
        }

        public static string ToHTMLUnderlined(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            return $"<u>{value}</u>";
        }
    }
}
