using Android.Content;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays
{
    /// <summary>
    /// Same flag view, marked clickable through IClickableOverlayView.
    /// </summary>
    public class TargetFlagViewClickable : TargetFlagView, IClickableOverlayView
    {
        public TargetFlagViewClickable(Context context, OverlayViewModel overlayTarget) : base(context, overlayTarget)
        { 
        }
    }
}
