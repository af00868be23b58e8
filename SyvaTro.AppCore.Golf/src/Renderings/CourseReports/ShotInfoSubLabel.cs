/*
 * Draws a small text tag on a filled background, with Location as the background's top-left
 * corner. The background is the label's measured text width plus 10 * deviceScale wide and 15 *
 * deviceScale tall. Measure repeats the same geometry without drawing, so the panel can centre and
 * bound the tag.
 */
#nullable enable

using SkiaSharp;

namespace SyvaTro.AppCore.Golf.Renderings.CourseReports {
    public class ShotInfoSubLabel {
        public const float Height = 15f;

        private readonly float _deviceScale;

        public SKPoint Location { get; set; }

        public SKColor BackgroundColor { get; set; } = SKColor.Parse("#F5F5F5");
        public ShotInfoLabel Label { get; set; }

        public ShotInfoSubLabel(float deviceScale, SKTypeface typeface) {
            _deviceScale = deviceScale;
            Label = new ShotInfoLabel(typeface);
        }

        public void Draw(SKCanvas canvas) {
            using var paint = new SKPaint {
                IsAntialias = true,
                Color = BackgroundColor
            };

            var measure = Label.Measure();
            var pad = 10f * _deviceScale;
            // The background is built at the origin and then offset; for example, text width 40
            // and deviceScale 2 give a 60 by 30 rect.
            var bgRect = SKRect.Create(0f, 0f, measure.Width + pad, Height*_deviceScale);
            using var path = GetBackgroundPath(bgRect);
            path.Offset(Location);
            canvas.DrawPath(path, paint);

            // The text starts half the padding in from the left edge, and the label's Location is
            // reset on every draw.
            Label.Location = new SKPoint(
                Location.X + pad * 0.5f,
                Location.Y + Height * 0.5f * _deviceScale + (measure.Bottom) * 0.5f);
            Label.Draw(canvas);
        }

        private SKPath GetBackgroundPath(SKRect bgRect) {
            var bgPath = new SKPath();
            var cornerRadius = 4f * _deviceScale;
            bgPath.AddRoundRect(bgRect, cornerRadius, cornerRadius, SKPathDirection.Clockwise);

            using var rectPath = new SKPath();
            // This square rect stops one radius above the bottom, so the union keeps square top
            // corners and rounds only the bottom ones.
            rectPath.AddRect(new SKRect(bgRect.Left, bgRect.Top, bgRect.Right, bgRect.Bottom - cornerRadius), SKPathDirection.Clockwise);

            bgPath.Op(rectPath, SKPathOp.Union, bgPath);
            return bgPath;
        }

        public SKRect Measure() {
            var measure = Label.Measure();
            var pad = 10f * _deviceScale;
            var bgRect = SKRect.Create(0f, 0f, measure.Width + pad, Height * _deviceScale);

            var path = GetBackgroundPath(bgRect);
            path.Offset(Location);
            return path.Bounds;
        }
    }
}
