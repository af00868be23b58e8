/*
 * Maps a ParameterTileState to an alpha. Deselected gives 0.5, and every other state gives full
 * opacity 1, so only a deselected tile is dimmed.
 */
using System;
using Android.Graphics;
using MvvmCross.Converters;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    public class SelectableParameterAlphaConverter : MvxValueConverter<ParameterTileState, float>
    {
        protected override float Convert(ParameterTileState value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value == ParameterTileState.Deselected)
            {
                return 0.5f;
            }

            return 1f;
        }
    }
}
