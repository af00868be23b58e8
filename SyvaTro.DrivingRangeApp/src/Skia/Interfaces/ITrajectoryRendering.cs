/*
 * Adds a settable ShowFinalTrajectory flag to course rendering.
 */
namespace SyvaTro.DrivingRangeApp.Skia.Interfaces
{
    public interface ITrajectoryRendering : ICourseRendering, ISkiaRendering
    {
        bool ShowFinalTrajectory { get; set; }
    }
}
