// Stands in for MvvmCross's Color plugin (not served here): reads "#RRGGBB" or "#AARRGGBB".
using System;
using System.Drawing;
using System.Globalization;

namespace MvvmCross.Plugin.Color
{
    public static class MvxHexParser
    {
        /// <summary>
        /// Null or empty gives Color.Empty; other lengths than 6 or 8 digits throw.
        /// </summary>
        public static System.Drawing.Color ColorFromHexString(string hex)
        {
            if (string.IsNullOrEmpty(hex))
                return System.Drawing.Color.Empty;

            var digits = hex.TrimStart('#');
            var value = uint.Parse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return digits.Length switch
            {
                6 => System.Drawing.Color.FromArgb((int)(0xFF000000 | value)),
                8 => System.Drawing.Color.FromArgb((int)value),
                _ => throw new FormatException($"'{hex}' is not #RRGGBB or #AARRGGBB.")
            };
        }
    }
}
