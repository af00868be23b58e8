/*
 * Holds two small converters. One picks the secondary text colour for true and the primary one for
 * false, as an Android colour. The other scales a fraction to a percentage and back.
 */
using System;
using MvvmCross.Converters;
using Android.Graphics;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    public class TextColorConverter : MvxValueConverter<bool, Color>
    {
        protected override Color Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => (value ? Colors.SecondaryTextColor : Colors.PrimaryTextColor).ToAndroidColor();
    }

    public class TimesOneHundredConverter : MvxValueConverter<float, float>
    {
        /// <summary>
        /// For example, 0.25 shows as 25, and ConvertBack turns an entered 25 into 0.25, so the
        /// bound value stays a fraction.
        /// </summary>
        protected override float Convert(float value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value * 100;
        protected override float ConvertBack(float value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value / 100;
    }
}
