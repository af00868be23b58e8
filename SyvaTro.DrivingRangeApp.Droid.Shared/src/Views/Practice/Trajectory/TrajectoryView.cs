/*
 * A practice view for trajectories, identified by PracticeViewType. The attribute constructor
 * ignores attrs and chains to the context constructor, which passes a fixed name to the base.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Trajectory
{
    [Register("syvatro.drivingrangeapp.droid.views.TrajectoryView")]
    public class TrajectoryView : PracticeConstraintView, IPracticeView
    {
        public PracticeViewTypes PracticeViewType { get; } = PracticeViewTypes.Trajectory;

        public TrajectoryView(Context context) : base(context, "Practice - TrajectoryView")
        {
        }

        public TrajectoryView(Context context, IAttributeSet attrs) : this(context)
        {
        }
    }
}
