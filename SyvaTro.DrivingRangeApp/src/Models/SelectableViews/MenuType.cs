/*
 * Enumerates menu selections, from view and club pickers through per-game view choices to zoom and
 * game info entries.
 */
namespace SyvaTro.DrivingRangeApp.Models.SelectableViews
{
    public enum MenuType
    {
        /// <summary>
        /// AllClosed is 0, the value an unset MenuType takes.
        /// </summary>
        AllClosed,
        HomeButton,
        DeleteButton,
        ViewSelection,
        ClubSelection,
        TargetSelection,
        BallConversion,
        TrajectoryViewSelection,
        TopViewSelection,
        TableViewSelection,
        NumbersViewSelection,
        LeaderboardViewSelection,
        BullsyeTopViewSelection,
        BullseyeTrajectoryViewSelection,
        HitItDownLineViewSelection,
        HitItTopViewSelection,
        CtfTrajectoryViewSelection,
        CtfTopViewSelection,
        ZoomIn,
        ZoomOut,
        GameInfo,
        None
    }
}
