/*
 * A ViewPager whose user swiping can be switched on and off through SwipeEnabled. The touch
 * handlers also turn exceptions from the base pager into false.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Shared.SupportViews
{
    /// <summary>
    /// The registered Java name lets layouts refer to this class.
    /// </summary>
    [Register("syvatro.drivingrangeapp.droid.shared.supportviews.ExtendedViewPager")]
    public class ExtendedViewPager : ViewPager
    {
        /// <summary>
        /// Defaults to false, so user swipes are ignored until this is set to true.
        /// </summary>
        public bool SwipeEnabled { get; set; }

        protected ExtendedViewPager(IntPtr javaReference, JniHandleOwnership transfer): base(javaReference, transfer)
        {
        }

        public ExtendedViewPager(Context context): base(context)
        {
        }

        public ExtendedViewPager(Context context, IAttributeSet attrs): base(context, attrs)
        {
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            try {
                // The && short-circuits, so the base pager never sees the event while swiping is
                // disabled.
                return SwipeEnabled && base.OnTouchEvent(e);
            } catch (Exception) {
                return false;
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            try {
                return SwipeEnabled && base.OnInterceptTouchEvent(ev);
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Only forwards to the base, so code can still change pages while SwipeEnabled is false.
        /// </summary>
        public override void SetCurrentItem(int item, bool smoothScroll)
        {
            base.SetCurrentItem(item, smoothScroll);
        }
    }
}
