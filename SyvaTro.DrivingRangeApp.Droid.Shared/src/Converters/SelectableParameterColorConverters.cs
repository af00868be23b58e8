/*
 * Converters for selectable parameter tiles. They turn a selection flag, a parameter count or a
 * ParameterTileState into an alpha, a visibility, a text colour and a tile colour for bindings.
 * Each one is stateless and reads only the bound value.
 */
using Android.Graphics;
using MvvmCross.Converters;
using System;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    /// <summary>
    /// Applies the same 0.5 or 1 rule as the tile-state alpha converter, but takes a plain
    /// IsSelected bool.
    /// </summary>
    public class SelectedParameterAlphaConverter : MvxValueConverter<bool /*IsSelected*/, float /*Alpha*/>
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

    public class SelectableParametersViewVisibilityConverter : MvxValueConverter<int /*ParameterCount*/, Android.Views.ViewStates /*Visibility*/>
    {
        protected override Android.Views.ViewStates Convert(int value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any count of zero or more, including zero for an empty set, shows the view. Only a
            // negative count hides it with Gone.
            if(value >= 0)
            {
                return Android.Views.ViewStates.Visible;
            }

            return Android.Views.ViewStates.Gone;
        }
    }

    public class SelectableParameterTextColorConverter : MvxValueConverter<ParameterTileState /*TileState*/, Android.Graphics.Color>
    {
        protected override Android.Graphics.Color Convert(ParameterTileState value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Selected text is orange and deselected text is white. Any other state falls through
            // to black.
            switch(value)
            {
                case ParameterTileState.Selected: return Colors.SyvaTroOrange.ToAndroidColor();
                case ParameterTileState.Deselected: return Android.Graphics.Color.White;
                default: return Android.Graphics.Color.Black;
            }
        }
    }

    public class SelectableParameterTileColorConverter : MvxValueConverter<ParameterTileState /*TileState*/, Android.Graphics.Color /*StartColor*/>
    {
        protected override Android.Graphics.Color Convert(ParameterTileState value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only Deselected tiles get the FifteenPercentBlackColor fill. Selected and every
            // other state are drawn white.
            if(value == ParameterTileState.Deselected)
            {
                return Colors.FifteenPercentBlackColor.ToAndroidColor();
            }

            return Android.Graphics.Color.White;
        }
    }
}
