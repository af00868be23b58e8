/*
 * Draws a round ball overlay whose fill follows the overlay view model's color and refreshes
 * whenever the model raises PropertyChanged.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using MvvmCross.Logging;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using AColor = Android.Graphics.Color;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays
{
	public class BallView : BaseOverlayView
    {
		private GradientDrawable _gradientDrawable;

		public BallView(Context context, RectF rect, OverlayViewModel overlayViewModel) : base(overlayViewModel, context)
		{
			// Rect sizes are in dp and are converted to pixels; a 20x20 dp rect at density 2 gives
			// a 40x40 px view.
			LayoutParameters = new ViewGroup.LayoutParams(IntConvert(rect.Width()), IntConvert(rect.Height()));
			SetClipChildren(false);

			_gradientDrawable = new GradientDrawable();
			// A radius of half the width turns a square rect into a circle.
			_gradientDrawable.SetCornerRadius(IntConvert(rect.Width()) / 2f);

			_gradientDrawable.SetStroke(2, Constants.Colors.BallViewBorderColor.ToAndroidColor());
			_gradientDrawable.SetColor((int)overlayViewModel.Color.ToAndroidColor());
			Background = _gradientDrawable;

			OverlayViewModel.PropertyChanged += OverlayTargetPropertyChanged;
		}

		/// <summary>
		/// Reacts to any property change, not only Color, by reapplying the fill and reassigning
		/// the background.
		/// </summary>
		private void OverlayTargetPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
		    _gradientDrawable.SetColor((int)OverlayViewModel.Color.ToAndroidColor());
		    Background = _gradientDrawable;

        }

		/// <summary>
		/// Clears the background before disposing the drawable, then detaches from the view model
		/// so it no longer calls this view.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                Background = null;
                _gradientDrawable?.Dispose();
                _gradientDrawable = null;

                if (OverlayViewModel != null)
				{
					OverlayViewModel.PropertyChanged -= OverlayTargetPropertyChanged;
				}
			}
			base.Dispose(disposing);
		}
    }
}
