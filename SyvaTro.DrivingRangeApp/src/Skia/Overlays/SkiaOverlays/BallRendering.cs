/*
 * Draws a stroke's ball as a filled disc with a white rim, laid flat on a plane through the ball's
 * site position plus the site offset.
 */
using System.Numerics;
using SkiaSharp;
using SyvaTro.SkiaCore.Extensions;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.Graphics3D.Skia;

namespace SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays
{
    public class BallRendering : ISkiaOverlayRendering
    {
        /// <summary>
        /// Width of the white rim around the ball, in the plane's units. It is added to BallWidth
        /// for the outer radius, so 1 + 0.25 = 1.25 by default.
        /// </summary>
        public float StrokeWidth { get; set; } = 0.25f;
        public float BallWidth { get; set; } = 1f;

        /// <summary>
        /// Converted once from the System.Drawing color; its alpha is also reused for the rim.
        /// </summary>
        private SKColor _ballColor;

        public BallRendering(System.Drawing.Color color)
        {
            _ballColor = color.ToSKColor();
        }

        /// <summary>
        /// Returns without drawing when PositionXYZ is null; otherwise it expects at least three
        /// values.
        /// </summary>
        public void Draw(SkiaRenderer renderer, SkiaOverlay target, Vector3 siteOffset)
        {
            if (target.PositionXYZ == null)
            {
                return;
            }

            var position = new Vector3(target.PositionXYZ[0], target.PositionXYZ[1], target.PositionXYZ[2]) + siteOffset;

            // The plane is spanned by the X and Z axes at the offset position, so circles drawn at
            // (0, 0) are centered on the ball. The using keeps it alive for all the drawing below.
            using var plane = renderer.DrawOnPlane(
                position,
                new Vector3(1, 0, 0),
                new Vector3(0, 0, 1)
            );

            // The outer circle uses the default clockwise direction and the inner one runs
            // counter-clockwise. Under nonzero filling these opposite windings leave a ring
            // between BallWidth and BallWidth + StrokeWidth.
            var border = new SKPath();

            border.AddCircle(0, 0, BallWidth + StrokeWidth);

            var backgroundMask = new SKPath();
            border.AddCircle(0, 0, BallWidth, SKPathDirection.CounterClockwise);

            border = border.Op(backgroundMask, SKPathOp.Difference);

            var backgroundColor = SKColors.White;
            // The rim takes the ball's alpha, so a translucent ball gets an equally translucent
            // rim.
            backgroundColor = backgroundColor.WithAlpha(_ballColor.Alpha);

            using (var white = new SKPaint
            {
                Color = backgroundColor,
                Style = SKPaintStyle.Fill,
                IsAntialias = true
            })
            {
                renderer.Canvas.DrawPath(border, white);
            }

            // Drawn after the rim so the ball sits on top of it.
            var ball = new SKPath();
            ball.AddCircle(0, 0, BallWidth, SKPathDirection.CounterClockwise);

            using (var ballPaint = new SKPaint
            {
                Color = _ballColor,
                Style = SKPaintStyle.Fill,
                IsAntialias = true
            })
            {
                renderer.Canvas.DrawPath(ball, ballPaint);
            }
        }
    }
}
