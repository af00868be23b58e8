namespace SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews
{
    /// <summary>
    /// How the course image of a scroll view is turned; only Up and Down count as not rotated.
    /// </summary>
    public enum SkiaScrollViewImageOrientation
    {
        Up,
        Down,
        Left270
    }
}
