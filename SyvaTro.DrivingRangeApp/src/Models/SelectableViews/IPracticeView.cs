/*
 * Lets a practice view report which PracticeViewTypes kind it is; Numbers is 0 and so the default.
 */
namespace SyvaTro.DrivingRangeApp.Models.SelectableViews
{
    public interface IPracticeView
    {
        PracticeViewTypes PracticeViewType { get; }
    }
    public enum PracticeViewTypes
    {
        Numbers,
        Trajectory,
        TopView,
        Table,
        TargetSelection
    }
}
