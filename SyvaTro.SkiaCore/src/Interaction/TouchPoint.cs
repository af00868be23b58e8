/*
 * A draggable circular handle on a Skia canvas. ProcessTouchEvent follows a single touch id from
 * press to release and moves Center by each drag delta. Draw shows the handle at Center plus
 * Offset and adds a faint fill while it is being dragged. Hit testing also uses Center plus
 * Offset, so Offset shifts the handle but drags never change it.
 */
using System;
using SkiaSharp;

namespace SyvaTro.SkiaCore.Interaction
{
    public class TouchPoint
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        private SKPaint paint = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            StrokeWidth = 2,
            IsAntialias = true
        };
        /// <summary>
        /// This paint is shared by the drag halo and the inner dot, so Draw sets its color before
        /// each use.
        /// </summary>
        private readonly SKPaint centerPaint = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            IsAntialias = true
        };

        public float Radius { get; set; } = 75;
        public float RadiusInner { get; set; } = 10;

        public SKColor Color { get; set; } = SKColors.White;

        public TouchPoint() { }

        public TouchPoint(float x, float y)
        {
            Center = new SKPoint(x, y);
        }

        public SKPoint Center { get; set; }
        private SKPoint _centerWithOffset => Center + Offset;
        public SKPoint Offset { get; set; }

        public bool Inactive { get; set; } = false;
        public bool Hidden { get; set; }

        public void Draw(SKCanvas canvas)
        {
            if (Hidden)
                return;

            paint.Color = Color;

            if (isBeingDragged && !Inactive)
            {
                // Alpha 0x28 makes the halo a faint version of Color behind the ring.
                centerPaint.Color = Color.WithAlpha(0x28);
                canvas.DrawCircle(_centerWithOffset.X, _centerWithOffset.Y, Radius, centerPaint);
            }

            if (!Inactive)
                canvas.DrawCircle(_centerWithOffset.X, _centerWithOffset.Y, Radius, paint);

            centerPaint.Color = Color;
            // The inner dot is drawn even when Inactive; only Hidden suppresses it.
            canvas.DrawCircle(_centerWithOffset.X, _centerWithOffset.Y, RadiusInner, centerPaint);
        }

        private bool isBeingDragged;
        private Guid touchId;
        private SKPoint previousPoint;

        public bool ProcessTouchEvent(Guid id, TouchActionType type, SKPoint location)
        {
            if (Inactive)
            {
                return false;
            }
            switch (type)
            {
                case TouchActionType.Pressed:
                    // A second press while a drag is in progress is ignored, so another finger
                    // cannot take over the handle.
                    if (isBeingDragged == false && PointInCircle(location))
                    {
                        isBeingDragged = true;
                        touchId = id;
                        previousPoint = location;
                    }
                    break;

                case TouchActionType.Moved:
                    if (isBeingDragged && touchId == id)
                    {
                        // Moves by the delta since the last event rather than snapping Center to
                        // the finger, which keeps the grab point's offset within the circle.
                        Center += (location - previousPoint);
                        previousPoint = location;
                    }
                    break;

                case TouchActionType.Released:
                    if (isBeingDragged && touchId == id)
                    {
                        Center += (location - previousPoint);
                        isBeingDragged = false;
                    }
                    break;

                case TouchActionType.Cancelled:
                    // Cancellation ends the drag for any touch id.
                    isBeingDragged = false;
                    break;
            }

            // Tells the caller whether this handle holds the touch after the event.
            return isBeingDragged;
        }

        private bool PointInCircle(SKPoint pt)
        {
            // Uses strict less-than, so a point exactly on the edge of the circle is a miss.
            return (Math.Pow(pt.X - _centerWithOffset.X, 2) + Math.Pow(pt.Y - _centerWithOffset.Y, 2)) < Radius * Radius;
        }
    }
}
