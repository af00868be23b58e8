/*
 * Formats and parses pin paths. Format turns a pin into "pin/" plus that pin, and GetPin returns
 * the six digits from the first match, or an empty string if there is none.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace SyvaTro.DrivingRangeApp.Constants
{
    public static class QuickLogin
    {
        public const string Format = "pin/{0}";
        public const string Regex = "pin/(\\d{6})";

        private static readonly System.Text.RegularExpressions.Regex _pinUrlRegex = new System.Text.RegularExpressions.Regex(Regex);

        public static string GetPin(string payload)
        {
            MatchCollection matches = _pinUrlRegex.Matches(payload);
            if (matches.Count == 0)
                return string.Empty;

            // Group 1 holds the captured digits. The pattern is unanchored, so "pin/1234567" gives
            // "123456".
            return matches.First().Groups[1].Value;
        }
    }
}
