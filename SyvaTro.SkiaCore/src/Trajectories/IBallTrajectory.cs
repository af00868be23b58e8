using System.Numerics;
using SyvaTro.Api.Measures;

namespace SyvaTro.SkiaCore.Trajectories
{
    /// <summary>
    /// One segment of a ball flight (flight, bounce or roll) that can sample itself.
    /// </summary>
    public interface IBallTrajectory
    {
        string KindString { get; }

        /// <summary>
        /// Samples every timeInterval seconds, turned about Y by angle (radians) and moved to
        /// teePosition.
        /// </summary>
        BallPosition[] GetBallTrajectory(double timeInterval, Vector3 teePosition, double angle);
    }
}
