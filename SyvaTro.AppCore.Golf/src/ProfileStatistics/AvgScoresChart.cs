/*
 * Draws a bar chart of average scores on par 3, par 4 and par 5 holes onto a SkiaSharp canvas,
 * with a dashed par reference line, a baseline and labels under the bars. Draw first stores each
 * average's deviation from its par. DrawParLine then picks the par with the largest deviation into
 * _parMax, which DrawParValues reads, so the line must be drawn before the bars. Both methods get
 * the same reference height from ParHeightForCurrentValues, so a bar whose value equals its par
 * ends exactly on the dashed line.
 */
using System;
using System.Linq;
using SkiaSharp;
using SyvaTro.AppCore.ViewModels;
using SyvaTro.Api.Measures.Golf;
using static System.Math;
using System.Collections.Generic;

namespace SyvaTro.AppCore.Golf.ProfileStatistics
{
    public class AvgScoresChart : QuavitoSkiaChart
	{
        public AvgScoresChart()
		{
        }

        /// <summary>
        /// Fractions of the canvas size: the baseline sits 12.5% of the height above the bottom,
        /// and _maxHeight is the share of the height that ParHeightForValue scales from.
        /// </summary>
        private const float _bottomOffset = 0.125f;
        private const float _maxHeight = 0.5625f;
        /// <summary>
        /// Bars are 10% of the width wide, and each starts at a multiple of a quarter of the width.
        /// </summary>
        private const float _leftOffsetValueBars = 0.25f;
        private const float _valueBarsWidth = 0.1f;
        private const float _marginValueBars = 0.1625f;
        private float _valuePar3;
        private float _valuePar4;
        private float _valuePar5;
        private const float _valueTextSize = 13f;
        private const float _legendTextSize = 9f;
        private const float _parTextSize = 13f;

        /// <summary>
        /// Par (3, 4 or 5) with the largest deviation. DrawParLine sets it, and
        /// ParHeightForCurrentValues reads it inside both drawing passes.
        /// </summary>
        private float _parMax;
        /// <summary>
        /// Deviations in par order 3, 4, 5, rebuilt on each Draw.
        /// </summary>
        private float[] _deviations;

        public string TitlePar3 { get; set; } = "Par 3";
        public string TitlePar4 { get; set; } = "Par 4";
        public string TitlePar5 { get; set; } = "Par 5";
        public string ParTitle { get; set; } = "Par";

        /// <summary>
        /// A value of 0 means no data: that par's bar and label are skipped, and it is left out of
        /// the height scale. Each setter requests an update after storing the value.
        /// </summary>
        public float ValuePar3 
        {
            get => _valuePar3;
            set
            {
                _valuePar3 = value;
                OnRequestUpdate(true);
            }
        }

        public float ValuePar4
        {
            get => _valuePar4;
            set
            {
                _valuePar4 = value;
                OnRequestUpdate(true);
            }
        }

        public float ValuePar5
        {
            get => _valuePar5;
            set
            {
                _valuePar5 = value;
                OnRequestUpdate(true);
            }
        }

        public override void Draw(SKCanvas canvas)
		{
            base.Draw(canvas);

            // Must be filled before DrawParLine, which reads it through GetParForBiggestDeviation.
            _deviations = new[] {_valuePar3 - 3f, _valuePar4 - 4f, _valuePar5 - 5f};
            // DrawParLine must come before DrawParValues because it sets _parMax.
            DrawParLine(canvas);
            DrawParValues(canvas);
            DrawBaseLine(canvas);
            DrawLegend(canvas);
		}

        /// <summary>
        /// Adds 3 to the index of the largest deviation to get the par back. Array.IndexOf returns
        /// the first match, so ties go to the lower par. Example: averages 3.5, 4.2 and 5.8 give
        /// deviations 0.5, 0.2 and 0.8, so the result is par 5.
        /// </summary>
        private int GetParForBiggestDeviation()
        {
            var biggestDeviationIndex = Array.IndexOf(_deviations, _deviations.Max());
            return biggestDeviationIndex + 3;
        }

