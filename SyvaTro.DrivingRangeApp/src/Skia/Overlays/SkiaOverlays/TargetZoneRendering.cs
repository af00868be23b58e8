/*
 * Draws concentric target rings on the ground around the target's position, one ring per entry of
 * Radii, each filled with its own colour from Colors.
 */
using System.Drawing;
using System.Numerics;
using SkiaSharp;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Extensions;

namespace SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays
{
    public class TargetZoneRendering : ISkiaOverlayRendering
    {
        /// <summary>
        /// With StrokeWidth 0, each band runs from the previous radius out to its own, so the list
        /// is read from the innermost ring outward.
        /// </summary>
        public float[] Radii { get; set; } = new float[]
        {
            1f,
            3f,
            5f
        };

        public SKColor[] Colors { get; set; } = new SKColor[]
        {
            SKColors.White.WithAlpha(127)
        };

        public float StrokeWidth { get; set; } = 0.25f;

        public void Draw(SkiaRenderer renderer, SkiaOverlay target, Vector3 siteOffset)
        {
            if (target.PositionXYZ == null)
                return;

            var position = new Vector3(target.PositionXYZ[0], target.PositionXYZ[1], target.PositionXYZ[2]);
            position = position + siteOffset;

            using (renderer.DrawOnPlane(position, new Vector3(1, 0, 0), new Vector3(0, 0, 1)))
            {
                for (int i = 0; i < Radii.Length; i++)
                {
                    var path = new SKPath();
                    path.AddCircle(0, 0, Radii[i]);

                    // Each radius yields a ring StrokeWidth wide just inside it. The defaults give
                    // rings of 0.75–1, 2.75–3 and 4.75–5.
                    if (StrokeWidth > 0)
                    {
                        var p = new SKPath();

                        path.AddCircle(0, 0, Radii[i] - StrokeWidth, SKPathDirection.CounterClockwise);
                        path = path.Op(p, SKPathOp.Difference);
                    }
                    else
                    {
                        // With no stroke, ring 0 is a full disc of radius 1. Later rings have the
                        // previous circle cut out, giving bands of 1–3 and 3–5.
                        if (i > 0)
                        {
                            var p = new SKPath();
                            path.AddCircle(0, 0, Radii[i - 1], SKPathDirection.CounterClockwise);
                            path = path.Op(p, SKPathOp.Difference);
                        }
                    }

                    // Radii without a matching colour fall back to Colors[0], so Colors must not
                    // be empty. With the single default colour, all three rings are the same
                    // translucent white.
                    var currentColor = Colors.Length > i ? Colors[i] : Colors[0];
                    using (var paint = new SKPaint()
                    {
                        Color = currentColor,
                        Style = SKPaintStyle.Fill,
                        IsAntialias = true
                    })
                    {
                        renderer.Canvas.DrawPath(path, paint);
                    }
                }
            }
        }
    }
}
