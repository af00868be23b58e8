/*
 * Pairs a fixed view-type number with a settable slot that caches the view created for it.
 */
using Android.Views;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI
{
    public class FlowViewItem
    {
        public int ViewType { get; }
        public View CachedView { get; set; }

        public FlowViewItem(int viewType)
        {
            ViewType = viewType;
        }
    }
}
