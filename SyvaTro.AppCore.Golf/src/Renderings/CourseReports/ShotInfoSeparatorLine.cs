/*
 * Draws a thin vertical divider centred on Location with a stroke of Width * deviceScale, and
 * draws nothing while Hidden is set. The panel sets Location and Hidden during its layout.
 */
#nullable enable

using SkiaSharp;

namespace SyvaTro.AppCore.Golf.Renderings.CourseReports {
    public class ShotInfoSeparatorLine {
        public const float Width = 1f;

        public const float Height = 20f;

        public SKColor Color { get; set; } = SKColor.Parse("#e0e0e0");

        public SKPoint Location { get; set; }

        public bool Hidden { get; set; }

        private readonly float _deviceScale;

        public ShotInfoSeparatorLine(float deviceScale) {
            _deviceScale = deviceScale;
        }

        public void Draw(SKCanvas canvas) {
            if (Hidden) { return; }
            using var paint = new SKPaint {
                IsAntialias = true,
                Color = Color,
                IsStroke = true,
                StrokeWidth = Width * _deviceScale
            };

            // The fixed half-length of 10 * deviceScale makes the line span Height (20) device
            // units.
            var start = new SKPoint(Location.X, Location.Y - 10f* _deviceScale);
            var end = new SKPoint(Location.X, Location.Y + 10f* _deviceScale);
            canvas.DrawLine(start, end, paint);
        }
    }

}