        private void DrawParLine(SKCanvas canvas)
        {
            // The baseline is 87.5% of the height down from the top.
            var baselineY = canvas.DeviceClipBounds.Height - canvas.DeviceClipBounds.Height * _bottomOffset;
            var lineY = 0f;

            _parMax = GetParForBiggestDeviation();
            // Each average is rescaled to the _parMax par (value × _parMax / its own par). With
            // the example averages and _parMax 5, the inputs become about 5.83, 5.25 and 5.8.
            var parHeight = ParHeightForCurrentValues(canvas, _parMax * _valuePar3 / 3, _parMax * _valuePar4 / 4, _parMax * _valuePar5 / 5);
            // If any average is over par, the line sits at the full reference height. Otherwise it
            // sits at half that height, which matches the halving of bar heights in DrawParValues.
            if (_deviations.Any(d => d > 0f))
            {
                lineY = baselineY - parHeight;
            }
            else
            {
                lineY = baselineY - parHeight / 2f;
            }
            
            var width = canvas.DeviceClipBounds.Width;

            var textBounds = new SKRect();
            SecondaryFontPaint.TextSize = _parTextSize * DeviceScale;
            SecondaryFontPaint.TextAlign = SKTextAlign.Center;
            SecondaryFontPaint.MeasureText(ParTitle, ref textBounds);
            var leftMargin = 2 * DeviceScale;
            var bottonMargin = 1 * DeviceScale;
            // Puts the Par label at the left edge, just above the line. It is then drawn at its
            // horizontal center because the alignment is centered.
            textBounds.Offset(leftMargin, lineY - textBounds.MidY - textBounds.Bottom - bottonMargin);
            canvas.DrawText(ParTitle, new SKPoint(textBounds.MidX, textBounds.Bottom), SecondaryFontPaint);

            // The dashed line runs from just after the label to the right edge. The gradient fades
            // it in over the first 5% and out over the last 5%.
            var leftStart = new SKPoint(textBounds.Right + leftMargin, lineY);
            var rightEnd = new SKPoint(width, lineY);

            using var linePaint = new SKPaint
            {
                IsAntialias = true,
                IsStroke = true,
                StrokeWidth = DeviceScale,
                Color = DefaultSecondaryFontColor,
                PathEffect = SKPathEffect.CreateDash(new[] { 10f, 5f }, 5f),
                Shader = SKShader.CreateLinearGradient(
                                                        new SKPoint(leftStart.X, 0f),
                                                        new SKPoint(rightEnd.X, 0f),
                                                        new[] { SKColors.Transparent, DefaultGradientColorEnd, DefaultGradientColorEnd, SKColors.Transparent },
                                                        new[] { 0f, 0.05f, 0.95f, 1f },
                                                        SKShaderTileMode.Repeat)
			};

			canvas.DrawLine(leftStart, rightEnd, linePaint);
		}

