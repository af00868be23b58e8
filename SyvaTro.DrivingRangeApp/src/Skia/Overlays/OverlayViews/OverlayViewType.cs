namespace SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews
{
    /// <summary>
    /// What an overlay view shows; renderings find and remove overlay views by it.
    /// </summary>
    public enum OverlayViewType
    {
        Flag,
        CircleWithDistanceMarker,
        DistanceMarker,
        Ball,
        ClickableBall,
        ClickableLabel,
        HitArea,
        HitItDistanceMarkerView,
        CaptureTheFlagRadiusMarkerTop,
        TrajectoryCircleWithRadiusMarker,
        DynamicBayPosition
    }
}
