/*
 * Draws the white, rounded plate behind a shot info panel with a soft drop shadow, and reports its
 * bounds. Position marks the left end of the plate's vertical centre, Width its length, and the
 * height comes from ShotInfoPanel.Height times the device scale.
 */
using SkiaSharp;

namespace SyvaTro.AppCore.Golf.Renderings.CourseReports
{
    public class ShotInfoBackground
    {
        private readonly float _deviceScale;

        public SKPoint Position { get; set; }
        public float Width { get; set; }

        public ShotInfoBackground(float deviceScale)
        {
            _deviceScale = deviceScale;
        }

        public void Draw(SKCanvas canvas)
        {
            // Shadow is offset 2 scaled units down, blurred 3 horizontally and not vertically,
            // black at alpha 38 of 255; the shape itself is drawn as well.
            using var imageFilter = SKImageFilter.CreateDropShadow(
                0, 2 * _deviceScale,
                3 * _deviceScale, 0,
                SKColors.Black.WithAlpha(38),
                SKDropShadowImageFilterShadowMode.DrawShadowAndForeground);

            using var paint = new SKPaint
            {
                IsAntialias = true,
                StrokeWidth = _deviceScale,
                Color = SKColors.White,
                IsStroke = false,
                ImageFilter = imageFilter
            };

            var frame = GetFrame();

            // Both corner radii equal the full frame height; Skia shrinks radii too large for the
            // rectangle, so the ends come out fully round.
            var cornerDiameter = new SKSize(frame.Height, frame.Height);
            canvas.DrawRoundRect(frame, cornerDiameter, paint);
        }

        public void DrawDebug(SKCanvas canvas, bool isInCollection)
        {
            var frame = GetFrame();
            var cornerDiameter = new SKSize(frame.Height, frame.Height);

            using var paint = new SKPaint
            {
                IsAntialias = true,
                StrokeWidth = _deviceScale,
                Color = SKColors.White,
                IsStroke = false,
            };

            // Inside a collection the frame is filled white and outlined in black; on its own it
            // gets only a white outline.
            if (isInCollection)
            {
                canvas.DrawRoundRect(frame, cornerDiameter, paint);
                paint.Color = SKColors.Black;
                paint.IsStroke = true;
                canvas.DrawRoundRect(frame, cornerDiameter, paint);
            }
            else
            {
                paint.Color = SKColors.White;
                paint.IsStroke = true;
                canvas.DrawRoundRect(frame, cornerDiameter, paint);
            }
        }

        public SKRect GetFrame()
        {
            var topLeft = new SKPoint(Position.X, Position.Y);
            var topRight = new SKPoint(Position.X + Width, Position.Y);

            // Extends half the scaled panel height above and below Position.Y: with Position (100,
            // 50), Width 80 and deviceScale 2 the frame spans x 100 to 180 and y from 50 minus
            // ShotInfoPanel.Height to 50 plus it.
            var margin = ShotInfoPanel.Height * _deviceScale * 0.5f;
            return new SKRect(topLeft.X, topLeft.Y - margin, topRight.X, topRight.Y + margin);
        }
    }
}
