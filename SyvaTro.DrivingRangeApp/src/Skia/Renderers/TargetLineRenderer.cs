/*
 * Draws a white line between the first two of its points. The line can be dashed, stretched ten
 * times past both ends, or drawn with X and Y swapped for a rotated canvas. Stroke width follows
 * DeviceScale and Scale.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using SkiaSharp;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.Graphics3D;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.DrivingRangeApp.Skia.Renderers
{
    public class TargetLineRenderer : ISkia3dRendering
    {
        /// <summary>
        /// Its stroke width stays at the SKPaint default until DeviceScale or Scale is set to a new
        /// value.
        /// </summary>
        private SKPaint _paint;
        private bool _isStretched;
        /// <summary>
        /// When set, X and Y of each point are swapped before drawing. In stretched mode the swap
        /// happens inside GetLinePoints rather than in Draw.
        /// </summary>
        private readonly bool _isSkiaRotated;
        private readonly List<Vector3> _points;
        private bool _isDisposed;

        private float _deviceScale = 1f;

        public float DeviceScale
        {
            get => _deviceScale;
            set
            {
                if (_deviceScale.Equals(value))
                {
                    return;
                }

                _deviceScale = value;
                UpdatePaintStrokeWidth();
            }
        }

        public float Scale
        {
            get => _scale;
            set
            {
                if (_scale.Equals(value))
                {
                    return;
                }

                _scale = value;
                UpdatePaintStrokeWidth();
            }
        }

        private float _scale;

        /// <summary>
        /// The list is stored by reference, so later changes to it show up on the next Draw.
        /// </summary>
        public TargetLineRenderer(List<Vector3> points, bool isDotted, bool isStretched, bool isSkiaRotated = false)
        {
            _points = points;
            _isStretched = isStretched;
            _isSkiaRotated = isSkiaRotated;

            _paint = new SKPaint
            {
                Color = SKColors.White,
                IsStroke = true,
                IsAntialias = true
            };

            if (isDotted)
            {
                _paint.PathEffect = SKPathEffect.CreateDash(new[] { 10f, 10f }, 20f);
            }
        }

        public int ZIndex { get; set; }
        public bool Hidden { get; set; }
        public bool NeedsUpdate { get; set; }

        public float AngleInRadians { get; set; }
        public SKPoint Center { get; set; }
        public event EventHandler<bool> RequestUpdate;

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            _paint.Dispose();

            _isDisposed = true;
        }

        /// <summary>
        /// Skips drawing when IsNullOrEmpty holds for the list; a single point would still fail at
        /// _points[1]. The stretched branch takes precedence over the rotated one.
        /// </summary>
        public void Draw(SkiaRenderer skiaRenderer)
        {
            if (_points.IsNullOrEmpty())
            {
                return;
            }

            if (_isStretched)
            {
                var (newStartPoint, newEndPoint) = GetLinePoints(_points[0], _points[1]);

                skiaRenderer.Draw(new PolyLine(newStartPoint, newEndPoint), _paint);
                return;
            }

            if (_isSkiaRotated)
            {
                skiaRenderer.Draw(new PolyLine(new Vector3(_points[0].Y, _points[0].X, _points[0].Z), new Vector3(_points[1].Y, _points[1].X, _points[1].Z)), _paint);
                return;
            }

            skiaRenderer.Draw(new PolyLine(_points[0], _points[1]), _paint);
        }

        /// <summary>
        /// Applies the same stretch as the overlay version: bay (0,0,0) and target (1,0,2) give
        /// (10,0,20) and (-10,0,-20). With _isSkiaRotated these become (0,10,20) and (0,-10,-20).
        /// </summary>
        private (Vector3 start, Vector3 end) GetLinePoints(Vector3 bayPosition, Vector3 targetPosition)
        {
            var length = 10;

            var path = targetPosition - bayPosition;
            var end = bayPosition + (path * length);
            var start = bayPosition + (path * -length);

            if (_isSkiaRotated)
            {
                return (new Vector3(end.Y, end.X, end.Z), new Vector3(start.Y, start.X, start.Z));
            }

            return (end, start);
        }

        /// <summary>
        /// Width is DeviceScale times 3 divided by Scale, so 2 * 3 / 1 = 6.
        /// </summary>
        private void UpdatePaintStrokeWidth()
        {
            _paint.StrokeWidth = DeviceScale * 3f / Scale;
        }
    }
}
