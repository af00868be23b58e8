/*
 * Paints a divider drawable below the visible rows of a settings RecyclerView. The divider spans
 * the list's width inside its horizontal padding. It can skip the first row, and the last visible
 * row never gets one.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings
{
    public class SettingsDividerItemDecorator : RecyclerView.ItemDecoration
    {
        #region Private Fields

        private readonly Drawable _drawable;

        #endregion

        #region Public Constructors

        public SettingsDividerItemDecorator(Drawable drawable)
        {
            _drawable = drawable;
        }

        #endregion

        #region Public Properties

        public bool ShouldSkipFirstItem { get; set; }

        #endregion

        #region Public Methods

        public override void OnDrawOver(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            var left = parent.PaddingLeft;
            var right = parent.Width - parent.PaddingRight;

            var childCount = parent.ChildCount;
            // The loop stops at childCount - 1, so the last visible child gets no divider. With
            // ShouldSkipFirstItem set, the first child gets none either. Example: 5 visible
            // children with skipping on gives dividers under children 1, 2 and 3. ChildCount
            // counts only laid-out children, not all adapter items.
            for (var i = ShouldSkipFirstItem ? 1 : 0; i < childCount - 1; ++i)
            {
                var child = parent.GetChildAt(i);
                var childLayoutParams = (RecyclerView.LayoutParams)child.LayoutParameters;

                // The divider starts just below the child's bottom margin and is IntrinsicHeight
                // pixels tall. Drawing happens in OnDrawOver, so it paints on top of the item
                // views.
                var top = child.Bottom + childLayoutParams.BottomMargin;
                var bottom = top + _drawable.IntrinsicHeight;

                _drawable.SetBounds(left, top, right, bottom);
                _drawable.Draw(c);
            }
        }

        #endregion
    }
}
