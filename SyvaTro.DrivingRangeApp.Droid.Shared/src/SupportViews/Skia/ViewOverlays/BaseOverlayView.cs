/*
 * Common base for overlay views: stores the overlay view model, lets children draw outside the
 * bounds, and converts dp values to pixels for subclasses.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MvvmCross.Logging;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays
{
	public class BaseOverlayView : RelativeLayout
	{
		public OverlayViewModel OverlayViewModel { get; }

	    public BaseOverlayView(OverlayViewModel overlayViewModel, Context context) : base(context)
	    {
		    OverlayViewModel = overlayViewModel;
			SetClipChildren(false);
		}

		protected float Convert(float value)
		{
			return Conversions.DpToPx(value, this);
		}

		/// <summary>
		/// Truncates the pixel value, so 10.75 px becomes 10.
		/// </summary>
		protected int IntConvert(float value)
		{
			return (int)Convert(value);
		}

		/// <summary>
		/// No-op by default; subclasses override it to show a highlighted state.
		/// </summary>
		public virtual void SetHighlighted(bool isHighlighted)
		{
		}
    }
}
