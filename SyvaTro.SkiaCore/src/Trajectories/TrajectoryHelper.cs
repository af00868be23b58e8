/*
 * Places points and samples trajectories: TransformPoint rotates a point's X/Z through Rotate and
 * then adds an origin, and GetPositionsArrayFromTrajectory samples segments every 0.1 s into one
 * array.
 */
using System;
using System.Linq;
using System.Numerics;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Units;
using SkiaSharp;

namespace SyvaTro.SkiaCore.Trajectories
{
    public class TrajectoryHelper
    {
        public static Vector3 TransformPoint(Vector3 point, Vector3 origin, float angle)
        {
            // Only X and Z are rotated, and origin is added after the rotation.
            var point2d = Rotate(point.X, point.Z, angle);
            var result = new Vector3(point2d.X, point.Y, point2d.Y) + origin;
            return result;
        }

        /// <summary>
        /// Counter-clockwise rotation by angle in radians, with the SKPoint's Y carrying the second
        /// coordinate. Example: (1, 0) at π/2 gives about (0, 1).
        /// </summary>
        public static SKPoint Rotate(double x, double y, double angle)
        {
            var cs = Math.Cos(angle);
            var sn = Math.Sin(angle);

            var newX = (float) (x * cs - y * sn);
            var newZ = (float) (x * sn + y * cs);

            var point2d = new SKPoint(newX, newZ);
            return point2d;
        }

        /// <summary>
        /// Returns null for a null array. Without isShowingTotal only the first segment is sampled,
        /// and an empty array throws at First.
        /// </summary>
        public static BallPosition[] GetPositionsArrayFromTrajectory(Guid trajectoryId, BallTrajectory[] trajectory,
            float groundHeight = 0, bool isShowingTotal = true)
        {
            if (trajectory == null)
            {
                return null;
            }

            var ballPositions = new System.Collections.Generic.List<BallPosition>();
            var landingIndex = 0;

            var landingHeight = 0f;
            var landingTime = 0f;
            var bounceIndices = new System.Collections.Generic.List<int>();

            if (isShowingTotal)
            {
                foreach (var ballTrajectory in trajectory)
                {
                    var positions = ballTrajectory.GetBallTrajectory((Measure<Time, Seconds>) 0.1).ToList();
                    ballPositions.AddRange(positions);
                    var last = ballPositions.Last();

                    // The first segment's end is recorded as the landing and later ends as
                    // bounces. Index 0 counts as unset, so a one-sample first segment passes the
                    // landing to the next.
                    if (landingIndex == 0)
                    {
                        landingIndex = ballPositions.IndexOf(last);
                        landingTime = (float) last.Time.Value;
                        landingHeight = (float) (double) last.Position.Y;
                    }
                    else
                    {
                        bounceIndices.Add(ballPositions.IndexOf(last));
                    }
                }
            }
            else
            {
                var item = trajectory.First();
                ballPositions.AddRange(item.GetBallTrajectory((Measure<Time, Seconds>) 0.1).ToList());
                var last = ballPositions.Last();
                landingIndex = ballPositions.IndexOf(last);
                landingHeight = (float) (double) last.Position.Y;
                landingTime = (float) last.Time.Value;
            }

            return ballPositions.ToArray();
        }
    }
}
