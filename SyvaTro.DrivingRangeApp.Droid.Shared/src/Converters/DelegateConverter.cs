/*
 * Treats the bound value as a function. A Func<object?, string?> is invoked with the binding
 * parameter and its result is returned; any other value, including null, gives null. ConvertBack
 * hands the value back unchanged.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    public class DelegateConverter : IMvxValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is not Func<object?, string?>)
            {
                return null;
            }
            return (value as Func<object?, string?>)!(parameter);
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
