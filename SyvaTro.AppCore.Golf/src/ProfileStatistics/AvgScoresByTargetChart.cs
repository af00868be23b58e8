/*
 * Draws a horizontally scrollable bar chart of average scores, one gradient bar per target, with
 * dashed value gridlines, a Y axis with tick labels and a title, a dashed average line and a fade
 * at the right edge. Draw first rejects values outside MinValue to MaxValue. GetParams then
 * measures the canvas, stores the layout in _params and sets the scroll range. Every drawing
 * helper reads _params, which holds a real layout only during a Draw call and is zeroed
 * afterwards. Gridlines and the axis layer use an identity matrix so they stay fixed, while bars
 * use the base Matrix so they scroll.
 */
using System;
using System.Linq;
using SkiaSharp;
using SyvaTro.AppCore.SkiaRenderViews;
using SyvaTro.AppCore.ViewModels;
using SyvaTro.SkiaCore.Extensions;
using SyvaTro.SkiaCore.Interaction;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.AppCore.Golf.ProfileStatistics
{
	/// <summary>
	/// Chart with horizontal movement for avg scores by target
	/// </summary>
	public partial class AvgScoresByTargetChart : QuavitoSkiaMovableChartRenderer, ITouchable
	{
		/// <summary>
		/// Layout fractions: bar width, bar spacing and both left offsets scale with the canvas
		/// clip width, while the top and bottom offsets and the X label spacing scale with its
		/// height.
		/// </summary>
		const float _barWidth = 0.042666666f;
		const float _barSpacing = 0.11466666f;
		const float _offsetLeft = 0.064f;
		const float _barsLeftOffset = 0.12133333f;
		const float _offsetBottom = 0.10714286f;
		const float _offsetTop = 0.14732143f;
		const float _xAxisLabelSpacing = 0.026785715f;
		/// <summary>
		/// Text sizes in these three constants are multiplied by DeviceScale before use.
		/// </summary>
		const float _valueTextSize = 15f;
		const float _xAxisLabelSize = 13f;
		const float _yAxisLabelSize = 11f;

		private AvgScoresByTargetChartData _data;
		/// <summary>
		/// Layout of the current Draw call, filled by GetParams. GraphOffsetTop and
		/// GraphOffsetBottom are y coordinates, measured from the canvas top, of the plot top and
		/// the bar baseline; GraphOffsetLeft is the x of the Y axis.
		/// </summary>
		private (int ClipBoundsWidth, int ClipBoundsHeight, float GraphOffsetTop, float GraphOffsetBottom, float GraphOffsetLeft) _params;


		/// <summary>
		/// Axis line width; the white gutter stops half of this short of the axis x, so the gutter
		/// ends at the line's left edge.
		/// </summary>
		private float _yAxisThickness => DeviceScale * 0.75f;

		/// <summary>
		/// Data for chart
		/// </summary>
		public AvgScoresByTargetChartData Data
		{
			get => _data;
			set
			{
				_data = value;
				OnRequestUpdate(true);
			}
		}

		/// <summary>
		/// Title of Y axis
		/// </summary>
		public string YAxisTitle { get; set; }


		/// <summary>
		/// Precision vertical ticks
		/// </summary>
		public int Precision { get; set; } = 10;
		/// <summary>
		/// Minimum value for chart
		/// </summary>
		public int MinValue { get; set; } = 40;
		/// <summary>
		/// Maximum value for chart
		/// </summary>
		public int MaxValue { get; set; } = 100;

		/// <inheritdoc cref="QuavitoSkiaChart.Draw(SKCanvas)" />
		public override void Draw(SKCanvas canvas)
		{
			// Rejects the whole chart when any value falls outside [MinValue, MaxValue], so
			// CalculateHeight never yields a negative bar or one taller than the plot area. An
			// empty Values collection skips this check and draws an empty chart.
			if (Data.Values.Any() && (Data.Values.Select(v => v.Value).Min() < MinValue || Data.Values.Select(v => v.Value).Max() > MaxValue))
			{
				throw new ArgumentOutOfRangeException("Data.Values", "Values of chart must be between MinValue and MaxValue range");
			}

			try
			{
				base.Draw(canvas);

				// Must run before any helper below, since they all read _params; it also
				// recalculates the scroll range from the current number of values.
				_params = GetParams(canvas);

				// Gridlines are drawn with an identity matrix so they stay in place while the bars
				// scroll; the base Matrix is restored before the bars so they follow the
				// horizontal movement.
				var matrix = SKMatrix.CreateIdentity();
				canvas.SetMatrix(matrix);
				DrawVerticalLines(canvas);
				canvas.SetMatrix(Matrix);

				DrawBars(canvas);

				// Back to identity for the fixed layer: the Y axis paints a white gutter over any
				// bars scrolled under it, then the average line and the right-edge fade are
				// painted on top of the bars.
				canvas.SetMatrix(matrix);
				DrawYAxis(canvas);
				DrawAverageLine(canvas, Data.AverageValue);
				DrawFade(canvas);
			}
			finally
			{
				// Zeroing the layout keeps later calls from reading sizes measured for an earlier
				// canvas; it runs even when drawing throws.
				_params = (0, 0, 0f, 0f, 0f);
			}
		}

		/// <summary>
		/// Touch input is accepted but not acted on; the result is always null.
		/// </summary>
		public object OnTouch(Guid touchEventId, float x, float y, TouchActionType touchActionType)
		{
			return null;
		}

		private (int ClipBoundsWidth, int ClipBoundsHeight, float GraphOffsetTop, float GraphOffsetBottom, float GraphOffsetLeft) GetParams(SKCanvas canvas)
		{
			// Example with a 750 by 448 clip: plot top 66, baseline 448 - 48 = 400, axis x 48;
			// with five values the content is 91 + 5 * 118 = 681 wide against 750 - 24 = 726
			// visible, so Left stays 0.
			var width = canvas.DeviceClipBounds.Width;
			var height = canvas.DeviceClipBounds.Height;
			var graphOffsetTop = _offsetTop * height;
			var graphOffsetBottom = height - _offsetBottom * height;
			var graphOffsetLeft = _offsetLeft * width;

			MovableContentWidth = (int)(_barsLeftOffset * width + (_barSpacing + _barWidth) * width * Data.Values.Count);
			VisibleMovableContentWidth = (int)(width - graphOffsetLeft / 2);
			// Right is pinned at zero; with eight values the example content is 91 + 8 * 118 =
			// 1035 wide, so Left becomes -(1035 - 726) = -309.
			HorizontalMovementRange.Right = 0;
			// Content can scroll left by at most the overflow beyond the visible width and never
			// past its start; when the content is narrower than the view, Left stays at zero.
			HorizontalMovementRange.Left = Math.Min(0, -(MovableContentWidth - VisibleMovableContentWidth));

			return (width, height, graphOffsetTop, graphOffsetBottom, graphOffsetLeft);
		}

		private void DrawYAxis(SKCanvas canvas)
		{
			DrawYAxisBackground(canvas);

			DrawYAxisLine(canvas, DefaultPrimaryFontColor, 0f, _params.GraphOffsetBottom, _params.GraphOffsetLeft);

			// One tick step in pixels: CalculateHeight of MinValue + Precision is Precision scaled
			// to the plot height, e.g. 334 * 10 / 60 = 55.7 for the default 40 to 100 range.
			var heightDifferenceBetweenValues = CalculateHeight(Precision + MinValue);
			// Integer division gives (100 - 40) / 10 + 1 = 7 ticks labelled 40 to 100; when the
			// range is not a multiple of Precision the top tick stays below MaxValue, e.g.
			// Precision 25 gives 40, 65 and 90.
			for (int i = 0; i < (MaxValue - MinValue) / Precision + 1; i++)
			{
				//Draw Y Axis Labels
				var y = _params.GraphOffsetBottom - heightDifferenceBetweenValues * i;
				DrawYAxisLabel(canvas, (MinValue + Precision * i).ToString(), y);
			}

			DrawYAxisTitle(canvas);
		}

		private void DrawVerticalLines(SKCanvas canvas)
		{
			var heightDifferenceBetweenValues = CalculateHeight(Precision + MinValue);
			// Uses the same step and count as DrawYAxis, so each dashed line lines up with its
			// label; lines run from the axis to the right edge of the clip.
			for (int i = 0; i < (MaxValue - MinValue) / Precision + 1; i++)
			{
				var y = _params.GraphOffsetBottom - heightDifferenceBetweenValues * i;
				DrawYValueHorizontalLine(canvas, DefaultGradientColorEnd, _params.GraphOffsetLeft, _params.ClipBoundsWidth, y);
			}
		}

		private void DrawYAxisBackground(SKCanvas canvas)
		{
			using var paint = new SKPaint
			{
				IsAntialias = true,
				Color = SKColors.White
			};
			// The white gutter covers everything left of the axis line, hiding bars that have
			// scrolled into the axis area.
			canvas.DrawRect(0f, 0f, _params.GraphOffsetLeft - _yAxisThickness / 2, _params.ClipBoundsHeight, paint);
		}

		private void DrawYAxisLabel(SKCanvas canvas, string label, float offsetTop)
		{
			var bounds = new SKRect();

			TertiaryFontPaint.TextSize = _yAxisLabelSize * DeviceScale;
			TertiaryFontPaint.TextAlign = SKTextAlign.Center;
			TertiaryFontPaint.MeasureText(label, ref bounds);
			// After the offset, bounds.Left is the axis x plus the measured left bearing; halving
			// it centres the label in the gutter, and the baseline sits at the tick y plus the
			// measured bottom of the glyphs.
			bounds.Offset(_params.GraphOffsetLeft, offsetTop);

			canvas.DrawText(label, new SKPoint((bounds.Left) * 0.5f, bounds.Bottom), TertiaryFontPaint);
		}

		private void DrawYAxisTitle(SKCanvas canvas)
		{
			var bounds = new SKRect();

			SecondaryFontPaint.TextSize = _yAxisLabelSize * DeviceScale;
			SecondaryFontPaint.TextAlign = SKTextAlign.Left;
			SecondaryFontPaint.MeasureText(YAxisTitle, ref bounds);

			var offset = 10;
			// Shifted 10 pixels in from the left and down by its own height plus 10, so the title
			// sits inside the top-left corner; it reuses the Y label text size.
			bounds.Offset(offset, bounds.Height + offset);

			canvas.DrawText(YAxisTitle, new SKPoint((bounds.Left), bounds.Bottom), SecondaryFontPaint);
		}

		private void DrawYValueHorizontalLine(SKCanvas canvas, SKColor color, float start, float end, float y)
		{
			var yAxisLineTop = new SKPoint(start, y);
			var yAxisLineBottom = new SKPoint(end, y);
			// Dashes of 10 on and 10 off with a phase of 10; a new paint is created and disposed
			// for each line.
			using (var yAxisLinePaint = new SKPaint
			{
				IsAntialias = true,
				IsStroke = true,
				StrokeWidth = DeviceScale * 0.75f,
				Color = color,
				PathEffect = SKPathEffect.CreateDash(new float[] { 10, 10 }, 10)
			})
			{
				canvas.DrawLine(yAxisLineTop, yAxisLineBottom, yAxisLinePaint);
			}
		}

		private void DrawYAxisLine(SKCanvas canvas, SKColor color, float top, float bottom, float x)
		{
			var yAxisLineTop = new SKPoint(x, top);
			var yAxisLineBottom = new SKPoint(x, bottom);
			// The gradient goes from transparent at the top to the colour at the midpoint and
			// stays solid below, so the axis fades out toward the top of the canvas.
			using (var yAxisLinePaint = new SKPaint
			{
				IsAntialias = true,
				IsStroke = true,
				StrokeWidth = _yAxisThickness,
				Shader = SKShader.CreateLinearGradient(
					yAxisLineTop,
					yAxisLineBottom,
					new[] { SKColors.Transparent, color, color },
					new float[] { 0f, 0.5f, 1f },
					SKShaderTileMode.Repeat)
			})
			{
				canvas.DrawLine(yAxisLineTop, yAxisLineBottom, yAxisLinePaint);
			}
		}

		private void DrawAverageLine(SKCanvas canvas, float averageValue)
		{
			// Uses the same mapping as the bars, so the line crosses each bar at the average's
			// height; an average below MinValue lands below the baseline.
			var y = _params.GraphOffsetBottom - CalculateHeight(averageValue);
			DrawYValueHorizontalLine(canvas, DefaultPrimaryFontColor, _params.GraphOffsetLeft, _params.ClipBoundsWidth, y);
		}

		private void DrawBars(SKCanvas canvas)
		{
			for (int i = 0; i < Data.Values.Count; i++)
			{
				var value = Data.Values.ElementAt(i);
				var barHeight = CalculateHeight(value.Value);

				// For a 750 wide clip bars are 32 wide, bar 0 starts at x 91, and each following
				// bar starts 118 further right.
				var barWidth = _barWidth * _params.ClipBoundsWidth;
				var barSpacing = _barSpacing * _params.ClipBoundsWidth;
				var barXOffset = _barsLeftOffset * _params.ClipBoundsWidth + (barSpacing + barWidth) * i;

				// Each bar draws its body, then its value above the top and its label below the
				// baseline.
				DrawBar(canvas, value.ColorTop, value.ColorBottom, barWidth, barHeight, barXOffset);
				DrawValue(canvas, value.Value, barWidth, barHeight, barXOffset);
				DrawXAxisLabel(canvas, value.Label, barWidth, barXOffset);
			}
		}

		private void DrawBar(SKCanvas canvas, System.Drawing.Color colorTop, System.Drawing.Color colorBottom, float barWidth, float barHeight, float barXOffset)
		{
			using var figure = new SKPath();

			var cornerSize = 2f * DeviceScale;
			var bottom = _params.GraphOffsetBottom;
			var top = bottom - barHeight;
			var rectangle = new SKRect(barXOffset, top, barXOffset + barWidth, bottom);
			// The rounded rectangle rounds all four corners; the union with a square strip
			// cornerSize high at the bottom squares the lower corners again, leaving only the top
			// ones rounded, and Op writes the result back into figure.
			figure.AddRoundRect(rectangle, cornerSize, cornerSize, SKPathDirection.Clockwise);

			using var bottomCorners = new SKPath();
			bottomCorners.AddRect(new SKRect(barXOffset, bottom - cornerSize, barXOffset + barWidth, bottom));
			figure.Op(bottomCorners, SKPathOp.Union, figure);

			var paintStart = new SKPoint(barXOffset, top);
			var paintEnd = new SKPoint(barXOffset, bottom);
			// The gradient runs vertically from ColorTop at the bar top to ColorBottom at the
			// baseline.
			using var paint = new SKPaint()
			{
				IsAntialias = true,
				Shader = SKShader.CreateLinearGradient(paintStart, paintEnd, new[] { colorTop.ToSKColor(), colorBottom.ToSKColor() }, null, SKShaderTileMode.Clamp)
			};
			canvas.DrawPath(figure, paint);
		}

		private void DrawValue(SKCanvas canvas, float value, float barWidth, float barHeight, float barXOffset)
		{
			var bounds = new SKRect();
			PrimaryFontPaint.TextSize = _valueTextSize * DeviceScale;
			PrimaryFontPaint.TextAlign = SKTextAlign.Center;

			// One decimal place, e.g. 72.46 becomes 72.5.
			var stringValue = string.Format("{0:0.0}", value);
			PrimaryFontPaint.MeasureText(stringValue, ref bounds);
			var barCenter = barXOffset + barWidth * 0.5f;
			var horizontalOffset = barCenter - bounds.Width * 0.5f;
			var top = _params.GraphOffsetBottom - barHeight;
			// The measured bounds are relative to the baseline, so after the offset MidY lies
			// about half the text height above the bar top, and the text is drawn above the bar;
			// with centre alignment, MidX places it at the bar centre plus the measured left
			// bearing.
			bounds.Offset(horizontalOffset, top);

			canvas.DrawText(stringValue, new SKPoint(bounds.MidX, bounds.MidY), PrimaryFontPaint);
		}

		private void DrawXAxisLabel(SKCanvas canvas, string text, float barWidth, float barXOffset)
		{
			var bounds = new SKRect();
			var textSize = _xAxisLabelSize * DeviceScale;
			SecondaryFontPaint.TextSize = textSize;
			SecondaryFontPaint.TextAlign = SKTextAlign.Center;
			SecondaryFontPaint.MeasureText(text, ref bounds);
			var barCenter = barXOffset + barWidth * 0.5f;
			var horizontalOffset = barCenter - bounds.Width * 0.5f;
			// Since bounds.Height equals Bottom minus Top, the subtraction cancels the measured
			// glyph box, and every label's baseline lands at GraphOffsetBottom + textSize + label
			// spacing, e.g. 400 + 26 + 12 = 438 with DeviceScale 2 on a 448 tall clip.
			var top = _params.GraphOffsetBottom + textSize + _xAxisLabelSpacing * _params.ClipBoundsHeight - (bounds.Height + bounds.Top);
			bounds.Offset(horizontalOffset, top);

			canvas.DrawText(text, new SKPoint(bounds.MidX, bounds.Bottom), SecondaryFontPaint);
		}

		private float CalculateHeight(float value)
		{
			// Linear map from MinValue..MaxValue onto the plot height, which requires MaxValue
			// greater than MinValue; with a plot of 400 - 66 = 334, value 70 on 40..100 gives 334
			// * 30 / 60 = 167.
			var height = (_params.GraphOffsetBottom - _params.GraphOffsetTop);
			return height * (value - MinValue) / (MaxValue - MinValue);
		}

		#region Gradient Fade

		public void DrawFade(SKCanvas canvas)
		{
			// The fade is one bar width wide and fixed at the canvas right edge, going from
			// transparent to white so bars passing the edge fade out.
			var barWidth = _barWidth * _params.ClipBoundsWidth;

			using (var paint = new SKPaint
			{
				IsAntialias = true
			})
			{
				DrawGradientRect(canvas, paint, new[] { SKColors.Transparent, SKColors.White }, new SKRect(canvas.DeviceClipBounds.Right - barWidth, canvas.DeviceClipBounds.Top, canvas.DeviceClipBounds.Right, canvas.DeviceClipBounds.Bottom));
			}
		}

		private void DrawGradientRect(SKCanvas canvas, SKPaint paint, SKColor[] colors, SKRect rectangle)
		{
			var pointStart = new SKPoint(rectangle.Left, rectangle.Top);
			var pointEnd = new SKPoint(rectangle.Right, rectangle.Top);

			// The previous shader on the paint is disposed before a new left-to-right gradient
			// replaces it.
			paint.Shader?.Dispose();
			paint.Shader = SKShader.CreateLinearGradient(pointStart, pointEnd, colors, SKShaderTileMode.Clamp);

			canvas.DrawRect(rectangle, paint);
		}

		#endregion
	}
}
