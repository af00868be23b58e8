/*
 * Draws a divider drawable across the RecyclerView, inside its horizontal padding, below each
 * visible child except the last. It draws in OnDrawOver, so the dividers appear on top of the item
 * views.
 */
using AndroidX.RecyclerView.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace SyvaTro.DrivingRangeApp.Droid.Views.CourseReport
{
    public class ScoreCardItemDecoration : RecyclerView.ItemDecoration
    {
        private readonly Drawable _divider;

        public ScoreCardItemDecoration(Drawable divider)
        {
            _divider = divider;
        }

        public override void OnDrawOver(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            var left = parent.PaddingLeft;
            var right = parent.Width - parent.PaddingRight;

            var childCount = parent.ChildCount;
            // Stopping at childCount - 1 skips the last visible child; for example five visible
            // children get four dividers.
            for (var i = 0; i < childCount - 1; i++)
            {
                var child = parent.GetChildAt(i);
                if (child != null)
                {
                    var layoutParams = (RecyclerView.LayoutParams)child.LayoutParameters;
                    // The divider starts just below the child's bottom margin and is as tall as
                    // the drawable's intrinsic height.
                    var top = child.Bottom + layoutParams.BottomMargin;
                    var bottom = top + _divider.IntrinsicHeight;
                    _divider.SetBounds(left, top, right, bottom);
                    _divider.Draw(c);
                }
            }
        }
    }
}
