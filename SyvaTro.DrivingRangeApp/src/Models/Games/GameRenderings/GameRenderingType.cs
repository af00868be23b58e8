/*
 * Names each game rendering: a top and a trajectory view for three games, plus a leaderboard.
 */
namespace SyvaTro.DrivingRangeApp.Models.Games.GameRenderings
{
    public enum GameRenderingType
    {
        BullsEyeTop = 0,
        BullsEyeTrajectory = 1,
        HitItTop = 2,
        HitItTrajectory = 3,
        CaptureTop = 4,
        CaptureTrajectory = 5,
        /// <summary>
        /// Has no explicit value, so it takes 6, one past CaptureTrajectory.
        /// </summary>
        LeaderBoard
    }
}
