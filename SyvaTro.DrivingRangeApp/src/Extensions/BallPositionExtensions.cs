using System;
using SyvaTro.Api.Measures;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class BallPositionExtensions
    {
        /// <summary>
        /// Calculate the distance between two BallPosition-objects
        /// </summary>
        /// <param name="from">From position</param>
        /// <param name="to">To position</param>
        /// <param name="useHeight">Should we include height in the calculation.</param>
        public static float DistanceTo(this BallPosition from, BallPosition to, bool useHeight = true)
        {
            // With useHeight false the Y difference is zeroed, so only the X/Z plane counts: from
            // (0,5,0) to (3,0,4) gives 5 instead of about 7.07.
            float xDiff = (float)(from.Position.X - to.Position.X), yDiff = useHeight ? (float)(from.Position.Y - to.Position.Y) : 0, zDiff = (float)(from.Position.Z - to.Position.Z);
            return (float)Math.Sqrt(xDiff * xDiff + yDiff * yDiff + zDiff * zDiff);
        }
    }
}
