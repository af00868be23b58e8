/*
 * Turns a flag into a big button's background Color. True uses the big-button background and false
 * the secondary button background, both converted through UIHelpers.SystemColorToAndroidColor.
 */
using Android.Graphics;
using MvvmCross.Converters;
using System;
using System.Globalization;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
  public class BoolToBigButtonEnabledBackgroundColorConverter : MvxValueConverter<bool, Color>
  {
    protected override Color Convert(bool value, Type targetType, object? parameter, CultureInfo culture)
    {
      return UIHelpers.SystemColorToAndroidColor(value ? Colors.BigButtonBackground : Colors.SecondaryButtonBackgroundColor);
    }
  }
}
