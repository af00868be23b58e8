/*
 * Same ball as BallView, but it also implements IClickableOverlayView, so code that checks for
 * that interface can treat it as tappable.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using MvvmCross.Logging;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays
{
	public sealed class ClickableBallView : BallView, IClickableOverlayView
	{
		public ClickableBallView(Context context, RectF rect, OverlayViewModel overlayViewModel) : base(context, rect, overlayViewModel)
		{
		}
	}
}
