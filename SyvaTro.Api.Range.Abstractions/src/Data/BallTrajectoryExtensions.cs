using System.Collections.Generic;
using SyvaTro.Api.Data.Golf;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Units;

namespace SyvaTro.Api.Range.Abstractions.Data
{
    public static class BallTrajectoryExtensions
    {
        /// <summary>
        /// Samples the trajectory at the given number of evenly spaced times across the interval,
        /// both ends included, as live ball positions (X, Y, Z in meters).
        /// </summary>
        public static IEnumerable<LiveBallPosition> GetBallTrajectory(this BallTrajectory trajectory, Interval<Time, Seconds> timeInterval, int steps)
        {
            var start = timeInterval.Start.Value;
            var end = timeInterval.End.Value;
            for (var i = 0; i < steps; i++)
            {
                Measure<Time, Seconds> t = start + (end - start) * i / (steps - 1);
                yield return new LiveBallPosition
                {
                    Time = t.Value,
                    Position = new[] { trajectory.XFit.Evaluate(t).Value, trajectory.YFit.Evaluate(t).Value, trajectory.ZFit.Evaluate(t).Value }
                };
            }
        }
    }
}
