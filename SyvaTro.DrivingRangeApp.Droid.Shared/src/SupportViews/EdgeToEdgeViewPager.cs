/*
 * A ViewPager that lets a nested SkiaScrollView take horizontal drags until that view reaches an
 * edge, after which the pager pages. The touch handlers turn exceptions from the base pager into
 * false.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews
{
    [Register("syvatro.drivingrangeapp.droid.supportviews.EdgeToEdgeViewPager")]
    public class EdgeToEdgeViewPager : ViewPager
    {
        /// <summary>
        /// Tolerance for treating a float OffsetLeft as zero.
        /// </summary>
        private readonly float EPSILON = 0.0001f;

        public EdgeToEdgeViewPager(System.IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership) { }

        public EdgeToEdgeViewPager(Context context) : base(context)
        {
        }

        public EdgeToEdgeViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override bool CanScroll(View v, bool checkV, int dx, int x, int y)
        {
            // A view counts as scrollable if the base pager says so or, when checkV is set, if it
            // is a SkiaScrollView that can still move in the dx direction.
            return base.CanScroll(v, checkV, dx, x, y) || (checkV && NestedSkiaViewCanScroll(v, dx));
        }

        private bool NestedSkiaViewCanScroll(View view, int dx)
        {
            if (view is SkiaScrollView skiaScrollView)
            {
                // A positive dx at an offset of about 0 means the scroll view is already at its
                // left edge, so the pager takes the drag.
                if (Math.Abs(skiaScrollView.OffsetLeft) < EPSILON && 0 < dx)
                {
                    return false;
                }

                // For example, ContentWidth 1000 and Width 400 give 600; at OffsetLeft 600 a
                // negative dx returns false and the pager pages.
                var maxOffset = skiaScrollView.ContentWidth - skiaScrollView.Width;
                if (skiaScrollView.OffsetLeft >= maxOffset && 0 > dx)
                {
                    return false;
                }

                return true;
            }

            // Views other than SkiaScrollView add nothing beyond the base check.
            return false;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            try {
                return base.OnTouchEvent(e);
            } catch (Exception) {
                return false;
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            try {
                return base.OnInterceptTouchEvent(ev);
            } catch (Exception) {
                return false;
            }
        }
    }
}
