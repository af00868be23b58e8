/*
 * Draws a reference grid in 3D space. A dashed main line runs along X from the origin to 270.
 * Dashed side lines sit at Z = ±10, ±20 and ±30, each with short solid ticks at both ends and a
 * rotated label. Arcs drawn in screen space mark distances 20 to 250, each with a number label.
 * Line widths and text size follow DeviceScale and Scale through UpdateScaledValues, which sets
 * NeedsUpdate until the next Draw clears it.
 */
using System;
using System.Numerics;
using SkiaSharp;
using SyvaTro.Graphics3D;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.DrivingRangeApp.Skia.Renderers
{
    public sealed class ProReportsGridRenderer : ISkia3dRendering
    {
        /// <summary>
        /// Length along X of every long grid line, in world units.
        /// </summary>
        private const int GridLineLength = 270;
        /// <summary>
        /// Ticks run from -5 to 0 at the near end and from 265 to 270 at the far end.
        /// </summary>
        private const int ShortLineLength = 5;
        private const int SideLabelsOffset = 40;
        /// <summary>
        /// Used as the arc sweep in degrees and, in Draw, as the Z value of the arc labels.
        /// </summary>
        private const int ArcAngleInDegrees = 40;

        private const float DefaultSecondaryLineWidth = 0.75f;
        private const float DefaultMainLineWidth = 1.5f;
        private const float DefaultTextSize = 12f;

        /// <summary>
        /// White at an alpha of 65 out of 255, for the faint secondary lines.
        /// </summary>
        private static readonly SKColor _greyColor = new SKColor(255, 255, 255, 65);
        private static readonly SKColor _whiteColor = SKColors.White;

        /// <summary>
        /// The main effect is 10 on and 10 off; the secondary effect is 7 on and 7 off. Each phase
        /// equals its full cycle length.
        /// </summary>
        private static readonly SKPathEffect _mainDashEffect = SKPathEffect.CreateDash(new[] { 10f, 10f }, 20f);
        private static readonly SKPathEffect _secondaryDashEffect = SKPathEffect.CreateDash(new[] { 7f, 7f }, 14f);
        private static readonly SKTypeface _typeface = SKTypeface.FromFamilyName("Oswald", SKFontStyleWeight.Bold, SKFontStyleWidth.Condensed, SKFontStyleSlant.Upright);

        /// <summary>
        /// Z offsets of the side lines. Labels show absolute values, so -30 and 30 both read 30.
        /// </summary>
        private readonly int[] _verticalGridDistances = new[] { -30, -20, -10, 10, 20, 30 };

        /// <summary>
        /// Radii in world X units for the arcs and their labels.
        /// </summary>
        private readonly int[] _horizontalGridDistances = new[] { 20, 40, 60, 80, 100, 150, 200, 250 };

        private readonly SKPaint _whiteDashedPaint = new SKPaint
        {
            Color = _whiteColor,
            IsStroke = true,
            IsAntialias = true,
            PathEffect = _mainDashEffect
        };

        private readonly SKPaint _greyDashedPaint = new SKPaint
        {
            Color = _greyColor,
            IsStroke = true,
            IsAntialias = true,
            PathEffect = _secondaryDashEffect
        };

        private readonly SKPaint _whiteLinePaint = new SKPaint
        {
            Color = _whiteColor,
            IsStroke = true,
            IsAntialias = true
        };

        private readonly SKPaint _greyLinePaint = new SKPaint
        {
            Color = _greyColor,
            IsStroke = true,
            IsAntialias = true
        };

        private readonly SKPaint _textPaint = new SKPaint
        {
            Color = _whiteColor,
            IsAntialias = true,
            TextAlign = SKTextAlign.Center,
            Typeface = _typeface
        };

        private float _deviceScale = 1f;
        private float _scale;

        private bool _isDisposed;

        public event EventHandler<bool> RequestUpdate;

        /// <summary>
        /// Setting DeviceScale or Scale to a different value recomputes every paint size. Equal
        /// values are ignored, so NeedsUpdate is not raised without a change.
        /// </summary>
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
                UpdateScaledValues();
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
                UpdateScaledValues();
            }
        }

        public int ZIndex { get; }
        public bool Hidden => false;
        public bool NeedsUpdate { get; private set; }

        public float AngleInRadians { get; set; }
        public SKPoint Center { get; set; }

        /// <summary>
        /// Releases the five per-instance paints. The static path effects and typeface are shared
        /// across instances and are not touched here. Calls after the first do nothing.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            _textPaint.Dispose();
            _whiteDashedPaint.Dispose();
            _greyDashedPaint.Dispose();
            _greyLinePaint.Dispose();
            _whiteLinePaint.Dispose();

            _isDisposed = true;
        }

        /// <summary>
        /// Draws the main line first. Then, for each side offset, it draws the dashed line, two
        /// ticks and a rotated label. Then, for each radius, it draws the arc and its label.
        /// NeedsUpdate is cleared at the end.
        /// </summary>
        public void Draw(SkiaRenderer skiaRenderer)
        {
            // Draw main horizontal line
            var horizontalMainLineStartPoint = new Vector3(0, 0, 0);
            DrawLine(skiaRenderer, horizontalMainLineStartPoint, GridLineLength, _whiteDashedPaint);

            // Draw vertical grid lines
            foreach (var verticalGridDistance in _verticalGridDistances)
            {
                // Main middle line
                var verticalSecondaryLineStartPoint = new Vector3(0, 0, verticalGridDistance);
                DrawLine(skiaRenderer, verticalSecondaryLineStartPoint, GridLineLength, _greyDashedPaint);

                // Left line start/end point 
                var leftLineStartPoint = new Vector3(-ShortLineLength, 0, verticalGridDistance);
                DrawLine(skiaRenderer, leftLineStartPoint, ShortLineLength, _whiteLinePaint);

                // Right line start/end point 
                var rightLineStartPoint = new Vector3(GridLineLength - ShortLineLength, 0, verticalGridDistance);
                DrawLine(skiaRenderer, rightLineStartPoint, ShortLineLength, _whiteLinePaint);

                // Draw Text label
                DrawValueLabel(skiaRenderer, verticalGridDistance, verticalSecondaryLineStartPoint, -90);
            }

            // Draw horizontal grid lines
            foreach (var horizontalGridDistance in _horizontalGridDistances)
            {
                // Arcs
                DrawArc(skiaRenderer, horizontalGridDistance);

                // Draw Text label
                var labelPoint = new Vector3(horizontalGridDistance + 2, 0f, -ArcAngleInDegrees);
                // Each label sits 2 units beyond its arc radius at Z = -40; the 100 label, for
                // example, is at (102, 0, -40).
                DrawValueLabel(skiaRenderer, horizontalGridDistance, labelPoint);
            }

            NeedsUpdate = false;
        }

        /// <summary>
        /// Every line runs along +X from the start point with Y and Z kept, so length 270 from (0,
        /// 0, 10) ends at (270, 0, 10).
        /// </summary>
        private static void DrawLine(SkiaRenderer renderer, Vector3 startPoint, int length, SKPaint paint)
        {
            // Only drawing along X-axis
            var endPoint = new Vector3(startPoint.X + length, startPoint.Y, startPoint.Z);
            var polyLine = new PolyLine(startPoint, endPoint);
            renderer.Draw(polyLine, paint);
        }

        /// <summary>
        /// Projects the world position to pixels and draws the absolute value centered there. A
        /// nonzero angle rotates the canvas around that pixel and rotates it back after drawing, so
        /// later drawing is unaffected.
        /// </summary>
        private void DrawValueLabel(SkiaRenderer renderer,
            int value,
            Vector3 position,
            int rotationAngleInDegrees = 0)
        {
            var text = Math.Abs(value).ToString();

            // Convert to pixel coordinates
            renderer.GetPixelPosition(position, out var pixelPoint, true);

            var textX = pixelPoint.X;
            var textY = pixelPoint.Y;

            if (rotationAngleInDegrees != 0)
            {
                renderer.Canvas.RotateDegrees(rotationAngleInDegrees, textX, textY);

                renderer.Canvas.DrawText(text, textX, textY, _textPaint);

                renderer.Canvas.RotateDegrees(-rotationAngleInDegrees, textX, textY);
            }
            else
            {
                renderer.Canvas.DrawText(text, textX, textY, _textPaint);
            }
        }

        /// <summary>
        /// Projects the origin and (arcRadius, 0, 0) to pixels and uses their horizontal distance
        /// as the radius on both axes. The result is a circle in screen space, not a projected
        /// ellipse. Skia measures angles clockwise from +X, so starting at 160 and sweeping 40
        /// covers 160 to 200 degrees, centered on the leftward direction.
        /// </summary>
        private void DrawArc(SkiaRenderer renderer, int arcRadius)
        {
            // Convert to pixel coordinates
            var originPoint = new Vector3(0, 0, 0);
            var radiusAnchorPoint = new Vector3(arcRadius, 0, 0);

            // Get screen position
            renderer.GetPixelPosition(originPoint, out var pixelPoint, true);
            renderer.GetPixelPosition(radiusAnchorPoint, out var pixeRadiustPoint, true);

            var centerXPosition = pixelPoint.X;
            var centerYPosition = pixelPoint.Y;

            var horizontalArcRadius = Math.Abs(pixeRadiustPoint.X - centerXPosition);
            var leftRadiusPoint = centerXPosition - horizontalArcRadius;
            var rightRadiusPoint = centerXPosition + horizontalArcRadius;

            // It's mirrored, because we're not drawing arc in 3d space 
            var verticalArcRadius = Math.Abs(pixeRadiustPoint.X - centerXPosition); //! Intentionally X, to draw circle.
            var topRadiusPoint = centerYPosition - verticalArcRadius;
            var bottomRadiusPoint = centerYPosition + verticalArcRadius;

            var rect = new SKRect(left: leftRadiusPoint, top: topRadiusPoint, right: rightRadiusPoint, bottom: bottomRadiusPoint);

            const int defaultRotationAngle = 160;

            renderer.Canvas.DrawArc(
                oval: rect,
                startAngle: defaultRotationAngle,
                sweepAngle: ArcAngleInDegrees,
                useCenter: false,
                paint: _greyLinePaint);
        }

        /// <summary>
        /// Each size is DeviceScale times its default divided by Scale. With DeviceScale 2 and
        /// Scale 4, text is 2 * 12 / 4 = 6 and the main line is 2 * 1.5 / 4 = 0.75. Colors are
        /// reassigned too, and NeedsUpdate is set for the next Draw.
        /// </summary>
        private void UpdateScaledValues()
        {
            _textPaint.TextSize = DeviceScale * DefaultTextSize / Scale;
            _textPaint.Color = _whiteColor;

            _whiteDashedPaint.StrokeWidth = DeviceScale * DefaultMainLineWidth / Scale;
            _whiteDashedPaint.Color = _whiteColor;

            _greyDashedPaint.StrokeWidth = DeviceScale * DefaultSecondaryLineWidth / Scale;
            _greyDashedPaint.Color = _greyColor;

            _greyLinePaint.StrokeWidth = DeviceScale * DefaultSecondaryLineWidth / Scale;
            _greyLinePaint.Color = _greyColor;

            _whiteLinePaint.StrokeWidth = DeviceScale * DefaultSecondaryLineWidth / Scale;
            _whiteLinePaint.Color = _whiteColor;

            NeedsUpdate = true;
        }
    }
}
