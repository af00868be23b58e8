/*
 * Draws a large ball marker on the ground at the target's position: a disc of radius BallWidth in
 * the constructor's colour, inside a white ring of width StrokeWidth.
 */
using System.Drawing;
using System.Numerics;
using SkiaSharp;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Extensions;

namespace SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays
{
    public class LargeBallRendering : ISkiaOverlayRendering
    {
        SKColor _ballColor;

        public LargeBallRendering(Color color)
        {
            _ballColor = color.ToSKColor();
        }

        public float StrokeWidth { get; set; } = 0.75f;
        public float BallWidth { get; set; } = 2f;

        public void Draw(SkiaRenderer renderer, SkiaOverlay target, Vector3 siteOffset)
        {
            if (target.PositionXYZ == null)
                return;

            var position = new Vector3(target.PositionXYZ[0], target.PositionXYZ[1], target.PositionXYZ[2]);
            position = position + siteOffset;

            using (renderer.DrawOnPlane(position, new Vector3(1, 0, 0), new Vector3(0, 0, 1)))
            {
                // The ring is formed by adding the ball circle to the outer path in the opposite
                // direction. With the defaults it spans radius 2 to 2.75.
                var outerPath = new SKPath();
                outerPath.AddCircle(0, 0, BallWidth + StrokeWidth);
                var innerPath = new SKPath();
                outerPath.AddCircle(0, 0, BallWidth, SKPathDirection.CounterClockwise);
                outerPath = outerPath.Op(innerPath, SKPathOp.Difference);

                var ballPath = new SKPath();
                ballPath.AddCircle(0, 0, BallWidth, SKPathDirection.CounterClockwise);

                // The white ring takes the ball colour's alpha, so a half-transparent ball gets an
                // equally transparent rim.
                using (var paint = new SKPaint()
                {
                    Color = SKColors.White.WithAlpha(_ballColor.Alpha),
                    Style = SKPaintStyle.Fill,
                    IsAntialias = true
                })
                {
                    renderer.Canvas.DrawPath(outerPath, paint);
                }

                using (var paint = new SKPaint()
                {
                    Color = _ballColor,
                    Style = SKPaintStyle.Fill,
                    IsAntialias = true
                })
                {
                    renderer.Canvas.DrawPath(ballPath, paint);
                }
            }
        }
    }
}
