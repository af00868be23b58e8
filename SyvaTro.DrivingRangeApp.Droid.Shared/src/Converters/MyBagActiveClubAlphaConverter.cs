/*
 * Maps a bool to an alpha value. False gives 0.5, so the club shows half transparent, and true
 * gives full opacity 1.
 */
using System;
using Android.Graphics;
using MvvmCross.Converters;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    /// <summary>
    /// Only the bound bool is read. The parameter and culture are ignored.
    /// </summary>
    public class MyBagActiveClubAlphaConverter : MvxValueConverter<bool, float>
    {
        protected override float Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value == false)
            {
                return 0.5f;
            }

            return 1f;
        }
    }
}
