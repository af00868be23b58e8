/*
 * Draws on the canvas after the base chart has drawn: first a full ring in InactiveColor, then a
 * round-capped arc over it filled with a sweep gradient, then the percentage text. Ring sizes
 * scale with the shorter side of the canvas clip bounds, and text sizes scale with DeviceScale.
 * IsEmpty switches both the gradient colors and the text to their placeholder forms.
 */
using System;
using SkiaSharp;
using SyvaTro.AppCore.ViewModels;

namespace SyvaTro.AppCore.Golf.ProfileStatistics
{
    /// <summary>
    /// Ring chart for greens in regulation: the arc from the top sweeps the share of greens hit,
    /// with the percentage in its centre.
    /// </summary>
    public class GreensInRegulationChart : QuavitoSkiaChart
    {
        /// <summary>
        /// Fractions of the shorter clip side: a 200 by 300 clip gives a radius of 80 and a ring
        /// width of 20 pixels.
        /// </summary>
        private const float _ringRadius = 0.4f;
        private const float _ringWidth = 0.1f;
        /// <summary>
        /// Text sizes before they are multiplied by DeviceScale.
        /// </summary>
        private const float _valueTextSize = 20f;
        private const float _unitTextSize = 11f;

        /// <summary>
        /// Fraction of greens hit in regulation, 0..1.
        /// </summary>
        public float Value { get; set; }

        public GreensInRegulationChart() : base()
        {
        }

        public override void Draw(SKCanvas canvas)
        {
            base.Draw(canvas);

            var width = canvas.DeviceClipBounds.Width;
            var height = canvas.DeviceClipBounds.Height;
            var center = new SKPoint(width * 0.5f, height * 0.5f);
            // The stroke is centred on the radius, so the ring's outer edge lies at 0.45 of the
            // shorter side and stays inside the canvas.
            var ringWidth = _ringWidth * Math.Min(width, height);
            var radius = _ringRadius * Math.Min(width, height);
            var ringRect = new SKRect(center.X - radius, center.Y - radius, center.X + radius, center.Y + radius);

            using var backgroundPaint = new SKPaint
            {
                IsAntialias = true,
                IsStroke = true,
                StrokeWidth = ringWidth,
                Color = InactiveColor,
            };
            canvas.DrawOval(ringRect, backgroundPaint);

            // IsEmpty picks the default gradient colors instead of the active ones.
            using var valuePaint = new SKPaint
            {
                IsAntialias = true,
                IsStroke = true,
                StrokeWidth = ringWidth,
                StrokeCap = SKStrokeCap.Round,
                Shader = SKShader.CreateSweepGradient(
                                                        center,
                                                        IsEmpty ? new[] { DefaultGradientColorStart, DefaultGradientColorEnd } : new[] { ActiveGradientColorStart, ActiveGradientColorEnd },
                                                        null),
            };
            using var arcPath = new SKPath();
            // Skia measures angles clockwise from the right, so -90 is the top; Value 0.25 sweeps
            // 90 degrees to the right side, and clamping turns values outside 0..1 into an empty
            // or a full arc.
            arcPath.AddArc(ringRect, -90f, 360f * Math.Clamp(Value, 0f, 1f));
            canvas.DrawPath(arcPath, valuePaint);

            DrawValueText(canvas, center);
        }

        /// <summary>
        /// Draws the whole percentage with a smaller percent sign after it, the pair centred on the
        /// ring.
        /// </summary>
        private void DrawValueText(SKCanvas canvas, SKPoint center)
        {
            // Rounds half away from zero, so 0.125 gives 12.5 and shows as 13; an empty chart
            // shows "-" with " %".
            var text = IsEmpty ? "-" : $"{Math.Round(100 * Value, MidpointRounding.AwayFromZero)}";
            var textPercent = IsEmpty ? " %" : "%";

            PrimaryFontPaint.Color = DefaultPrimaryFontColor;
            PrimaryFontPaint.TextAlign = SKTextAlign.Left;
            // Both parts are measured at their own sizes before drawing, so their combined width
            // can be centred.
            var valueRect = new SKRect();
            PrimaryFontPaint.TextSize = _valueTextSize * DeviceScale;
            PrimaryFontPaint.MeasureText(text, ref valueRect);
            var unitRect = new SKRect();
            PrimaryFontPaint.TextSize = _unitTextSize * DeviceScale;
            PrimaryFontPaint.MeasureText(textPercent, ref unitRect);

            var betweenMargin = 3f * DeviceScale;
            var left = center.X - (valueRect.Width + betweenMargin + unitRect.Width) * 0.5f;
            // The baseline sits half the number's measured height below the centre, so the digits
            // look vertically centred; the smaller percent sign shares this baseline.
            var baseline = center.Y + valueRect.Height * 0.5f;

            // The size is set again because measuring left the paint at the unit size.
            PrimaryFontPaint.TextSize = _valueTextSize * DeviceScale;
            canvas.DrawText(text, left, baseline, PrimaryFontPaint);
            PrimaryFontPaint.TextSize = _unitTextSize * DeviceScale;
            canvas.DrawText(textPercent, left + valueRect.Width + betweenMargin, baseline, PrimaryFontPaint);
        }
    }
}
