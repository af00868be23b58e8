/*
 * Base for touch tools that plug into the child rendering interface. Render ignores its angle,
 * center and scale and simply calls the subclass's Draw. Subclasses supply touch handling and the
 * draw-loop event. The class owns two orange 8-pixel stroke paints, one solid and one dashed,
 * which Dispose releases once.
 */
using System;
using SkiaSharp;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.SkiaCore.Interaction
{
    public abstract class TscBaseTouchTool : IChildRendering
    {
        private bool _isDisposed;
        protected TouchPoint[] TouchPoints;

        public abstract bool Draw(SKCanvas canvas);

        public abstract object OnTouch(Guid touchEventId, float x, float y, TouchActionType touchActionType);

        public abstract event EventHandler<bool> RequestStartOrStopDrawLoop;
        /// <summary>
        /// Starts true so a new tool is drawn on the first pass.
        /// </summary>
        public virtual bool NeedsUpdate { get; protected set; } = true;
        public void InvalidateCache()
        {
        }

        public void Render(SKCanvas canvas, float angleInRadians, SKPoint center, float scale)
        {
            // The bool result of Draw is discarded here.
            Draw(canvas);
        }

        public virtual void Dispose()
        {
            // The flag makes any call after the first do nothing.
            if (_isDisposed)
            {
                return;
            }

            StrokePaint?.Dispose();
            DottedStrokePaint?.Dispose();
            _isDisposed = true;
        }

        public virtual string DebugName { get; }

        public virtual bool IsVisible { get; set; } = false;

        /// <summary>
        /// These are getter-only with no initializer, so ZIndex stays 0 and Hidden stays false.
        /// </summary>
        public int ZIndex { get; }
        public bool Hidden { get; }

        public float AngleInRadians { get; set; }
        public SKPoint Center { get; set; }

        public float Scale { get; set; }

        public event EventHandler<bool> RequestUpdate;

        protected SKPaint StrokePaint = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            Color = SKColors.Orange,
            StrokeWidth = 8,
        };
        /// <summary>
        /// Dash pattern of 7 units on, 7 off, starting at phase 0.
        /// </summary>
        protected SKPaint DottedStrokePaint = new SKPaint()
        {
            Style = SKPaintStyle.Stroke,
            Color = SKColors.Orange,
            StrokeWidth = 8,

            PathEffect = SKPathEffect.CreateDash(new float[] { 7, 7 }, 0.0f),
        };

    }



}
