/*
 * Inverts a flag into an alpha value: false gives 1, fully opaque, and true gives 0, fully
 * transparent.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    using System;
    using System.Globalization;
    using MvvmCross.Converters;

    public class BoolToInvertedAlphaConverter : MvxValueConverter<bool, float>
    {
        protected override float Convert(bool value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value == false)
            {
                return 1;
            }

            return 0;
        }
    }
}
