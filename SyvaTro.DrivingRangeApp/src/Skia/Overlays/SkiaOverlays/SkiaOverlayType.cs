namespace SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays
{
    /// <summary>
    /// What a Skia overlay draws; renderings find and remove Skia overlays by it.
    /// </summary>
    public enum SkiaOverlayType
    {
        TargetZone,
        Line,
        Dot,
        Ball,
        HitArea,
        CaptureTheFlag,
        DynamicBayArea
    }
}
