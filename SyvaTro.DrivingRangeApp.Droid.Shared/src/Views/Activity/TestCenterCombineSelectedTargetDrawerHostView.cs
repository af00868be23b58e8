/*
 * Reuses the selected club drawer for the test center combine report, changing only the content
 * layout it inflates; it adds no touch handling.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity
{
    /// <summary>
    /// Registered under its own Java class name so XML layouts can reference it.
    /// </summary>
    [Register("dk.syvatro.range.TestCenterCombineSelectedTargetDrawerHostView")]
    public class TestCenterCombineSelectedTargetDrawerHostView : SelectedClubDrawerHostView
    {
        /// <summary>
        /// The only change from the base drawer: the combine report's selected target content
        /// layout.
        /// </summary>
        protected override int LayoutId => Resource.Layout.testcenter_combine_report_selected_target_drawer_content;

        public TestCenterCombineSelectedTargetDrawerHostView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TestCenterCombineSelectedTargetDrawerHostView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }
    }
}
