using System.Numerics;

namespace IxtaNia.Api
{
    /// <summary>
    /// Runtime state of one ball across shots and holes.
    /// </summary>
    public class Ball
    {
        public BallConfig Config { get; set; }
        // The ball has been teed up (not necessarily hit)
        public bool OnTee { get; set; }
        // Ball is sunken in the hole
        public bool InHole { get; set; }
        /// <summary>
        /// InPlay, Playing, IsRecording and IsPlayingRecord are separate flags. Nothing here keeps
        /// them consistent with each other.
        /// </summary>
        public bool InPlay { get; set; }
        // Ball is paused during play
        public bool IsPaused { get; set; }
        /// Ball is OB
        public bool IsOut { get; set; }
        public bool Playing { get; set; }
        /// Are we currently recording a series of shots in place of real shots
        public bool IsRecording { get; set; }
        /// Are we currently Playing back a series of shots instead of a real shot.
        public bool IsPlayingRecord { get; set; }
        /// When you need to hit the shot again.
        public bool MulliganRehit { get; set; }
        // The actual position of the ball
        public Vector3 Position { get; set; }
        public Vector3 Forward { get; set; }
        // The aim point where the shot was fired
        public Vector3 AimPoint { get; set; }
        // The place the ball first appeared on hole and TEED off
        public Vector3 StartingPosition { get; set; }
        // The surface of the starting location
        public Surface StartingLie { get; set; }
        // Where the ball comes to rest after the shot.
        public Vector3 FinishingPosition { get; set; } // Ending position of the ball after rolling
        // Which surface the ball eventually rested on at the finish e.g. Fairway or Green
        public Surface FinishingLie { get; set; }
        // The launch variables
        public LaunchConfig LaunchConfig { get; set; }
        // The club variables
        public ClubConfig ClubConfig { get; set; }
        /// <summary>
        /// Trajectory is the flown path. ComputeTrajectory and the putt lines are kept separately
        /// so that a new computation does not overwrite what is being shown.
        /// </summary>
        public Trajectory Trajectory { get; set; }
        public Trajectory ComputeTrajectory { get; set; }
        public Trajectory PuttLine { get; set; }
        public Trajectory PreviousPuttLine { get; set; }
        /// <summary>
        /// The Timer drives the replay of Trajectory, and PlaybackPosition holds the current point
        /// on it.
        /// </summary>
        public Timer Playback { get; set; }
        public Vector3 PlaybackPosition { get; set; }
        public float Carry { get; set; }
        public float TotalDistance { get; set; }
        /// <summary>
        /// Various per-shot things
        /// </summary>
        public int[] ShotCount { get; set; }
        public int RoundCount { get; set; }
        public int AttemptCount { get; set; }
        public bool LastShotActive { get; set; }
        public int[] HandicapHoles { get; set; }
        public int BallHandicap { get; set; }
        public float LieMaxPower { get; set; }
        public float LieMinLaunchAngle { get; set; }
        /// <summary>
        /// The Prev* fields keep the previous shot's setup, for example so a mulligan rehit can be
        /// restored.
        /// </summary>
        public Vector3 PrevStartingPosition { get; set; }
        public Vector3 PrevAimPoint { get; set; }
        public Vector3 DefaultAimPoint { get; set; }
        public Vector3 PrevForward { get; set; }
        /** The last shot the player hit on this hole. */
        public ShotInfo LastShot { get; set; }
        // Best shot this ball hit
        public ShotInfo BestShot { get; set; }
        /** What is the bay tee height */
        public float BayTeeHeight { get; set; }
        /// <summary>
        /// RecordRound is used together with RecordingState, which says whether shots are being
        /// recorded or played back.
        /// </summary>
        public RecordedRound RecordRound { get; set; }
        public BallRecordState RecordingState { get; set; }

        /// <summary>
        /// Typed as object so this library has no dependency on the engine's object type.
        /// </summary>
        public object GameObject { get; set; }
    }
}
