/*
 * Sits over a Skia scroll view and a Skia overlay view and routes each touch to them. Every event
 * goes to the scroll view. The overlay receives events only while the gesture stays within the
 * touch slop of its Down point and uses a single pointer. The drag flag is reset on Up, and every
 * event is consumed.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
    public class OverlayMediatorLayout : FrameLayout
    {
        private bool _hasBeenDragged;

        private (float X, float Y) _lastPosition;

        [Weak]
        private readonly SkiaScrollView _skiaScrollView;

        [Weak]
        private readonly SkiaOverlayView _skiaOverlayView;

        /// <summary>
        /// Fallback slop in pixels for the JNI constructor; the context constructor replaces it
        /// with the system's scaled touch slop.
        /// </summary>
        private readonly int _touchSlop = 8;

        protected OverlayMediatorLayout(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public OverlayMediatorLayout(Context context, SkiaScrollView skiaScrollView, SkiaOverlayView skiaOverlayView) : base(context)
        {
            _skiaScrollView = skiaScrollView;
            _skiaOverlayView = skiaOverlayView;

            _touchSlop = ViewConfiguration.Get(context).ScaledTouchSlop;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                _lastPosition.X = e.RawX;
                _lastPosition.Y = e.RawY;
            }

            if (e.Action == MotionEventActions.Move)
            {
                // Recomputed on every Move from the distance to the Down point. For example, with
                // slop 8 and Down at x 100, x 108 counts as dragged, while x 92 and x 105 do not.
                _hasBeenDragged =
                    e.RawX >= _lastPosition.X + _touchSlop ||
                    e.RawX < _lastPosition.X - _touchSlop ||
                    e.RawY >= _lastPosition.Y + _touchSlop ||
                    e.RawY < _lastPosition.Y - _touchSlop;
            }

            // Any event with more than one pointer counts as dragged.
            _hasBeenDragged |= e.PointerCount > 1;

            _skiaScrollView?.DispatchTouchEvent(e);

            if (_hasBeenDragged != true)
            {
                _skiaOverlayView?.DispatchTouchEvent(e);
            }

            // The reset happens after dispatch, so the Up of a drag is withheld from the overlay
            // while the next gesture starts clean.
            if (e.Action == MotionEventActions.Up)
            {
                _hasBeenDragged = false;
            }

            return true;
        }
    }
}