        private void DrawParValues(SKCanvas canvas)
        {
            var baselineY = canvas.DeviceClipBounds.Height - canvas.DeviceClipBounds.Height * _bottomOffset;
            var deviations = new[] {_valuePar3 - 3f, _valuePar4 - 4f, _valuePar5 - 5f};
            var isAnyOverPar = deviations.Any(d => d > 0f);
            // Uses the same arguments and _parMax as DrawParLine, so height equals the par line's
            // distance above the baseline.
            var height = ParHeightForCurrentValues(canvas, _parMax * _valuePar3 / 3, _parMax * _valuePar4 / 4, _parMax * _valuePar5 / 5);
            if (!isAnyOverPar)
            {
                height /= 2;
            }
            var width = canvas.DeviceClipBounds.Width;
            var barWidth = width * _valueBarsWidth;
            var barHeight = 0f;

            void DrawAtPosition(int atPosition)
            {
                // Left edge of the bar is width × 0.25 × (position + 1) plus _marginValueBars ×
                // position. On a canvas 400 wide this gives 100, 200.1625 and 300.325.
                var leftStart = width * _leftOffsetValueBars;
                leftStart *= atPosition + 1;
                leftStart += _marginValueBars * atPosition;
                var baselineY = canvas.DeviceClipBounds.Height - canvas.DeviceClipBounds.Height * _bottomOffset;

                using var barPath = new SKPath();

                var roundGridnessRadius = 4f * DeviceScale;
                var itemRect = new SKRect(leftStart, baselineY - barHeight, leftStart + barWidth, baselineY);
                barPath.AddRoundRect(
                    itemRect,
                    roundGridnessRadius,
                    roundGridnessRadius);
                // A strip one corner radius high is unioned onto the bottom of the bar. This
                // squares off the lower corners so that only the top is rounded. Op writes the
                // result back into barPath.
                using var rectPath = new SKPath();
                rectPath.AddRect(new SKRect(leftStart, baselineY - roundGridnessRadius, leftStart + barWidth, baselineY));
                barPath.Op(rectPath, SKPathOp.Union, barPath);

                var colorStart = IsEmpty ? DefaultGradientColorStart : ActiveGradientColorStart;
                var colorEnd = IsEmpty ? DefaultGradientColorEnd : ActiveGradientColorEnd;
                using var paint = new SKPaint
                {
                    IsAntialias = true,
                    Color = colorStart,
                    Shader = SKShader.CreateLinearGradient(new SKPoint(itemRect.Left, itemRect.Top),
                                                    new SKPoint(itemRect.Right, itemRect.Bottom),
                                                    new[] { colorEnd, colorStart },
                                                    SKShaderTileMode.Repeat)
                };

                canvas.DrawPath(barPath, paint);
            }

            void DrawValue(float value, int atPosition)
            {
                var leftStart = width * _leftOffsetValueBars;
                leftStart *= atPosition + 1;
                leftStart += _marginValueBars * atPosition;
                var baselineY = canvas.DeviceClipBounds.Height - canvas.DeviceClipBounds.Height * _bottomOffset;

                var itemRect = new SKRect();
                PrimaryFontPaint.TextSize = _valueTextSize * DeviceScale;
                PrimaryFontPaint.TextAlign = SKTextAlign.Center;
                // Shows one decimal, so 4.27 becomes "4.3". A dash is shown when the chart is
                // empty.
                var text = IsEmpty ? "-" : $"{value:0.0}";
                PrimaryFontPaint.MeasureText(text, ref itemRect);
                var topLeftMarginX = leftStart + barWidth * 0.5f - itemRect.Width * 0.5f;
                var bottomLeftMarginY = DeviceScale;
                // Centers the measured text box on the bar, just above its top.
                itemRect.Offset(topLeftMarginX, baselineY - barHeight - bottomLeftMarginY);
                canvas.DrawText(text, new SKPoint(itemRect.MidX, itemRect.MidY), PrimaryFontPaint);
            }

            // barHeight is shared with the local functions, so it must be set before each pair of
            // calls. A zero value draws nothing, just as GetHeights leaves it out.
            if (ValuePar3 != 0f)
            {
                // Bar height is height / (par − 1) × (value − 1), so a value equal to its par
                // gives exactly height and meets the par line. For example, 3.5 on par 3 gives
                // 1.25 × height.
                barHeight = height / Par.Three * Par.WithOffset(ValuePar3);
                DrawAtPosition(0);
                DrawValue(ValuePar3, 0);
            }

            if (ValuePar4 != 0f)
            {
                barHeight = height / Par.Four * Par.WithOffset(ValuePar4);
                DrawAtPosition(1);
                DrawValue(ValuePar4, 1);
            }

            if (ValuePar5 != 0f)
            {
                barHeight = height / Par.Five * Par.WithOffset(ValuePar5);
                DrawAtPosition(2);
                DrawValue(ValuePar5, 2);
            }
        }
        private void DrawBaseLine(SKCanvas canvas)
		{
            // The line spans the full width at the baseline. The gradient runs white to line color
            // from 0 to 0.1, and back to white from 0.9 to 1.
            var baselineY = canvas.DeviceClipBounds.Height - canvas.DeviceClipBounds.Height * _bottomOffset;
            var width = canvas.DeviceClipBounds.Width;

            var leftStart = new SKPoint(0f, baselineY);
            var rightEnd = new SKPoint(width, baselineY);

            using var linePaint = new SKPaint
            {
                IsAntialias = true,
                IsStroke = true,
                StrokeWidth = DeviceScale,
                Shader = SKShader.CreateLinearGradient(
                                                        leftStart,
                                                        rightEnd,
                                                        new[] { SKColors.White, DefaultGradientColorEnd, DefaultGradientColorEnd, SKColors.White },
                                                        new[] { 0f, _valueBarsWidth, 0.9f, 1f },
                                                        SKShaderTileMode.Repeat)
            };

            canvas.DrawLine(leftStart, rightEnd, linePaint);
        }

