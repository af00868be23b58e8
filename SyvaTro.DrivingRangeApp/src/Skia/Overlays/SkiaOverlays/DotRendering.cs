/*
 * Draws a yellow marker at a site position projected to screen pixels, so its size is given in
 * pixels and does not follow perspective.
 */
using System.Numerics;
using SkiaSharp;
using SyvaTro.DrivingRangeApp.Skia.Helper;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.Graphics3D.Skia;

namespace SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays
{
    public class DotRendering : ISkiaOverlayRendering
    {
        public void Draw(SkiaRenderer renderer,
                         SkiaOverlay target,
                         Vector3 siteOffset)
        {
            // Overlays without a position are skipped; otherwise the first three values are read.
            if (target.PositionXYZ == null)
            {
                return;
            }

            // Get screen position
            renderer.GetPixelPosition(new Vector3(target.PositionXYZ[0], target.PositionXYZ[1], target.PositionXYZ[2]) + siteOffset, out var targetPosition, false);
            // The projected pixel is the oval's center, and 10 is passed as the size argument to
            // SkiaHelper.GetRectForOval.
            renderer.Canvas.DrawOval(SkiaHelper.GetRectForOval(new SKPoint(targetPosition.X, targetPosition.Y), 10f), new SKPaint
            {
                Color = SKColors.Yellow
            });
        }
    }
}
