/*
 * A MotionLayout that retries a touch dispatch once after it throws.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.ConstraintLayout.Motion.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
    [global::Android.Runtime.Register("syvatro.drivingrangeapp.views.CustomMotionLayout")]
    public class CustomMotionLayout : MotionLayout
    {
        public CustomMotionLayout(Context context) : base(context)
        {
        }

        public CustomMotionLayout(Context context, IAttributeSet attributeSet) : base(context, attributeSet)
        {
        }

        public CustomMotionLayout(Context context, IAttributeSet attributeSet, int defStyleAttr) : base(context, attributeSet, defStyleAttr)
        {
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            try
            {
                return base.DispatchTouchEvent(e);
            }
            catch
            {
                // The velocity tracker is cleared, then the same event is dispatched again. If the
                // retry also throws, the exception propagates to the caller.
                ObtainVelocityTracker().Clear();
                return base.DispatchTouchEvent(e);
            }
        }
    }
}
