/*
 * Sampled flight and roll of a ball as arrays of positions, velocities, spin rates and times, with
 * separate lists of events, hazards and key indices such as apex, bounces, compute and roll.
 * Nothing in the class checks that the arrays share a length or that Count, ValidCount and the
 * index fields stay within them, so whoever fills it must keep these consistent.
 */
using System.Numerics;

namespace IxtaNia.Api
{
    public class Trajectory
    {
        public Vector3[] Positions { get; set; }
        public Vector3[] Velocities { get; set; }
        public float[] SpinRates { get; set; }
        public float[] Times { get; set; }
        public int[] DurationIndeces { get; set; }
        public float[] DeltaTimes { get; set; }
        public int[] EventIndeces { get; set; }
        public Surface[] EventSurfaces { get; set; }
        public BallEvent[] BallEvents { get; set; }
        public Surface FinishingLie { get; set; }
        public Vector3 FinishingNormal { get; set; }
        public Vector3 ForwardDirection { get; set; }
        public HazardType Hazard { get; set; }
        public Vector3[] HazardPoints { get; set; }
        public Surface[] HazardPointsLie { get; set; }
        public HazardType[] HazardTypes { get; set; }
        public bool Putt { get; set; }
        public int SafeMovementIndex { get; set; }

        public Vector3 BallForward { get; set; }
        
        public float LandingAngle { get; set; }
        public int Count { get; set; }
        public int ValidCount { get; set; }
        public float Duration { get; set; }

        public int FirstBounceIndex { get; set; }
        public int LastBounceIndex { get; set; }
        public int ApexIndex { get; set; }
        public int ComputeIndex { get; set; }
        public int RollIndex { get; set; }
        public Vector3 FinishingPosition { get; set; }
    }
}
