/*
 * Wraps the array of time-stamped ball positions for a live track, plus extension Data.
 */
namespace SyvaTro.Api.Data.Baseball
{
    using System.Collections.Generic;

    public class LiveTrajectory : IExtensibleData
    {
        /// <summary>
        /// Positions of the ball
        /// </summary>
        public LiveBallPosition[] BallPositions { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}
