using System;
using Android.Content;
using Android.Views;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.ZoomLayout
{
    /// <summary>
    /// Pinch detector that derives a span from the average distance of the pointers to their
    /// centroid and reports begin, scale and end to a listener.
    /// </summary>
    public class CustomScaleGestureDetector
    {
        /// <summary>
        /// ScaleGestureListener is used to interact with gestures (namely finger touches).
        /// </summary>
        public interface IOnScaleGestureListener
        {

            /// <summary>
            /// Called when scaling is being underway (pinching, at least two finger touches).
            ///
            /// Return <c>true</c> if the previous span should be updated to the current one.
            /// </summary>
            /// <param name="detector"> detector that has dispatched the event </param>
            bool OnScale(CustomScaleGestureDetector detector);

            /// <summary>
            /// Called when scaling is started (pinching, at least two finger touches).
            ///
            /// Return <c>true</c> if scaling should continue, <c>false</c> if scaling should be canceled.
            /// </summary>
            /// <param name="detector"> detector that has dispatched the event </param>
            /// <returns> <c>false</c> if scaling is necessary to cancel, <c>true</c> otherwise </returns>
            bool OnScaleBegin(CustomScaleGestureDetector detector);

            /// <summary>
            /// Called when scaling has stopped (finger count going down from two pointers).
            ///
            /// Canceling of scaling does not change scale.
            /// </summary>
            /// <param name="detector"> detector that has dispatched the event </param>
            void OnScaleEnd(CustomScaleGestureDetector detector);
        }


        public class SimpleOnScaleGestureListener : IOnScaleGestureListener
        {
            public virtual bool OnScale(CustomScaleGestureDetector detector)
            {
                return false;
            }


            public virtual bool OnScaleBegin(CustomScaleGestureDetector detector)
            {
                return true;
            }

            public virtual void OnScaleEnd(CustomScaleGestureDetector detector)
            {
            }
        }

        private readonly IOnScaleGestureListener _listener;
        private readonly int _spanSlop;
        private readonly float _minSpan;

        private bool _inProgress;

        private float _initialSpan;
        private float _focusX;
        private float _focusY;
        private float _prevSpan;
        private float _currSpan;

        /// <summary>
        /// X coordinate of scale focus point in pixels
        /// </summary>
        public float FocusX { get { return _focusX; } }
        /// <summary>
        /// Y coordinate of scale focus point in pixels
        /// </summary>
        public float FocusY { get { return _focusY; } }

        /// <summary>
        /// Creates a CustomScaleGestureDetector with the supplied listener.
        /// </summary>
        /// <param name="context"> the application's context </param>
        /// <param name="listener"> the listener invoked for all the callbacks </param>
        public CustomScaleGestureDetector(Context context, IOnScaleGestureListener listener)
        {
            _listener = listener;
            // Span changes must exceed twice the touch slop before a scale gesture begins.
            _spanSlop = ViewConfiguration.Get(context).ScaledTouchSlop * 2;
            _minSpan = context.Resources.GetDimensionPixelSize(Resource.Dimension.zoomengine_min_scale_span);
        }

        public bool OnTouchEvent(MotionEvent @event)
        {
            var action = @event.ActionMasked;
            var count = @event.PointerCount;

            // Up and Cancel both end any gesture in progress and stop further processing of the
            // event.
            var isCancel = action == MotionEventActions.Up || action == MotionEventActions.Cancel;

            if (action == MotionEventActions.Down || isCancel)
            {
                if (_inProgress)
                {
                    _listener.OnScaleEnd(this);
                    _inProgress = false;
                    // Resetting the initial span means the next gesture measures slop from a fresh
                    // baseline.
                    _initialSpan = 0;
                }

                if (isCancel)
                {
                    return true;
                }
            }

            var configChanged = action == MotionEventActions.Down || action == MotionEventActions.PointerDown || action == MotionEventActions.PointerUp;

            var pointerUp = action == MotionEventActions.PointerUp;
            // On PointerUp the lifting pointer is excluded so focus and span reflect the fingers
            // that remain.
            var skipIndex = pointerUp ? @event.ActionIndex : -1;
            var sumX = 0f;
            var sumY = 0f;

            // Divisor matches the number of pointers summed; a single pointer lifting on PointerUp
            // would give zero, but PointerUp always leaves at least one pointer.
            var div = pointerUp ? count - 1 : count;

            for (var i = 0; i < count; i++)
            {
                if (skipIndex != i)
                {
                    sumX += @event.GetX(i);
                    sumY += @event.GetY(i);
                }
            }

            // Example: pointers at x 100 and 300 give focus x 200.
            var focusX = sumX / div;
            var focusY = sumY / div;

            var sumDeltaX = 0f;
            var sumDeltaY = 0f;

            for (var i = 0; i < count; i++)
            {
                if (skipIndex != i)
                {
                    sumDeltaX += Math.Abs(@event.GetX(i) - focusX);
                    sumDeltaY += Math.Abs(@event.GetY(i) - focusY);
                }
            }

            var devSumDeltaX = sumDeltaX / div;
            var devSumDeltaY = sumDeltaY / div;

            // Average deviation doubled approximates the distance between fingers; with x 100 and
            // 300, deviation 100 gives spanX 200.
            var spanX = devSumDeltaX * 2;
            var spanY = devSumDeltaY * 2;

            var span = (float)Math.Sqrt(Math.Pow(spanX, 2f) + Math.Pow(spanY, 2f));
            var wasInProgress = _inProgress;

            _focusX = focusX;
            _focusY = focusY;

            // A pointer added or removed ends the current gesture, so a begin follows with the new
            // pointer set instead of a jump in scale.
            if (_inProgress && (span < _minSpan || configChanged))
            {
                _listener.OnScaleEnd(this);
                _inProgress = false;
                _initialSpan = span;
            }

            if (configChanged)
            {
                // The new pointer configuration becomes the baseline for the slop check and for
                // ScaleFactor.
                _initialSpan = _prevSpan = _currSpan = span;
            }

            // Restarting after a configuration change skips the slop check because a gesture was
            // just in progress.
            if (!_inProgress && span >= _minSpan && (wasInProgress || Math.Abs(span - _initialSpan) > _spanSlop))
            {
                _prevSpan = _currSpan = span;
                // The listener may refuse the gesture by returning false, leaving it not in
                // progress.
                _inProgress = _listener.OnScaleBegin(this);
            }

            if (action == MotionEventActions.Move)
            {
                _currSpan = span;

                var updatePrev = true;

                if (_inProgress)
                {
                    // Returning false keeps the previous span, so the factor accumulates across
                    // moves until the listener accepts it.
                    updatePrev = _listener.OnScale(this);
                }

                if (updatePrev)
                {
                    _prevSpan = _currSpan;
                }
            }

            return true;
        }

        /// <summary>
        /// Return the scaling factor from the previous event to the current
        /// event. This value is defined as the current span divided by the
        /// previous span, or 1 when there is no previous span.
        /// </summary>
        /// <returns>
        /// The current scaling factor.
        /// </returns>
        public float ScaleFactor
        {
            get
            {
                // Guards division by zero before any span has been recorded.
                if (_prevSpan > 0)
                {
                    return _currSpan / _prevSpan;
                }
                return 1;
            }
        }
    }
}
