/*
 * Draws a bay marker on the ground at the target's position: a white square frame around an empty
 * square of side AreaWidth, plus a dot of radius 0.5 in the colour given to the constructor. Both
 * are centred on the target, shifted by siteOffset, on the plane spanned by the world X and Z
 * axes.
 */
using System.Drawing;
using System.Numerics;
using SkiaSharp;
using SyvaTro.DrivingRangeApp.Skia.Helper;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Extensions;

namespace SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays
{
    public class DynamicBayRendering : ISkiaOverlayRendering
    {
        /// <summary>
        /// Converted once in the constructor and used only for the centre dot.
        /// </summary>
        SKColor _color;

        public DynamicBayRendering(Color color)
        {
            _color = color.ToSKColor();
        }

        public float StrokeWidth { get; set; } = 0.1f;
        public float AreaWidth { get; set; } = 5f;

        public void Draw(SkiaRenderer renderer, SkiaOverlay target, Vector3 siteOffset)
        {
            // Targets without a position are skipped.
            if (target.PositionXYZ == null)
                return;

            var position = new Vector3(target.PositionXYZ[0], target.PositionXYZ[1], target.PositionXYZ[2]);
            position = position + siteOffset;

            using (renderer.DrawOnPlane(position, new Vector3(1, 0, 0), new Vector3(0, 0, 1)))
            {
                var outerPath = new SKPath();
                // The outer square is AreaWidth + 2 × StrokeWidth wide. With the defaults 5 and
                // 0.1 that gives 5.2 against the inner 5, so subtracting the inner square leaves a
                // frame 0.1 thick on each side.
                outerPath.AddRect(SkiaHelper.GetCenterRect(new SKPoint(0, 0), AreaWidth+2*StrokeWidth, AreaWidth + 2 * StrokeWidth));
                var innerPath = new SKPath();
                innerPath.AddRect(SkiaHelper.GetCenterRect(new SKPoint(0, 0), AreaWidth, AreaWidth));
                outerPath = outerPath.Op(innerPath, SKPathOp.Difference);

                var centerPath = new SKPath();
                centerPath.AddCircle(0, 0, 0.5f, SKPathDirection.CounterClockwise);

                using (var paint = new SKPaint()
                {
                    Color = SKColors.White,
                    Style = SKPaintStyle.Fill,
                    IsAntialias = true
                })
                {
                    renderer.Canvas.DrawPath(outerPath, paint);
                }

                using (var paint = new SKPaint()
                {
                    Color = _color,
                    Style = SKPaintStyle.Fill,
                    IsAntialias = true
                })
                {
                    renderer.Canvas.DrawPath(centerPath, paint);
                }
            }
        }
    }
}
