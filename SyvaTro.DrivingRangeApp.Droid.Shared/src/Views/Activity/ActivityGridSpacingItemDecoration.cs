/*
 * Spaces activity grid items by giving outer columns a 16 dp edge margin and splitting 16 dp
 * between neighbours. The column is position % spanCount + 1. For example, with 2 spans, position
 * 3 is column 2, so it gets half of 16 dp on the left, 16 dp on the right, and no top margin. Only
 * columns 1 and 2 get horizontal offsets, so with more spans the others get none.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity
{
    public class ActivityGridSpacingItemDecoration : RecyclerView.ItemDecoration
    {
        private readonly int _spanCount;

        public ActivityGridSpacingItemDecoration(int spanCount)
        {
            _spanCount = spanCount;
        }

        public override void GetItemOffsets(Rect outRect, View view,
            RecyclerView parent, RecyclerView.State state)
        {
            var leftOuterMargin = (int) (16f.DpToPx(view)); // item left
            var topOuterMargin = (int) (16f.DpToPx(view)); // item top
            var middleMargin = (int) (16f.DpToPx(view)); // app middle margin
            var bottomMargin = (int) (16f.DpToPx(view)); // app bottom margin

            // If the view has no adapter position (-1), C# gives -1 % span = -1, so the column is
            // 0: there are no side offsets, but it still gets a top margin.
            var position = parent.GetChildAdapterPosition(view);

            var column = position % _spanCount + 1;
            if (column == 1)
            {
                outRect.Left = leftOuterMargin;
                // Each neighbour takes half the middle margin, rounded down after the pixel
                // conversion, so the gap between columns is about 16 dp.
                outRect.Right = middleMargin / 2;
            }

            if (column == 2)
            {
                outRect.Left = middleMargin / 2;
                outRect.Right = leftOuterMargin;
            }

            //add top margin only for the first two items of grid
            if (position < _spanCount)
            {
                outRect.Top = topOuterMargin;
            }

            // Every item gets the bottom margin, including the last row.
            outRect.Bottom = bottomMargin;

        }
    }
}
