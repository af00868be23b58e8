/*
 * Summary of one shot: start and finish positions and lies, aim point, facing, full trajectory and
 * whether it was a mulligan rehit.
 */
using System.Numerics;

namespace IxtaNia.Api
{
    public class ShotInfo
    {
        public Vector3 StartingPosition { get; set; }
        public Vector3 FinishingPosition { get; set; }
        public Vector3 AimPoint { get; set; }
        public Vector3 Forward { get; set; }
        public Surface StartingLie { get; set; }
        public Surface FinishingLie { get; set; }

        public Trajectory Trajectory { get; set; }
        public bool MulliganRehit { get; set; }
    }
}
