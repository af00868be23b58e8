namespace SyvaTro.DrivingRangeApp.Skia.Renderings.Animation.Trajectory
{
    /// <summary>
    /// How a trajectory controller's flights are seen; the dispersion rendering shows them from the top.
    /// </summary>
    public enum TrajectoryStyle
    {
        Default,
        TopView
    }
}
