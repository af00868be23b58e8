/*
 * An immutable pair of a handicap and its latest change, with formatted strings for display. NaN
 * marks a missing value, as in NotFound, and displays as a dash.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace SyvaTro.DrivingRangeApp.Models.Settings
{
    public readonly struct Handicap
    {
        public Handicap(double handicap, double handicapChange)
        {
            HandicapValue = handicap;
            HandicapChange = handicapChange;
        }

        public double HandicapValue { get; }

        public double HandicapChange { get; }

        public string DisplayHandicap => GetDisplayHandicapValue(HandicapValue);

        public string DisplayHandicapChange => GetDisplayHandicapChange(HandicapChange);

        public static Handicap NotFound => new Handicap(double.NaN, double.NaN);

        public override string ToString() => "HCP: " + DisplayHandicap + " - Change: " + DisplayHandicapChange;

        /// <summary>
        /// A negative handicap shows a plus sign and its absolute value with one decimal in the
        /// current UI culture. For example, -2.3 gives "+2.3", 12 gives "12.0", and 0 gives "0.0"
        /// rather than a dash.
        /// </summary>
        private static string GetDisplayHandicapValue(double handicapValue)
        {
            if (double.IsNaN(handicapValue))
            {
                return "-";
            }

            string symbol = string.Empty;
            if (handicapValue < 0)
            {
                symbol = "+";
            }

            // The FormattableString cast lets the whole interpolation, including F1, be formatted
            // with the UI culture instead of the current culture.
            return ((FormattableString)$"{symbol}{Math.Abs(handicapValue):F1}").ToString(CultureInfo.CurrentUICulture);
        }

        private static string GetDisplayHandicapChange(double handicapChange)
        {
            // Zero and NaN both show "-". Any other value shows its absolute value and an arrow:
            // 1.5 gives "1.5 ▲" and -0.7 gives "0.7 ▼".
            if (double.IsNaN(handicapChange) || handicapChange == 0.0)
            {
                return "-";
            }

            string symbol = "▼";
            if (handicapChange > 0)
            {
                symbol = "▲";
            }

            return ((FormattableString)$"{Math.Abs(handicapChange):F1} {symbol}").ToString(CultureInfo.CurrentUICulture);
        }
    }
}
