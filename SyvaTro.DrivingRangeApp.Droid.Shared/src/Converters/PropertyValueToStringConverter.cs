/*
 * Reads a named property from a bound object by reflection and returns its ToString text; the
 * property name defaults to "Value". Null, and objects without that property, pass through
 * unchanged, and ConvertBack returns every value as given.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    public class PropertyValueToStringConverter : IMvxValueConverter
    {
        private readonly string _propertyName;

        public PropertyValueToStringConverter(string propertyName = "Value")
        {
            _propertyName = propertyName;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value != null && value.GetType().GetProperty(_propertyName) != null)
            {
                // If the property exists but holds null, the result is null, not the original
                // object.
                return value.GetType().GetProperty(_propertyName).GetValue(value)?.ToString();
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
