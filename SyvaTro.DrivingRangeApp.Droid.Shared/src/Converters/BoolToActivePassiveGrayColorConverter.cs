/*
 * Converts a bool into an Android Color for gray buttons. False gives the passive shade and true
 * the active shade, both taken from the shared color constants through ToAndroidColor.
 */
using SyvaTro.DrivingRangeApp.Constants;
using Android.Graphics;
using MvvmCross.Converters;
using System;
using System.Globalization;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
	public class BoolToActivePassiveGrayColorConverter : MvxValueConverter<bool, Color>
	{
		protected override Color Convert(bool value, Type targetType, object? parameter, CultureInfo culture)
		{
			if (value == false)
			{
				return Colors.PassiveGrayButtonColor.ToAndroidColor();
			}
			else
			{
				return Colors.ActiveGrayButtonColor.ToAndroidColor();
			}
		}

	}
}
