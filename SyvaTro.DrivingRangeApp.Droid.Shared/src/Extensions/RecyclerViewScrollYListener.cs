/*
 * A RecyclerView scroll listener that calls a callback whenever the last visible item is within a
 * fixed number of positions from the end of the list.
 */
using System;
using AndroidX.RecyclerView.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public class RecyclerViewScrollYListener : RecyclerView.OnScrollListener
    {
        /// <summary>
        /// The number of items from the end at which the callback starts firing.
        /// </summary>
        private const int _visibleItemThreshold = 6;

        private readonly LinearLayoutManager _layoutManager;
        private readonly Action _onScrolledY;

        public RecyclerViewScrollYListener(LinearLayoutManager layoutManager, Action onScrolledY)
        {
            _layoutManager = layoutManager;
            _onScrolledY = onScrolledY;
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);

            var totalItemCount = _layoutManager.ItemCount;
            var lastVisibleItem = _layoutManager.FindLastVisibleItemPosition();

            // ScrollY
            if (totalItemCount <= lastVisibleItem + _visibleItemThreshold)
                _onScrolledY();
        }
    }
}