        private void DrawLegend(SKCanvas canvas)
        {
            var baseline = canvas.DeviceClipBounds.Height - canvas.DeviceClipBounds.Height * _bottomOffset;
            var width = canvas.DeviceClipBounds.Width;

            // Each label is centered under its bar, at the bar's left edge plus half the bar
            // width, and sits 10 × DeviceScale below the baseline.
            void DrawLegendText(string title, int pos)
            {
                var itemWidth = width * _valueBarsWidth;
                var leftMargin = width * _leftOffsetValueBars;
                leftMargin *= pos + 1;
                leftMargin += _marginValueBars * pos;
                leftMargin += itemWidth * 0.5f;
                var itemRect = new SKRect();
                PrimaryFontPaint.MeasureText(title, ref itemRect);
                var leftMarginX = leftMargin - itemRect.Width * 0.5f;
                var bottomLeftMarginY = 10f * DeviceScale;
                itemRect.Offset(leftMarginX, baseline + bottomLeftMarginY);
                canvas.DrawText(title, new SKPoint(itemRect.MidX, itemRect.Bottom), PrimaryFontPaint);
            }

            
            // Text size and alignment are set once for all three labels, since DrawLegendText
            // measures with the paint's current settings.
            PrimaryFontPaint.TextSize = _legendTextSize * DeviceScale;
            PrimaryFontPaint.TextAlign = SKTextAlign.Center;
            DrawLegendText(TitlePar3, 0);
            DrawLegendText(TitlePar4, 1);
            DrawLegendText(TitlePar5, 2);
        }

        private float ParHeightForCurrentValues(SKCanvas canvas)
        {
            return ParHeightForCurrentValues(canvas, ValuePar3, ValuePar4, ValuePar5);
        }
        /// <summary>
        /// Yields a height for each non-zero value and returns the smallest, which belongs to the
        /// largest rescaled value. DefaultIfEmpty makes the all-zero case return 0 instead of
        /// throwing.
        /// </summary>
        private float ParHeightForCurrentValues(SKCanvas canvas, float valuePar3, float valuePar4, float valuePar5)
        {
            var height = canvas.DeviceClipBounds.Height;

            IEnumerable<float> GetHeights()
            {
                if (valuePar3 != 0f)
                {
                    // The reference par and the value are both shifted by −1 through
                    // Par.WithOffset.
                    yield return ParHeightForValue(Par.WithOffset(_parMax), Par.WithOffset(valuePar3), height);
                }
                if (valuePar4 != 0f)
                {
                    yield return ParHeightForValue(Par.WithOffset(_parMax), Par.WithOffset(valuePar4), height);
                }
                if (valuePar5 != 0f)
                {
                    yield return ParHeightForValue(Par.WithOffset(_parMax), Par.WithOffset(valuePar5), height);
                }
            }

            var heights = GetHeights();
            return heights.DefaultIfEmpty().Min();
        }

        /// <summary>
        /// Returns _maxHeight × canvas height × par / value. Example: par 4 (par 5 after the
        /// offset) and value 4.833 give about 0.466 × height. A value at or below 0 returns 0, and
        /// that 0 then becomes the minimum in GetHeights.
        /// </summary>
        private static float ParHeightForValue(float par, float value, float canvasHeight)
        {
            if (value <= 0f)
            {
                return 0f;
            }
            var maxOfPar = _maxHeight * canvasHeight;
            return maxOfPar / value * par;
        }

		/// <summary>
		/// Par values after the −1 offset. DrawParValues divides by them to scale the bars.
		/// </summary>
		private static class Par
		{
			public const float Three = 2.0f;
			public const float Four = 3.0f;
			public const float Five = 4.0f;

			private const float _offset = -1.0f; // when showing actual values for each hole, a score of 1 (ace) is plotted as 0, a score of 2 (birdie) is plotted as 1, a score 3 (par) as 2, and so on...

			public static float WithOffset(float value)
			{
				return value + _offset;
			}
		}
	}
}
