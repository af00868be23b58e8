/*
 * Ball landing and nearest-target data, stored as JSON in Bullseye score events and read back
 * later.
 */
namespace SyvaTro.DrivingRangeApp.Models.Games.Templates
{
    public class BullsEyeTarget
    {
        public string TargetId { get; set; }

        public int DistanceToPin { get; set; }

        public double BallX { get; set; }

        public double BallY { get; set; }

        public double BallZ { get; set; }
    }
}
