/*
 * Draws one rounded, gradient-filled bar per value in equal-width slots, scaled so the largest
 * value reaches 75% of the canvas height above a baseline 12.5% up from the bottom, and then
 * always draws a thin baseline across the full width. Setting Values replaces the sequence, with
 * null becoming empty, and asks the base chart to redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using SyvaTro.AppCore.ViewModels;

namespace SyvaTro.AppCore.Golf.ProfileStatistics
{
    /// <summary>
    /// Bar chart of round scores, one bar per round from left to right, rising from a common
    /// baseline; the highest score fills the chart's height.
    /// </summary>
    public class RoundScoreBarChart : QuavitoSkiaChart
    {
        private const float _bottomOffset = 0.125f;
        private const float _maxHeight = 0.75f;
        /// <summary>
        /// Fraction of each slot left empty around its bar; with 4 values on a 400-wide canvas,
        /// slots are 100 wide and bars 70 wide, with 15 free on each side.
        /// </summary>
        private const float _barMargin = 0.3f;

        private IEnumerable<float> _values = Enumerable.Empty<float>();

        public RoundScoreBarChart() : base()
        {
        }

        public IEnumerable<float> Values
        {
            get => _values;
            set
            {
                _values = value ?? Enumerable.Empty<float>();
                OnRequestUpdate(true);
            }
        }

        public override void Draw(SKCanvas canvas)
        {
            base.Draw(canvas);

            var width = canvas.DeviceClipBounds.Width;
            var height = canvas.DeviceClipBounds.Height;
            // With a height of 200, the baseline sits at y = 175.
            var baselineY = height - height * _bottomOffset;
            // The values are copied to a list once, so Count, Max and indexing all read the same
            // values.
            var values = _values.ToList();

            // No bars are drawn when there are no values or none is above zero, which also keeps
            // the division by max from being by zero; the baseline below is still drawn.
            if (values.Count > 0 && values.Max() > 0f)
            {
                var max = values.Max();
                var slotWidth = (float)width / values.Count;
                var barWidth = slotWidth * (1f - _barMargin);
                // The corner radius is capped at half the bar width, so narrow bars never get
                // corners wider than themselves.
                var radius = Math.Min(4f * DeviceScale, barWidth * 0.5f);
                var colorStart = IsEmpty ? DefaultGradientColorStart : ActiveGradientColorStart;
                var colorEnd = IsEmpty ? DefaultGradientColorEnd : ActiveGradientColorEnd;

                for (var i = 0; i < values.Count; i++)
                {
                    // Negative values clamp to zero height; value 36 with max 72 on height 200
                    // gives 36 / 72 * 0.75 * 200 = 75 above the baseline.
                    var barHeight = Math.Max(0f, values[i]) / max * _maxHeight * height;
                    var left = i * slotWidth + (slotWidth - barWidth) * 0.5f;
                    var itemRect = new SKRect(left, baselineY - barHeight, left + barWidth, baselineY);

                    using var paint = new SKPaint
                    {
                        IsAntialias = true,
                        Shader = SKShader.CreateLinearGradient(new SKPoint(itemRect.Left, itemRect.Top),
                                                        new SKPoint(itemRect.Right, itemRect.Bottom),
                                                        new[] { colorEnd, colorStart },
                                                        SKShaderTileMode.Repeat)
                    };
                    canvas.DrawRoundRect(itemRect, radius, radius, paint);
                }
            }

            using var linePaint = new SKPaint
            {
                IsAntialias = true,
                IsStroke = true,
                StrokeWidth = DeviceScale,
                Color = DefaultGradientColorEnd,
            };
            canvas.DrawLine(0f, baselineY, width, baselineY, linePaint);
        }
    }
}
