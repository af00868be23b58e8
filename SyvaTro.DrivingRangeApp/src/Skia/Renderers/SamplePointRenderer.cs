/*
 * Shows a marker placed by touch: lifting a finger moves an orange dot of radius 10 to that screen
 * point and asks the host to redraw. It draws in canvas coordinates with no 3D projection. Before
 * any touch, the dot sits at (0, 0).
 */
using System;
using SkiaSharp;
using SyvaTro.AppCore;
using SyvaTro.SkiaCore.Extensions;
using SyvaTro.SkiaCore.Interaction;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.DrivingRangeApp.Skia.Renderers
{
    public class SamplePointRenderer : ISkia3dRendering, ITouchable
    {
        private SKPoint _pointPosition;

        private readonly SKPaint _touchPaint;

        private bool _isDisposed;

        /// <summary>
        /// Highest possible z-index.
        /// </summary>
        public int ZIndex => int.MaxValue;
        public bool Hidden { get; set; }
        public bool NeedsUpdate { get; set; }

        public float AngleInRadians { get; set; }
        public SKPoint Center { get; set; }
        public float Scale { get; set; }
        public event EventHandler<bool> RequestUpdate;

        public SamplePointRenderer()
        {
            _touchPaint = new SKPaint
            {
                IsAntialias = true,
                Color = QuavitoColors.Orange.ToSKColor(),
                Style = SKPaintStyle.Fill
            };
        }

        /// <summary>
        /// Stores the point, marks the renderer dirty and raises RequestUpdate with true; Draw
        /// clears the flag again.
        /// </summary>
        public void UpdatePointPosition(SKPoint newPosition)
        {
            _pointPosition = newPosition;
            NeedsUpdate = true;
            RequestUpdate?.Invoke(this, NeedsUpdate);
        }

        public void Draw(SyvaTro.Graphics3D.Skia.SkiaRenderer skiaRenderer)
        {
            skiaRenderer.Canvas.DrawCircle(_pointPosition, 10f, _touchPaint);

            NeedsUpdate = false;
        }


        /// <summary>
        /// Only ActionUp moves the point. Other actions are ignored, and the result is always null.
        /// </summary>
        public object OnTouch(Guid touchEventId, float x, float y, TouchActionType touchActionType)
        {
            if (touchActionType == TouchActionType.ActionUp)
            {
                UpdatePointPosition(new SKPoint(x, y));
            }

            return null;
        }

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            _touchPaint.Dispose();

            _isDisposed = true;
        }
    }
}
