/*
 * Draws a filled circle at Location with radius 9 times the device scale, half of Width, and
 * centres its text label on it.
 */
using SkiaSharp;

namespace SyvaTro.AppCore.Golf.Renderings.CourseReports
{
    public class ShotInfoCircle
    {
        public const float Width = 18;
        public const float Height = 18;

        private readonly float _deviceScale;

        public SKPoint Location { get; set; }
        public ShotInfoLabel Label { get; set; }
        public SKColor CircleColor { get; set; } = SKColor.Parse("#EC691A");

        public ShotInfoCircle(float deviceScale, SKTypeface typeface)
        {
            _deviceScale = deviceScale;
            Label = new ShotInfoLabel(typeface);
        }

        public void Draw(SKCanvas canvas)
        {
            using var paint = new SKPaint
            {
                IsAntialias = true,
                Color = CircleColor
            };

            canvas.DrawCircle(new SKPoint(Location.X, Location.Y), 9 * _deviceScale, paint);
            var labelSize = Label.Measure();
            // Shifts the text left by half its width and down by half its height above the
            // baseline, so it sits centred on the circle's middle.
            Label.Location = new SKPoint(Location.X - labelSize.Right * 0.5f, Location.Y + labelSize.Bottom * 0.5f);
            Label.Draw(canvas);
        }
    }
}
