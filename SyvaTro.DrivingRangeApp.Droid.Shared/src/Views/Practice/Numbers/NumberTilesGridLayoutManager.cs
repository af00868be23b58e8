/*
 * Lays out number tiles in a grid that never scrolls and sizes every tile so that a set number of
 * rows fills the available height. RecyclerView can obtain layout params in three ways, and each
 * one passes the result through SpanLayoutSize. SpanLayoutSize overwrites the height using the
 * manager's current height minus vertical padding, divides it by the row count and subtracts a
 * margin converted from dp.
 */
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using MvvmCross.DroidX.RecyclerView;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using Exception = System.Exception;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Numbers
{
    public class NumberTilesGridLayoutManager : MvxGuardedGridLayoutManager
    {
        private readonly Context _context;
        private readonly int _maxRows;
        private readonly int _marginDp;

        public NumberTilesGridLayoutManager(Context context, int spanCount, int maxRows = 4, int marginDp = 40) : base(context, spanCount)
        {
            _context = context;
            _maxRows = maxRows;
            _marginDp = marginDp;
        }

        /// <summary>
        /// Both axes refuse scrolling, so tiles beyond the rows that fit are never scrolled into
        /// view.
        /// </summary>
        public override bool CanScrollVertically() => false;
        public override bool CanScrollHorizontally() => false;

        public override RecyclerView.LayoutParams GenerateLayoutParams(Context c, IAttributeSet attrs) => SpanLayoutSize(base.GenerateLayoutParams(c, attrs));
        public override RecyclerView.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams lp) => SpanLayoutSize(base.GenerateLayoutParams(lp));
        public override RecyclerView.LayoutParams GenerateDefaultLayoutParams() => SpanLayoutSize(base.GenerateDefaultLayoutParams());

        private RecyclerView.LayoutParams SpanLayoutSize(RecyclerView.LayoutParams layoutParams)
        {
            // Example: with 840 px of vertical space, 4 rows and a 40 dp margin that converts to
            // 80 px, each tile is 840 / 4 - 80 = 130 px tall; integer division drops any
            // remainder.
            layoutParams.Height = GetVerticalSpace() / (_maxRows) - DpToPx(_marginDp);
            return layoutParams;
        }

        private int DpToPx(int dp)
        {
            return (int)Conversions.DpToPx(dp, _context);
        }

        private int GetHorizontalSpace()
        {
            var horizontalPadding = PaddingStart + PaddingEnd;
            return Width - horizontalPadding;
        }

        private int GetVerticalSpace()
        {
            var verticalPadding = PaddingTop + PaddingBottom;
            return Height - verticalPadding;
        }
    }
}
