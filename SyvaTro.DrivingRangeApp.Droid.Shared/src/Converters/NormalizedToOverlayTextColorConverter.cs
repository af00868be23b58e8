/*
 * Picks a title text colour from a bool. True gives the practice tombstones' normalized title
 * colour and false the parameter view title colour, converted with the ToAndroidColor extension.
 */
using System;
using Android.Graphics;
using MvvmCross.Converters;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    public class NormalizedToOverlayTextColorConverter : MvxValueConverter<bool, Color>
    {
        protected override Color Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => (value ? Colors.PracticeTombstonesNormalizedTitleTextColor : Colors.ParameterViewTitleTextColor).ToAndroidColor();
    }
}
