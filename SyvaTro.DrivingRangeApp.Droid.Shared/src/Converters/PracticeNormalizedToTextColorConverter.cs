/*
 * Maps a bool to an Android text colour. True takes Colors.PremiumBallColor and false
 * Colors.SyvaTroOrange, converted through UIHelpers.SystemColorToAndroidColor. Only Convert is
 * defined here.
 */
using AndroidX.ConstraintLayout.Widget;
using Android.Graphics;
using MvvmCross.Converters;
using System;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    public class PracticeNormalizedToTextColorConverter : MvxValueConverter<bool, Color>
    {
        protected override Android.Graphics.Color Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => UIHelpers.SystemColorToAndroidColor(value ? Colors.PremiumBallColor : Colors.SyvaTroOrange);
    }
}
