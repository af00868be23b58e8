/*
 * Behaves exactly like TargetLabelView, adding only the IClickableOverlayView marker, so it can be
 * told apart by that interface.
 */
using Android.Content;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays
{
    public class ClickableTargetLabelView : TargetLabelView, IClickableOverlayView
    {
        public ClickableTargetLabelView(Context context, OverlayViewModel overlayTarget) : base(context, overlayTarget) { }
    }
}
