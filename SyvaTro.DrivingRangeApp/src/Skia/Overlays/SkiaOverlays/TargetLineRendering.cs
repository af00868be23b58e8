/*
 * Draws a white line between the first two of an overlay's points. The line can be dashed, and it
 * can be stretched far past both ends in the same direction.
 */
using System.Numerics;
using SkiaSharp;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.Graphics3D;
using SyvaTro.Graphics3D.Skia;

namespace SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays
{
    public class TargetLineRendering : ISkiaOverlayRendering
    {
        private SKPaint _paint;
        private bool _isStretched;

        public TargetLineRendering(bool isDotted, bool isStretched)
        {
            _isStretched = isStretched;

            // Stroke width is a fixed 3 regardless of zoom.
            _paint = new SKPaint();
            _paint.Color = SKColors.White;
            _paint.StrokeWidth = 3;
            _paint.IsStroke = true;
            _paint.IsAntialias = true;

            if (isDotted)
            {
                // Dash pattern is 10 on and 10 off, with a phase of 20, which is one full cycle.
                _paint.PathEffect = SKPathEffect.CreateDash(new[] { 10f, 10f }, 20f);
            }
        }

        public void Draw(SkiaRenderer renderer, SkiaOverlay target, Vector3 siteOffset)
        {
            // Only a null list is skipped; fewer than two points would fail at the indexing below.
            if (target.Points == null)
            {
                return;
            }

            if (_isStretched)
            {
                var (newStartPoint, newEndPoint) = GetLinePoints(target.Points[0], target.Points[1]);

                renderer.Draw(
                    new PolyLine(
                        newStartPoint,
                        newEndPoint
                    ),
                    _paint
                );

                return;
            }

            renderer.Draw(new PolyLine(
                    target.Points[0],
                    target.Points[1]
                ),
                _paint
            );
        }

        /// <summary>
        /// Extends the segment to ten times its length on each side of the bay position. Bay
        /// (0,0,0) and target (1,0,2) give (10,0,20) and (-10,0,-20). The pair comes back as (end,
        /// start), which draws the same line.
        /// </summary>
        private (Vector3 start, Vector3 end) GetLinePoints(Vector3 bayPosition, Vector3 targetPosition)
        {
            var length = 10;

            var path = targetPosition - bayPosition;
            var end = bayPosition + (path * length);
            var start = bayPosition + (path * -length);

            return (end, start);
        }
    }
}
