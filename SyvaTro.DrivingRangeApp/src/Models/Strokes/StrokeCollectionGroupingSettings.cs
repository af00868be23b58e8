/*
 * Chooses which strokes a collection groups: all, only the last, or those for a practice, activity
 * or game view.
 */
namespace SyvaTro.DrivingRangeApp.Models.Strokes
{
    public enum StrokeCollectionGroupingSettings
    {
        All,
        LastStrokeOnly,
        PracticeDispersionView,
        PracticeTrajectoryView,
        ActivityDispersionView,
        Games,
        GamesLastStrokeOnly
    }
}
