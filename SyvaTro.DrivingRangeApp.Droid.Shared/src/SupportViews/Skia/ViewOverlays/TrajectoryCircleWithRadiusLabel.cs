/*
 * A CircleWithDistanceLabel whose circle and distance label are made Invisible right after base
 * construction, so both stay hidden but keep their layout space.
 */
using Android.Content;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays
{
    public sealed class TrajectoryCircleWithRadiusLabel : CircleWithDistanceLabel
    {
        public TrajectoryCircleWithRadiusLabel(Context context, OverlayViewModel vm) : base(context, vm)
        {
            Circle.Visibility = Android.Views.ViewStates.Invisible;
            DistanceLabel.Visibility = Android.Views.ViewStates.Invisible;
        }
    }
}
