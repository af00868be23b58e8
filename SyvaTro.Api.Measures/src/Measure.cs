/*
 * Wraps a double in a struct typed by quantity and unit, so arithmetic only combines values of the
 * same unit. To converts between units through each unit's SI conversion. ToString applies a
 * custom format language: up to three ';' sections for positive, negative and zero values; a
 * precision pattern; an optional two-letter (direction) pair; and a unit suffix. Lengths in feet
 * try a feet-and-inches layout first, and times try TimeSpan formatting, before the general
 * numeric path. The internal Measure class holds the regexes and digit set those formatters share.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using SyvaTro.Api.Measures.JsonConverters;
using SyvaTro.Api.Measures.Units;

namespace SyvaTro.Api.Measures
{
    /// <summary>
    /// The debugger shows values through DebuggerDisplay, with two decimals and the short unit.
    /// </summary>
    [JsonConverter(typeof(MeasureConverter))]
    [DebuggerDisplay("{" + nameof(DebuggerDisplay) + ",nq}")]
    public readonly struct Measure<TQuantity, TUnit> : IComparable<Measure<TQuantity, TUnit>>,
        IEquatable<Measure<TQuantity, TUnit>>, IFormattable where TQuantity : IQuantity where TUnit: Unit<TQuantity>, new()
    {
        public static readonly Measure<TQuantity, TUnit> Zero = (Measure<TQuantity, TUnit>) 0.0;
        public static readonly Measure<TQuantity, TUnit> One = (Measure<TQuantity, TUnit>) 1.0;
        /// <summary>
        /// One unit instance per closed generic type, used by To and TryFormatTime for SI
        /// conversion.
        /// </summary>
        private static readonly TUnit Unit = new TUnit();

        public double Value { get; }

        public Measure(double value)
        {
            Value = value;
        }

        public static explicit operator double(Measure<TQuantity, TUnit> value)
        {
            return value.Value;
        }

        /// <summary>
        /// Any double converts without a unit check, so literals and plain arithmetic results can
        /// be assigned directly.
        /// </summary>
        public static implicit operator Measure<TQuantity, TUnit>(double value)
        {
            return new Measure<TQuantity, TUnit>(value);
        }

        /// <summary>
        /// Dividing two same-unit measures cancels the unit and yields a plain ratio.
        /// </summary>
        public static double operator /(Measure<TQuantity, TUnit> value, Measure<TQuantity, TUnit> divisor)
        {
            return value.Value / divisor.Value;
        }

        public static Measure<TQuantity, TUnit> operator /(Measure<TQuantity, TUnit> left, double right)
        {
            return new Measure<TQuantity, TUnit>(left.Value / right);
        }

        public static Measure<TQuantity, TUnit> operator *(Measure<TQuantity, TUnit> left, double right)
        {
            return new Measure<TQuantity, TUnit>(left.Value  * right);
        }

        public static Measure<TQuantity, TUnit> operator *(double left, Measure<TQuantity, TUnit> right)
        {
            return new Measure<TQuantity, TUnit>(left * right.Value);
        }

        public static Measure<TQuantity, TUnit> operator +(Measure<TQuantity, TUnit> left, Measure<TQuantity, TUnit> right)
        {
            return new Measure<TQuantity, TUnit>(left.Value + right.Value);
        }

        public static Measure<TQuantity, TUnit> operator -(Measure<TQuantity, TUnit> left, Measure<TQuantity, TUnit> right)
        {
            return new Measure<TQuantity, TUnit>(left.Value - right.Value);
        }

        public static Measure<TQuantity, TUnit> operator -(Measure<TQuantity, TUnit> left)
        {
            return new Measure<TQuantity, TUnit>(-left.Value);
        }

        /// <summary>
        /// Equality goes through double.Equals, so NaN equals NaN here, unlike == on raw doubles.
        /// </summary>
        public static bool operator ==(Measure<TQuantity, TUnit> left, Measure<TQuantity, TUnit> right)
        {
            return left.Equals(right);
        }

        public static bool operator >(Measure<TQuantity, TUnit> left, Measure<TQuantity, TUnit> right)
        {
            return left.CompareTo(right) > 0;
        }

        public static bool operator >=(Measure<TQuantity, TUnit> left, Measure<TQuantity, TUnit> right)
        {
            return left.CompareTo(right) >= 0;
        }

        public static bool operator !=(Measure<TQuantity, TUnit> left, Measure<TQuantity, TUnit> right)
        {
            return !left.Equals(right);
        }

        public static bool operator <(Measure<TQuantity, TUnit> left, Measure<TQuantity, TUnit> right)
        {
            return left.CompareTo(right) < 0;
        }

        public static bool operator <=(Measure<TQuantity, TUnit> left, Measure<TQuantity, TUnit> right)
        {
            return left.CompareTo(right) <= 0;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            return obj is Measure<TQuantity, TUnit> && Equals((Measure<TQuantity, TUnit>) obj);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public bool Equals(Measure<TQuantity, TUnit> other)
        {
            return Value.Equals(other.Value);
        }

        /// <summary>
        /// double.CompareTo orders NaN below every other value, so the ordering operators follow
        /// that rule.
        /// </summary>
        public int CompareTo(Measure<TQuantity, TUnit> other)
        {
            return Value.CompareTo(other.Value);
        }

        public override string ToString()
        {
            return ToString(null, null);
        }

        /// <summary>
        /// Each special formatter returns null when it does not apply, which hands the value to the
        /// general formatter; only if that also returns null is FormatException thrown. For
        /// example, a Feet value with "0.00" has no feet mark, so it falls through to general
        /// formatting.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider = null)
        {
            formatProvider ??= CultureInfo.CurrentCulture;
            string numEx = null;
            if (typeof(TQuantity) == typeof(Length) && typeof(TUnit) == typeof(Feet))
            {
                numEx = TryFormatFeetInches(format, formatProvider);
            }
            else if (typeof(TQuantity) == typeof(Time))
            {
                numEx = TryFormatTime(format, formatProvider);
            }

            return numEx ?? TryFormatGeneral(format, formatProvider) ?? throw new FormatException();
        }

        /// <summary>
        /// A null format, or one that TimeSpan rejects, yields null so general numeric formatting
        /// takes over.
        /// </summary>
        private string TryFormatTime(string format, IFormatProvider formatProvider)
        {
            if (format == null)
            {
                return null;
            }

            // The value is normalized to seconds through SI first, so time units other than
            // seconds map to the same TimeSpan.
            var timeInSeconds = (Measure<Time, Seconds>)
                Measure<Time, Seconds>.Unit.FromSi(Unit.ToSi(Value));

            var timeSpan = timeInSeconds.ToTimeSpan();

            try
            {
                return timeSpan.ToString(format, formatProvider);
            }
            catch (FormatException)
            {
            }

            return null;
        }

        /// <summary>
        /// Splits a format into positive, negative and zero sections. The result is true only when
        /// negative values have their own non-empty section; callers then drop the number's sign so
        /// that section's text supplies it. More than three sections throw ArgumentException.
        /// </summary>
        public bool Split(string format, out string positive, out string negative, out string zero)
        {
            var split = format.Split(';');

            //if fmt is #,##0.0;+#,##0.0;o
            switch (split.Length)
            {
                case 1: // #,###0.00u
                    positive = negative = zero = split[0];
                    return false;
                case 2: // #,###0.00u;+#,##0.00;
                    positive = split[0];
                    negative = split[1];
                    zero = split[0];
                    return true;
                // An empty middle section reuses the positive one and counts as not split. An
                // empty last one also falls back to positive. For "0.0;;zero", positive and
                // negative are "0.0", zero is "zero" and the result is false.
                case 3:
                    positive = split[0];
                    var ownNegative = !string.IsNullOrEmpty(split[1]);
                    if (!ownNegative)
                    {
                        split[1] = split[0];
                    }
                    negative = split[1];
                    zero = string.IsNullOrEmpty(split[2]) ? split[0] : split[2];
                    return ownNegative;
                default: // undefined format
                    throw new ArgumentException("format");
            }
        }

        /// <summary>
        /// Formats a feet value as feet and rounded inches. It returns null when the chosen section
        /// has no feet mark (' or ft) after a 0 or # placeholder.
        /// </summary>
        private string TryFormatFeetInches(string format, IFormatProvider formatProvider)
        {
            format ??= "#'#\"";
            var didSplit = Split(format, out var positive, out var negative, out var zero);
            // The section is picked by the raw value's sign before any rounding.
            format = Value > 0 ? positive : Value < 0 ? negative : zero;

            var match = Measure.FeetInchesRegex.Match(format);
            if (!match.Success)
            {
                return null;
            }


            var numberLeft = Value;

            var directionChar = match.Groups["direction"].Value;
            // A two-character pair such as (LR) replaces the sign: the first character marks
            // negatives, the second marks zero and positives, and the number is made positive.
            if (directionChar.Length > 0)
            {
                if (directionChar.Length != 2)
                {
                    throw new FormatException($"{directionChar} is not a valid direction. It must be two characters for negative and positive values");
                }
                if (numberLeft < 0)
                {
                    numberLeft = -numberLeft;
                    directionChar = directionChar.Substring(0, 1);
                }
                else
                {
                    directionChar = directionChar.Substring(1, 1);
                }
            }
            else if ((didSplit) && (numberLeft < 0))
            {
                numberLeft = -numberLeft;
            }

            var feetPlaces = match.Groups["feet"].Value;
            var feetUnit = match.Groups["feetunit"].Value;
            var inchesPlaces = match.Groups["inches"].Value;
            var inchesUnit = match.Groups["inchesunit"].Value;

            var result = "";
            // A minus sign remains only when neither a direction pair nor a separate negative
            // section handled it; the culture's sign is used, with '-' as fallback.
            if (numberLeft < 0)
            {
                numberLeft = -numberLeft;
                var nfo = formatProvider.GetFormat(typeof(NumberFormatInfo)) as NumberFormatInfo;
                result = (nfo?.NegativeSign ?? "-");
            }

            // Without an inches placeholder, the value is rounded to whole feet.
            if (inchesPlaces == "")
            {
                result = result + numberLeft.ToString("0", formatProvider) + feetUnit;
            }
            else
            {
                // The fraction of a foot becomes rounded inches. For 5.5, the fraction 0.5 × 12
                // gives 6, so the default format prints 5'6".
                var inches = ((numberLeft - Math.Floor(numberLeft)) * 12).ToString("0", formatProvider);
                var feet = Math.Floor(numberLeft);
                // Rounding can reach 12 inches, as with 5.99 (0.99 × 12 = 11.88), so that carries
                // into the next foot: 6 feet 0 inches.
                if (inches == "12")
                {
                    inches = "0";
                    feet++;
                }

                var feetText = Math.Floor(feet).ToString("0", formatProvider);

                // With a # inches placeholder, zero inches are dropped and only feet are shown; a
                // 0 placeholder keeps them, as in 6'0".
                if (inches == "0" && inchesPlaces != "0")
                {
                    if (feetText == "0")
                    {
                        result = result + inches + inchesUnit;
                    }
                    else
                    {
                        result = result + feetText + feetUnit;
                    }
                }
                else if (feetText == "0" && feetPlaces != "0")
                {
                    // A # feet placeholder with zero feet shows only inches, so 0.5 prints 6".
                    result = result + inches + inchesUnit;
                }
                else
                {
                    result = result + feetText + feetUnit + inches + inchesUnit;
                }
            }

            // The direction marker is added only if the number shown has a non-zero digit, so zero
            // gets none. The check runs before the prefix is added, so digits in the prefix do not
            // count.
            var includeDirection = (result.IndexOfAny(Measure.NonZeroDigits) >= 0) && (directionChar.Length > 0);

            result = match.Groups["prefix"].Value + result;
            var unitChar = match.Groups["unit"].Value;

            // With unit V, the direction is spelled out after a space; any other unit text is not
            // appended on this path.
            if (unitChar == "V")
            {
                if (includeDirection)
                {
                    result = result + " " + VerboseDirection(directionChar[0]);
                }
            }
            else
            {
                if (includeDirection)
                {
                    result += ShortDirection(directionChar[0]);
                }
            }

            return result;
        }

        /// <summary>
        /// General path: the section is chosen by sign, the value is rounded to the precision step,
        /// the direction or sign is applied, and the unit suffix is appended.
        /// </summary>
        private string TryFormatGeneral(string format, IFormatProvider formatProvider)
        {
            format ??= "0.##";
            // #,###0.00u;+#,##0.00;o
            var didSplit = Split(format, out var positive, out var negative, out var zero);
            // Counted on the whole format, because Split has already replaced an empty zero
            // section with the positive one.
            var hasZeroSection = format.Split(';').Length == 3;
            format = Value > 0 ? positive : Value < 0 ? negative : zero;

            var match = Measure.FormatRegex.Match(format);
            if (!match.Success)
            {
                // A zero section without digit placeholders is printed as written.
                return Value == 0 && hasZeroSection ? format : null;
            }

            // A precision that parses above zero acts as a rounding step, and the output gets as
            // many decimals as it has after the point. For "0.25", 1.13 becomes 1.13/0.25 = 4.52,
            // rounded to 5, times 0.25 = 1.25, printed with "0.00". Patterns with # fail to parse,
            // and ones like "0.00" parse to zero, so those are used as .NET numeric formats as
            // written.
            var precisionText = match.Groups["precision"].Value;

            double precisionNumber = 0;
            if (double.TryParse(precisionText, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture,
                out precisionNumber) && precisionNumber > 0)
            {
                var decimalPos = precisionText.IndexOf('.');
                var precision = decimalPos == -1 ? 0 : precisionText.Length - decimalPos - 1;
                format = precision > 0 ? $"0.{new string('0', precision)}" : $"0";
            }
            else
            {
                format = precisionText;
            }

            // Midpoints round away from zero, so the step "5" maps 12.5 to 15.
            var value = precisionNumber > 0
                ? precisionNumber * Math.Round(Value / precisionNumber, MidpointRounding.AwayFromZero)
                : Value;

            // Clears floating-point residue so a value that is nearly zero prints without a minus
            // sign and takes the positive direction.
            if (Math.Abs(value) < 1E-10)
            {
                value = 0;
            }

            var directionChar = match.Groups["direction"].Value;
            if (directionChar.Length > 0)
            {
                if (directionChar.Length != 2)
                {
                    throw new FormatException($"{directionChar} is not a valid direction. It must be two characters for negative and positive values");
                }
                if (value < 0)
                {
                    value = -value;
                    directionChar = directionChar.Substring(0, 1);
                }
                else
                {
                    directionChar = directionChar.Substring(1, 1);
                }
            }
            else if ((didSplit) && (value < 0))
            {
                value = -value;
            }

            // Same rule as the feet path: no direction marker for output with only zeros.
            string str = value.ToString(format, formatProvider);
            bool includeDirection = (str.IndexOfAny(Measure.NonZeroDigits) >= 0) && (directionChar.Length>0);
            str = match.Groups["prefix"].Value + str;

            var unitChar = match.Groups["unit"].Value;

            if (unitChar == "V")
            {
                str = str + " " + VerboseUnit(value, formatProvider);
                if (includeDirection)
                {
                    str = str + " " + VerboseDirection(directionChar[0]);
                }
            }
            else if (includeDirection)
            {
                str += ShortDirection(directionChar[0]);
            }

            // U appends a space and the short unit name from resources. Any other suffix is
            // appended as written after leading backslashes are removed, so "0.0 m" adds " m". V
            // has already added the verbose name.
            switch (unitChar)
            { 
                case "":
                case "V":
                    return str;
                case "U":
                    return str + " " + ShortUnit;
                default:
                    return str + unitChar.TrimStart('\\');
            }
        }

        

        /// <summary>
        /// The resource key is the unit type's name, so each unit type needs a matching entry.
        /// </summary>
        public static string ShortUnit => ShortUnits.ResourceManager.GetString(typeof(TUnit).Name);

        /// <summary>
        /// The culture is taken from the provider itself or through GetFormat; the localized text
        /// is passed the number, then rendered by TranslateFormat.
        /// </summary>
        public static string VerboseUnit(double number, IFormatProvider formatProvider)
        {
            var ci = (formatProvider as CultureInfo) ?? formatProvider.GetFormat(typeof(CultureInfo)) as CultureInfo;
            return VerboseUnits.ResourceManager.GetString(typeof(TUnit).Name, ci).TranslateFormat(number, formatProvider);
        }

        /// <summary>
        /// A character with no resource entry prints as itself, so an unknown direction letter
        /// still shows.
        /// </summary>
        public static string ShortDirection(char directionChar)
        {
            return ShortUnits.ResourceManager.GetString(directionChar.ToString()) ?? directionChar.ToString();
        }

        public static string VerboseDirection(char directionChar)
        {
            return VerboseUnits.ResourceManager.GetString(directionChar.ToString()) ?? directionChar.ToString();
        }

        private string DebuggerDisplay => this.ToString("0.00U");

        /// <summary>
        /// Converts through SI: this unit's ToSi, then the target unit's FromSi. The quantity type
        /// must match.
        /// </summary>
        public Measure<TQuantity, TUnit2> To<TUnit2>() where TUnit2 : Unit<TQuantity>, new()
        {
            var siValue = Unit.ToSi(Value);

            return new Measure<TQuantity, TUnit2>(Measure<TQuantity, TUnit2>.Unit.FromSi(siValue));
        }
    }

    /// <summary>
    /// Regexes and a digit set shared by all closed Measure types for parsing format sections.
    /// </summary>
    internal static class Measure
    {
        public static readonly char[] NonZeroDigits = {'1', '2', '3', '4', '5', '6', '7', '8', '9'};
        /// <summary>
        /// Captures an optional prefix, a feet placeholder with ' or ft, an optional inches
        /// placeholder with " or in, an optional parenthesized direction, and any trailing unit
        /// text.
        /// </summary>
        public static readonly Regex FeetInchesRegex = new Regex("^(?<prefix>.*?)(?<feet>[0#])(?<feetunit> *('|ft) *)((?<inches>[0#])(?<inchesunit> *(\"|in) *))?(\\((?<direction>[^\\)]*)\\))?(?<unit>.+)?");
        /// <summary>
        /// Captures the prefix, a precision of digits or # with an optional fraction, an optional
        /// parenthesized direction, and the rest as unit text.
        /// </summary>
        public static readonly Regex FormatRegex = new Regex("^(?<prefix>.*?)(?<precision>[0-9#]+(\\.[0-9#]+)?)(\\((?<direction>[^\\)]*)\\))?(?<unit>.+)?");
    }

}
