/*
 * Exposes SwipeRefreshLayout's Enabled and Refreshing properties as methods. Each method assigns
 * the passed flag straight to the matching property.
 */
using AndroidX.SwipeRefreshLayout.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public static class SwipeRefreshExtensions
    {
        public static void SetEnabled(this SwipeRefreshLayout swipeRefreshLayout, bool isEnabled)
        {
            swipeRefreshLayout.Enabled = isEnabled;
        }

        public static void SetRefreshing(this SwipeRefreshLayout swipeRefreshLayout, bool isRefreshing)
        {
            swipeRefreshLayout.Refreshing = isRefreshing;
        }
    }
}
