/*
 * A CircleWithDistanceLabel built the same way, with PlayerId and Distance added as plain settable
 * properties that nothing here reads.
 */
using Android.Content;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays
{
    public class HitItDistanceMarkerView : CircleWithDistanceLabel
    {
        public string PlayerId { get; set; }
        public int Distance { get; set; }

        public HitItDistanceMarkerView(Context context, OverlayViewModel overlayTarget) : base(context, overlayTarget) { }
    }
}
