/*
 * Returns true for a null or empty string, so text made only of whitespace counts as present and
 * gives false.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace SyvaTro.DrivingRangeApp.Converters
{
    public class StringNullCheckConverter : MvxValueConverter<string, bool>
    {
        protected override bool Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
