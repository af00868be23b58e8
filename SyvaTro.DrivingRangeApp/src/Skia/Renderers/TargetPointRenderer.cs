/*
 * Draws one white dot at the most recently added 3D target position, projected to pixels, with a
 * radius that follows DeviceScale and Scale. Nothing is drawn until AddTargetPoint has been
 * called.
 */
using System;
using System.Numerics;
using SkiaSharp;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.DrivingRangeApp.Skia.Renderers
{
    public class TargetPointRenderer : ISkia3dRendering
    {
        private const float _defaultPointRadius = 5f;

        private readonly SKPaint _pointPaint = new SKPaint
        {
            Color = SKColors.White,
            Style = SKPaintStyle.Fill,
            IsAntialias = true
        };

        private Vector3? _targetPosition;

        /// <summary>
        /// Starts at 5 and keeps that value until DeviceScale or Scale is set to a new value.
        /// </summary>
        private float _pointRadius = _defaultPointRadius;

        private float _deviceScale = 1f;

        private float _scale;

        private bool _isDisposed;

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
                UpdatePointRadius();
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
                UpdatePointRadius();
            }
        }

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            _pointPaint.Dispose();

            _isDisposed = true;
        }

        /// <summary>
        /// Replaces any earlier point, so only one is kept. NeedsUpdate is not touched here.
        /// </summary>
        public void AddTargetPoint(Vector3 newPosition)
        {
            _targetPosition = newPosition;
        }

        /// <summary>
        /// Projects the stored position to pixels on every call, so the dot follows camera changes,
        /// then clears NeedsUpdate.
        /// </summary>
        public void Draw(SkiaRenderer skiaRenderer)
        {
            if (!_targetPosition.HasValue)
            {
                return;
            }

            // Convert to pixel coordinates
            skiaRenderer.GetPixelPosition(_targetPosition.Value, out var pixelPoint);

            skiaRenderer.Canvas.DrawCircle(new SKPoint(pixelPoint.X, pixelPoint.Y), _pointRadius, _pointPaint);

            NeedsUpdate = false;
        }

        /// <summary>
        /// Radius is DeviceScale times 5 divided by Scale, so DeviceScale 2 and Scale 2 keep it at
        /// 5.
        /// </summary>
        private void UpdatePointRadius()
        {
            _pointRadius = DeviceScale * _defaultPointRadius / Scale;
        }

        /// <summary>
        /// Highest z-index. Hidden has no setter and stays false.
        /// </summary>
        public int ZIndex => int.MaxValue;
        public bool Hidden { get; }
        public bool NeedsUpdate { get; set; }

        public float AngleInRadians { get; set; }
        public SKPoint Center { get; set; }
        public event EventHandler<bool> RequestUpdate;
    }
}
