/*
 * A gesture listener that runs one action on a confirmed single tap and another on a double tap.
 * The gesture detector reports a single tap as confirmed only once it rules out a double tap, so
 * one gesture does not fire both actions.
 */
using System;
using Android.Views;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Helpers.Listeners
{
    public class DoubleTapGestureListener : GestureDetector.SimpleOnGestureListener
    {
        public Action DoubleTapped { get; set; }
        public Action SingleTapped { get; set; }

        public override bool OnDoubleTap(MotionEvent e)
        {
            DoubleTapped?.Invoke();
            return true;
        }

        /// <summary>
        /// Returning true consumes the events inside a double tap.
        /// </summary>
        public override bool OnDoubleTapEvent(MotionEvent e)
        {
            return true;
        }

        public override bool OnSingleTapConfirmed(MotionEvent e)
        {
            SingleTapped?.Invoke();
            return true;
        }
    }
}
