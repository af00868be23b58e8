/*
 * Binds both ways between System.Drawing.Color on one side and Android.Graphics.Color on the
 * other, and hands each direction to UIHelpers. A null or differently typed value gives a
 * transparent colour of the target type instead of throwing.
 */
using System;
using Android.Graphics;
using MvvmCross.Converters;
using SystemColor = System.Drawing.Color;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    public class SystemColorToAndroidColorConverter : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value != null && value.GetType().Equals(typeof(SystemColor)))
            {
                return UIHelpers.SystemColorToAndroidColor((SystemColor)value);
            }

            return Color.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Mirrors Convert. Only a boxed Android Color is converted, and anything else returns
            // SystemColor.Transparent.
            if(value != null && value.GetType().Equals(typeof(Color)))
            {
                return UIHelpers.AndroidColorToSystemColor((Color)value);
            }

            return SystemColor.Transparent;
        }
    }
}
