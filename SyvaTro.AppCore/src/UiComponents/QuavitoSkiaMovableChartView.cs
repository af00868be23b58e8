/*
 * Lets a Skia chart be panned sideways by dragging. Touch input is taken over only when the chart
 * renderer is ITouchable. Each move is compared with the previous touch point: horizontal drags
 * shift the renderer, and vertical ones are handed back to the parent so an enclosing scroll
 * container can scroll. Before the base view paints, the renderer's matrix is applied to the
 * canvas so the shift shows on screen.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using SkiaSharp.Views.Android;
using TouchTracking.Droid;
using SyvaTro.AppCore.SkiaRenderViews;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.AppCore.UiComponents
{
    [Register("syvatro.appcore.uicomponents.QuavitoSkiaMovableChartView")]
    public class QuavitoSkiaMovableChartView : QuavitoSkiaChartView
    {
        /// <summary>
        /// Last touch position. It is reset on Down and updated on every Move, so each Move reports
        /// only the distance since the previous event.
        /// </summary>
        private float _lastPanLocationX;
        private float _lastPanLocationY;

        /// <summary>
        /// Null when the chart is not a movable renderer; panning and the matrix are then skipped.
        /// </summary>
        public QuavitoSkiaMovableChartRenderer? MovableChart => SkiaChart as QuavitoSkiaMovableChartRenderer;

        /// <inheritdoc />
        public QuavitoSkiaMovableChartView(Context context) : base(context)
        {
        }

        /// <inheritdoc />
        public QuavitoSkiaMovableChartView(Context context, IAttributeSet? attrs) : base(context, attrs)
        {
        }

        /// <inheritdoc />
        public QuavitoSkiaMovableChartView(Context context, IAttributeSet? attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        /// <inheritdoc />
        public QuavitoSkiaMovableChartView(Context context, IAttributeSet? attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public override bool OnTouchEvent(MotionEvent? e)
        {
            if (e == null)
            {
                return base.OnTouchEvent(e);
            }

            if (SkiaChart is ITouchable)
            {
                switch (e.ActionMasked)
                {
                    case MotionEventActions.Down:
                        _lastPanLocationX = e.GetX();
                        _lastPanLocationY = e.GetY();
                        // Stops ancestors from intercepting from the first event, before the drag
                        // direction is known.
                        Parent?.RequestDisallowInterceptTouchEvent(true);
                        break;

                    case MotionEventActions.Move:
                        var x = e.GetX();
                        var y = e.GetY();
                        var xDiff = x - _lastPanLocationX;
                        var yDiff = y - _lastPanLocationY;

                        // Ties count as horizontal. From (100,50) to (112,55) gives 12 against 5,
                        // so the chart moves by 12. To (103,70) gives 3 against 20, so the parent
                        // may take over.
                        if (Math.Abs(xDiff) >= Math.Abs(yDiff))
                        {
                            Parent?.RequestDisallowInterceptTouchEvent(true);
                            MovableChart?.MoveHorizontallyBy(xDiff);
                        }
                        else
                        {
                            Parent?.RequestDisallowInterceptTouchEvent(false);
                        }

                        _lastPanLocationX = x;
                        _lastPanLocationY = y;
                        break;

                    case MotionEventActions.Cancel:
                    case MotionEventActions.Up:
                        Parent?.RequestDisallowInterceptTouchEvent(false);
                        break;
                }

                // Returning true consumes the stream, so later Move and Up events keep arriving
                // here.
                Redraw();

                return true;
            }

            return base.OnTouchEvent(e);
        }

        protected override void OnPaintSurface(object? sender, SKPaintGLSurfaceEventArgs? e)
        {
            if (MovableChart != null)
            {
                // SetMatrix replaces the canvas transform, so the base drawing lands in the panned
                // position.
                e?.Surface?.Canvas?.SetMatrix(MovableChart.Matrix);
            }

            base.OnPaintSurface(sender, e);
        }
    }
}
