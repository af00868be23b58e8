using System;
using System.Collections.Generic;
using System.Linq;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Units;

namespace SyvaTro.DrivingRangeApp.Skia.Renderings.Animation.Trajectory
{
    public static class TrajectoryGenerator
    {
        /// <summary>
        /// Generates Trajectory meta data and a list of <see cref="BallPosition"/>.
        /// </summary>
        public static BallPosition[] GetPositionsArrayFromTrajectroy(Guid trajectoryId, BallTrajectory[] trajectory, 
            out TrajectoryMetaData metaData, float groundHeight = 0f, bool isShowingTotal = true)
        {
            if (trajectory == null)
            {
                metaData = null;
                return null;
            }
            var list = new List<BallPosition>();

            var endOfFlightIndex = 0;

            // Create a trajectory meta data object, containing information about the vertical planes of the trajectory
            var landingHeight = 0f;
            var carryDuration = 0f;
            var endOfBounceIndexes = new List<int>();
            // The first BallTrajectory is treated as the flight and each later one as a bounce.
            // Without isShowingTotal, only the flight is sampled.
            if (isShowingTotal)
            {
                foreach (var ballTrajectory in trajectory)
                {
                    // Create a list from the list of ballpositions that is yielded in a loop
                    var ballPositions = ballTrajectory.GetBallTrajectory((Measure<Time, Seconds>)0.1).ToList();
                    list.AddRange(ballPositions);

                    // End of flight index
                    var lastPosition = list.Last();
                    // endOfFlightIndex 0 acts as the "flight not yet seen" marker. If the flight
                    // gave a single sample, its index is 0, so the next segment would again be
                    // taken as the flight.
                    if (endOfFlightIndex == 0)
                    {
                        // IndexOf searches by equality, so an equal earlier position would give a
                        // smaller index than Count - 1.
                        endOfFlightIndex = list.IndexOf(lastPosition);

                        // This reads the sample time of the flight's last point, so it assumes the
                        // times are measured from the start of the shot.
                        carryDuration = (float)lastPosition.Time.Value;
                        landingHeight = (float)lastPosition.Position.Y;
                    }
                    else
                    {
                        endOfBounceIndexes.Add(list.IndexOf(lastPosition));
                    }
                }
            }
            else
            {
                // Show trajectory from start
                var ballTrajectory = trajectory.First();

                // Create a list from the list of ballpositions that is yielded in a loop
                var ballPositions = ballTrajectory.GetBallTrajectory((Measure<Time, Seconds>)0.1).ToList();
                list.AddRange(ballPositions);

                // End of flight index
                var positionEndOfFlight = list.Last();
                endOfFlightIndex = list.IndexOf(positionEndOfFlight);

                // Values to be shown when setting meta data
                landingHeight = (float)positionEndOfFlight.Position.Y;
                carryDuration = (float)positionEndOfFlight.Time.Value;
            }
            

            // Stop at the last position
            metaData = new TrajectoryMetaData(trajectoryId, groundHeight)
            {
                TotalDuration = (float)list.Last().Time.Value,
                CarryDuration = carryDuration,
                EndOfFlightIndex = endOfFlightIndex,
                EndOfBounceIndexes = endOfBounceIndexes.ToArray(),
                LandingHeight = landingHeight
            };

            return list.ToArray();
        }
    }

    public class TrajectoryMetaData
    {
        public Guid TrajectoryId { get; set; }

        public TrajectoryMetaData(Guid trajectoryId, float groundHeight)
        {
            GroundHeight = groundHeight;
            TrajectoryId = trajectoryId;
        }

        /// <summary>
        /// Height at which the ground is located
        /// </summary>
        public float GroundHeight { get; set; }
        /// <summary>
        /// The Total Duration of the trajectory
        /// </summary>
        public float? TotalDuration { get; set; }
        /// <summary>
        /// The Carry Duration of the trajectory
        /// </summary>
        public float? CarryDuration { get; set; }
        /// <summary>
        /// The Landing Height of the trajectory, If null, GroundHeight is used
        /// </summary>
        public float? LandingHeight { get; set; }
        /// <summary>
        /// End of flight index - Can create a separate area of the trajectory trail
        /// </summary>
        public int? EndOfFlightIndex { get; set; }
        /// <summary>
        /// Contains the index of every bounce after the flight - Can create separate areas of the trajectory trail of different heights
        /// </summary>
        public int[] EndOfBounceIndexes { get; set; }
    }
}
