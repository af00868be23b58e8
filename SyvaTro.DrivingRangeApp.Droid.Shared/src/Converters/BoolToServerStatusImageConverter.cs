/*
 * Chooses a status icon for a flag, "ic_confirmed" when true and "ic_warning" otherwise, and gets
 * the drawable id by looking up that name through ResourceHelper at run time.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    using System;
    using System.Globalization;
    using MvvmCross.Converters;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;

    public class BoolToServerStatusImageConverter : MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, Type targetType, object? parameter, CultureInfo culture)
        {
            var drawableName = value ? "ic_confirmed" : "ic_warning";
            return ResourceHelper.GetDrawableValue(drawableName);
        }
    }
}
