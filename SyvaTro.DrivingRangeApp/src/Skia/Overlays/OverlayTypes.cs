namespace SyvaTro.DrivingRangeApp.Skia.Overlays
{
    /// <summary>
    /// Defines which coordinates the X and Y is present in
    /// </summary>
    public enum OverlayAnchor
    {
        Site,
        Bay,
        Custom
    }

    /// <summary>
    /// An axis that is held fixed while the rest moves; None holds no axis.
    /// </summary>
    public enum LockedAxis
    {
        None,
        X,
        Y
    }
}
