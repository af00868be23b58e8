/*
 * Draws a flag target on the ground: a ring of Radius around the target's position, optionally
 * filled with a half-transparent colour. When enabled, it also draws a line from the centre to a
 * ball position, with a white-rimmed ball at the end. Drawing happens on the plane through the
 * target spanned by the world X and Z axes, so plane coordinates are X/Z offsets from the target.
 */
using System.Drawing;
using System.Numerics;
using SkiaSharp;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Extensions;

namespace SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays
{
    public class CaptureTheFlagRendering : ISkiaOverlayRendering
    {
        public float Radius { get; set; }

        /// <summary>
        /// Draw reads only the first colour, for both the ring and the line, so the array must not
        /// be empty.
        /// </summary>
        public SKColor[] Colors { get; set; } = new SKColor[]
        {
           SKColors.White.WithAlpha(200),
        };

        public float StrokeWidth { get; set; } = 0.5f;

        public bool FillWithColor { get; set; } = true;

        public Color FillColor { get; set; } = Color.Transparent;


        public bool DrawLineAndBall { get; set; } = false;
        public float BallX { get; set; } = 0.0f;
        public float BallZ { get; set; } = 0.0f;
        public float BallWidth { get; set; } = 1.0f;
        public string TargetId { get; set; }

        /// <summary>
        /// When non-zero, this value replaces the target's Y, so the ring is drawn at this height
        /// instead.
        /// </summary>
        public float Height { get; set; }

        public void Draw(SkiaRenderer renderer, SkiaOverlay target, Vector3 siteOffset)
        {
            if (target.PositionXYZ == null)
                return;

            var position = new Vector3(target.PositionXYZ[0], target.PositionXYZ[1], target.PositionXYZ[2]);
            // A Height of 0 keeps the target's own Y. siteOffset is added after the override, so a
            // Height of 2 with an offset Y of 1 gives a final Y of 3.
            if (Height != 0)
                position.Y = Height;
            position = position + siteOffset;

            using (renderer.DrawOnPlane(position, new Vector3(1, 0, 0), new Vector3(0, 0, 1)))
            {
                var path = new SKPath();
                path.AddCircle(0, 0, Radius);

                if (StrokeWidth > 0)
                {
                    var p = new SKPath();

                    // The inner circle is added to the same path in the opposite direction, so
                    // under non-zero winding it cuts a hole. For example, Radius 5 with
                    // StrokeWidth 0.5 leaves a ring from 4.5 to 5. The p path is empty, so the
                    // difference keeps the ring as built.
                    path.AddCircle(0, 0, Radius - StrokeWidth, SKPathDirection.CounterClockwise);
                    path = path.Op(p, SKPathOp.Difference);
                }
                else
                {
                    var p = new SKPath();
                    path.AddCircle(0, 0, Radius, SKPathDirection.CounterClockwise);
                    path = path.Op(p, SKPathOp.Difference);
                }

                var currentColor = Colors[0];

                using (var paint = new SKPaint()
                {
                    Color = currentColor,
                    Style = SKPaintStyle.Fill,
                    IsAntialias = true
                })
                {
                    renderer.Canvas.DrawPath(path, paint);
                }

                // The fill and the ball are drawn only when FillColor is not transparent and
                // Radius is positive. The fill disc stops at the ring's inner edge, radius Radius
                // - StrokeWidth, and is forced to alpha 127.
                if (FillColor != Color.Transparent && Radius > 0)
                {
                    var fillPath = new SKPath();
                    fillPath.AddCircle(0, 0, Radius - StrokeWidth, SKPathDirection.CounterClockwise);
                    using (var paint = new SKPaint()
                    {
                        Color = FillColor.ToSKColor().WithAlpha(127),
                        Style = SKPaintStyle.Fill,
                        IsAntialias = true
                    })
                    {
                        renderer.Canvas.DrawPath(fillPath, paint);
                    }

                    // BallX and BallZ become plane offsets by subtracting the target position.
                    // That position already includes siteOffset and any Height override, and only
                    // its X and Z are used here.
                    if (DrawLineAndBall)
                    {
                        var lineColor = Colors[0];
                        using (var paint = new SKPaint()
                        {
                            Color = lineColor,
                            Style = SKPaintStyle.Fill,
                            IsAntialias = true,
                            StrokeWidth = StrokeWidth
                        })
                        {
                            renderer.Canvas.DrawLine(0, 0,
                                                     BallX - position.X,
                                                     BallZ - position.Z,
                                                     paint);
                        }

                        // White rim around the ball: an outer circle of BallWidth + StrokeWidth
                        // with the ball circle added in the opposite direction. For example,
                        // BallWidth 1 and StrokeWidth 0.5 give a rim from radius 1 to 1.5.
                        var outerPath = new SKPath();
                        outerPath.AddCircle(BallX - position.X, BallZ - position.Z, BallWidth + StrokeWidth);
                        var innerPath = new SKPath();
                        outerPath.AddCircle(BallX - position.X, BallZ - position.Z, BallWidth, SKPathDirection.CounterClockwise);
                        outerPath = outerPath.Op(innerPath, SKPathOp.Difference);

                        var ballPath = new SKPath();
                        ballPath.AddCircle(BallX - position.X, BallZ - position.Z, BallWidth, SKPathDirection.CounterClockwise);

                        using (var paint = new SKPaint()
                        {
                            Color = SKColors.White,
                            Style = SKPaintStyle.Fill,
                            IsAntialias = true
                        })
                        {
                            renderer.Canvas.DrawPath(outerPath, paint);
                        }

                        // The ball is painted in FillColor with its own alpha, not the 127 used
                        // for the target disc.
                        using (var paint = new SKPaint()
                        {
                            Color = FillColor.ToSKColor(),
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
    }
}
