/*
 * Sets the grid width of each row: a card fills one span and the loading spinner fills two, taking
 * the adapter's view type for the position.
 */
using AndroidX.RecyclerView.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity
{
    public class ActivityListSpanSize : GridLayoutManager.SpanSizeLookup
    {
        private readonly ActivityGridTabAdapter _adapter;

        public ActivityListSpanSize(ActivityGridTabAdapter adapter)
        {
            _adapter = adapter;
        }

        public override int GetSpanSize(int position)
        {
            switch (_adapter.GetItemViewType(position))
            {
                case ActivityGridTabAdapter.ActivityView:
                    return 1;
                case ActivityGridTabAdapter.ProgressView:
                    return 2;
            }

            // Reached only for a view type other than the two adapter constants.
            return -1;
        }
    }
}
