/*
 * Adds a velocity array and optional spin rate and axis to a live ball position.
 */
using SyvaTro.Api.Data.Golf;

namespace SyvaTro.Api.Range.Abstractions.Data
{
    public class LiveBallPositionWithSpin : LiveBallPosition
    {
        public double[] Velocity { get; set; }

        public double? SpinRate { get; set; }

        public double? SpinAxis { get; set; }
    }
}
