/*
 * A text view styled as a distance label, with a rounded background in the shared distance-label
 * background color.
 */
using Android.Content;
using Android.Runtime;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using AGravity = Android.Views.GravityFlags;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays
{
	public sealed class DistanceLabel : TextView
    {
        private Android.Graphics.Drawables.GradientDrawable _gradientDrawable;

        /// <summary>
        /// Created on first access, so the constructor's three uses share one drawable.
        /// </summary>
        private Android.Graphics.Drawables.GradientDrawable GradientDrawable => _gradientDrawable ?? (_gradientDrawable = new Android.Graphics.Drawables.GradientDrawable());

        public DistanceLabel(Context context) : base(context)
		{
            // The solid colour is applied to the GradientDrawable that becomes the background.
            GradientDrawable.SetColor(Colors.DistanceLabelBackgroundColor.ToAndroidColor());
		    // GradientDrawable takes the corner radius in pixels, so this is 2.4 px and does not
		    // scale with screen density.
		    GradientDrawable.SetCornerRadius(2.4f);
            Background = GradientDrawable;
        }
	}
}
