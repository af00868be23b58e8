using System.Numerics;

namespace IxtaNia.Api
{
    /// <summary>
    /// One stored shot, holding enough to replay it without live tracking.
    /// </summary>
    public class RecordedShot
    {
        public int Hole { get; set; }
        /// <summary>
        /// Played is false for a slot that has never been filled.
        /// </summary>
        public bool Played { get; set; } // Is this shot recorded at least once

        // everything needed to replay the shot
        public Surface StartingLie { get; set; }
        public Vector3 StartingPosition { get; set; }
        public Vector3 AimPoint { get; set; }
        public Vector3 Forward { get; set; }
        public Club Club { get; set; }
        public LaunchConfig LaunchConfig { get; set; }


        // The time at which this shot is made
        public float LaunchTime { get; set; }
        
        public ShotActivity Result { get; set; }
        
        /// <summary>
        /// Any special override adjustment to the stroke count
        /// </summary>
        public int ShotsToAdd { get; set; }
        /// <summary>
        /// Any special override adjustment to the drop position
        /// </summary>
        public Vector3 DropPosition { get; set; }

        // Where the ball comes to rest after the shot.
        public Vector3 FinishingPosition { get; set; } // Ending position of the ball after rolling
        // Which surface the ball eventually rested on at the finish e.g. Fairway or Green
        public Surface FinishingLie { get; set; }
    }
}
