/*
 * Gives every number tile 4 pixels of space above and below and none at the sides, and draws
 * nothing of its own.
 */
using Android.Runtime;
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Numbers
{
    public class NumberTilesItemDecoration : RecyclerView.ItemDecoration
    {
        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            outRect.Set(0, 4, 0, 4);
        }

        public NumberTilesItemDecoration()
        {
        }
    }
}
