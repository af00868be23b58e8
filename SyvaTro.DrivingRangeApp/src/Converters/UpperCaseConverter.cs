/*
 * Uppercases text with the current culture for bindings, and turns null, empty or whitespace-only
 * input into an empty string.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace SyvaTro.DrivingRangeApp.Converters
{
    public class UpperCaseConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return string.IsNullOrWhiteSpace(value) ? string.Empty : value.ToUpper();
        }
    }
}
