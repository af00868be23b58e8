/*
 * Holds text with its own paint and draws it at Location; null or whitespace text is neither
 * measured nor drawn, and Dispose releases the paint.
 */
using System;
using SkiaSharp;

namespace SyvaTro.AppCore.Golf.Renderings.CourseReports
{
    public class ShotInfoLabel : IDisposable
    {
        public string Text { get; set; }

        public SKPaint TextPaint { get; set; }

        public SKPoint Location { get; set; }

        public ShotInfoLabel(SKTypeface typeface)
        {
            TextPaint = new SKPaint { IsAntialias = true, Typeface = typeface };
        }

        public virtual SKRect Measure()
        {
            var textBounds = new SKRect();

            if (string.IsNullOrWhiteSpace(Text))
                return textBounds;

            TextPaint.MeasureText(Text, ref textBounds);
            // Width is the bounds' Right edge and height the part above the baseline; descenders
            // are ignored. E.g. bounds (1, -10, 30, 2) give (0, 0, 30, 10).
            var result = new SKRect(0, 0, textBounds.Right, Math.Abs(textBounds.Top));
            return result;
        }

        public virtual void Draw(SKCanvas canvas)
        {
            if (string.IsNullOrWhiteSpace(Text))
                return;

            canvas.DrawText(Text, Location, TextPaint);
        }

        public void Dispose()
        {
            TextPaint.Dispose();
        }
    }
}
