/*
 * Formats a nullable handicap with one decimal place in the current culture, and shows null as an
 * empty string.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Converters
{
    public class HandicapToStringConverter : MvxValueConverter<double?, string>
    {
        protected override string Convert(double? value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.HasValue)
            {
                var val = value.Value;
                // Negative values are shown with a plus sign: -2.5 becomes "+2.5", while 12
                // becomes "12.0".
                return val < 0 ? "+" + Math.Abs(val).ToString("0.0", CultureInfo.CurrentCulture) : val.ToString("0.0", CultureInfo.CurrentCulture);
            }
            return string.Empty;
        }
    }
}
