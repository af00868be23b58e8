/*
 * Picks a text colour from a bool. True uses the practice tombstones' normalized title colour and
 * false their regular title colour. Both are turned from a system colour into an Android colour
 * through UIHelpers.
 */
using System;
using Android.Graphics;
using MvvmCross.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Constants;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    public class NormalizedBoolToTextColorConverter : MvxValueConverter<bool, Color>
    {
        protected override Color Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => UIHelpers.SystemColorToAndroidColor(value ? Colors.PracticeTombstonesNormalizedTitleTextColor : Colors.PracticeTombstonesTitleTextColor);
    }
}
