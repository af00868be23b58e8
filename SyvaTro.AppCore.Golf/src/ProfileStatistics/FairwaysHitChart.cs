/*
 * Draws a fairway-hit chart from a point near the bottom center. A central wedge between two
 * anchor points shows Value, and darker wedges on its left and right show LeftValue and the
 * remainder, 1 − LeftValue − Value. Each wedge is a circle whose radius grows linearly with its
 * share, clipped to a triangle, and each gets a percent label. Draw derives the origin and anchors
 * from the canvas size, draws the three wedges, and draws the dashed boundaries last so they lie
 * on top.
 */
using System;
using SkiaSharp;
using SyvaTro.AppCore.ViewModels;
using SyvaTro.SkiaCore.Helper;
using static System.Math;

namespace SyvaTro.AppCore.Golf.ProfileStatistics
{
    public class FairwaysHitChart : QuavitoSkiaChart
    {
        /// <summary>
        /// Gray gradients for the side wedges. The lighter pair is used when IsEmpty.
        /// </summary>
        private readonly SKColor _darkGradientStart = SKColor.Parse("#737373");
        private readonly SKColor _darkGradientEnd = SKColor.Parse("#414141");

        private readonly SKColor _defaultDarkGradientStart = SKColor.Parse("#A0A0A0");
        private readonly SKColor _defaultDarkGradientEnd = SKColor.Parse("#BBBBBB");

        private const float _fairwayValueTextSize = 20f;
        private const float _leftRightValueTextSize = 13f;
        private const float _unitTextSize = 11f;

        /// <summary>
        /// Shares are expected as fractions and shown × 100 as percents.
        /// </summary>
        public float Value { get; set; }
        public float LeftValue { get; set; }

        /// <summary>
        /// The origin sits 17.5% of the height above the bottom. The anchors sit at 25% and 75% of
        /// the width, 48.125% of the height above the origin.
        /// </summary>
        private const float _anchorOffsetBottom = 0.175f;
        private const float _anchorX = 0.25f;
        private const float _anchorLength = 0.48125f;
        private const float _minimumRadius = 0.125f;

        private const float _sideValueOffsetX = 0.28125f;
        private const float _sideValueOffsetY = 0.03125f;

        public FairwaysHitChart() : base()
		{

		}

        public override void Draw(SKCanvas canvas)
		{
            base.Draw(canvas);

            var chartWidth = canvas.DeviceClipBounds.Width;
            var chartHeight = canvas.DeviceClipBounds.Height;

            // On a 400×320 canvas the origin is (200, 264), and the anchors are (100, 110) and
            // (300, 110).
            var origin = new SKPoint(chartWidth * 0.5f, chartHeight - chartHeight * _anchorOffsetBottom);

            var anchorLeft = new SKPoint(_anchorX * chartWidth, origin.Y - _anchorLength * chartHeight);
            var anchorRight = new SKPoint(chartWidth - (_anchorX * chartWidth), origin.Y - (_anchorLength * chartHeight));

            DrawFairwayValue(canvas, origin, anchorLeft, anchorRight);
            // The angle's sign places the side wedge and its text: −25 for the left, +25 for the
            // right. The right share is the remainder, so Value 0.6 and LeftValue 0.15 give 0.25.
            DrawSideValue(canvas, origin, anchorLeft, -25f, this.LeftValue);
            DrawSideValue(canvas, origin, anchorRight, 25f, 1.0f - this.LeftValue - this.Value);
            DrawBoundaries(canvas, origin, anchorLeft, anchorRight);
        }

        private void DrawBoundaries(SKCanvas canvas, SKPoint origin, SKPoint leftAnchor, SKPoint rightAnchor)
		{
           using var path = new SKPath();
            path.MoveTo(rightAnchor);
            path.LineTo(origin);
            path.LineTo(leftAnchor);

            using var strokePaint = new SKPaint
            {
                IsAntialias = true,
                StrokeWidth = 1f * DeviceScale,
                IsStroke = true,
                Color = SKColors.LightGray,
                PathEffect = SKPathEffect.CreateDash(new[] { 10f, 5f }, 5f)
            };

            canvas.DrawPath(path, strokePaint);
        }

        private void DrawFairwayValue(SKCanvas canvas, SKPoint origin, SKPoint leftAnchor, SKPoint rightAnchor)
		{
            var circlePath = new SKPath();
			// The circle is intersected with the origin–anchor triangle, so only the slice between
			// the anchors is filled.
			var radius = GetRadiusFromValue(canvas, this.Value);
			circlePath.AddCircle(origin.X, origin.Y, radius);

            using var triangePath = new SKPath();
            triangePath.MoveTo(rightAnchor);
            triangePath.LineTo(origin);
            triangePath.LineTo(leftAnchor);
            triangePath.Close();

            circlePath = circlePath.Op(triangePath, SKPathOp.Intersect);

            using var greenPaint = new SKPaint
            {
                IsAntialias = true,
                Shader = SKShader.CreateRadialGradient(
                                                        origin,
                                                        radius,
                                                        IsEmpty ? new[] { DefaultGradientColorStart, DefaultGradientColorEnd} : new[] { ActiveGradientColorStart, ActiveGradientColorEnd },
                                                        null,
                                                        SKShaderTileMode.Repeat)
        };

            canvas.DrawPath(circlePath, greenPaint);

            var fairwayTextRelativeTopMargin = 5f * DeviceScale;
            PrimaryFontPaint.Color = DefaultPrimaryFontColor;
            // Rounds half away from zero, so 0.625 shows as 63.
            var strValue = IsEmpty ? "-" : $"{Math.Round((100 * this.Value), MidpointRounding.AwayFromZero)}";
            // The label sits 5 × DeviceScale above the top of the arc.
            DrawValueText(canvas, origin.X, origin.Y - radius - fairwayTextRelativeTopMargin, strValue, _fairwayValueTextSize, PrimaryFontPaint);
            
            circlePath.Dispose();
		}

		private void DrawSideValue(SKCanvas canvas, SKPoint origin, SKPoint anchor, float angle, float value)
		{
            var circlePath = new SKPath();
            float radius = GetRadiusFromValue(canvas, value); circlePath.AddCircle(origin.X, origin.Y, radius);

            var helperAnchor = new SKPoint(anchor.X, anchor.Y);
			// The anchor is rotated about the origin by the angle. The triangle formed by the
			// anchor, the origin and the rotated point bounds the side wedge next to the central
			// one.
			helperAnchor = SkiaHelper.RotatePoint(helperAnchor, origin, angle);

            using var sidePath = new SKPath();
            sidePath.MoveTo(anchor);
            sidePath.LineTo(origin);
            sidePath.LineTo(helperAnchor);
            sidePath.Close();

            circlePath = circlePath.Op(sidePath, SKPathOp.Intersect);

            using var sidePaint = new SKPaint
            {
                IsAntialias = true,
                Shader = SKShader.CreateRadialGradient(
                                                        origin,
                                                        radius,
                                                        IsEmpty ? new[] { _defaultDarkGradientStart, _defaultDarkGradientEnd } : new[] { _darkGradientStart, _darkGradientEnd },
                                                        null,
                                                        SKShaderTileMode.Repeat)
			};

            canvas.DrawPath(circlePath, sidePaint);

            // The text is centered 0.28125 × width left or right of the origin. Its vertical
            // offset also scales with the width.
            var relativeTextCenterLeftMarginX = _sideValueOffsetX * canvas.DeviceClipBounds.Width;
            relativeTextCenterLeftMarginX = angle < 0f ? -1 * relativeTextCenterLeftMarginX : relativeTextCenterLeftMarginX;
            var textCenterX = origin.X + relativeTextCenterLeftMarginX;
            var textBottomY = origin.Y - _sideValueOffsetY * canvas.DeviceClipBounds.Width;

            SecondaryFontPaint.Color = DefaultSecondaryFontColor;
            var strValue = IsEmpty ? "-" : $"{Math.Round((100 * value), MidpointRounding.AwayFromZero)}";
            DrawValueText(canvas, textCenterX, textBottomY, strValue, _leftRightValueTextSize, SecondaryFontPaint);
            
            circlePath.Dispose();
		}

		private void DrawValueText(SKCanvas canvas, float centerX, float bottomY, string text, float valueTextSize, SKPaint fontPaint)
		{
            // Uses " %" when empty, which leaves a space after the dash.
            var textPercent = IsEmpty ? " %" : "%";

            var itemRect = new SKRect();
            fontPaint.TextSize = valueTextSize * DeviceScale;
            fontPaint.MeasureText($"{text}", ref itemRect);
            
            var fractionRect = new SKRect();
            fontPaint.TextSize = _unitTextSize * DeviceScale;
            fontPaint.MeasureText($"{textPercent}", ref fractionRect);

            var betweenMargin = 3f * DeviceScale;
			var halfItemWidth = itemRect.Width * 0.5f;
            // Shifts the number so that the number, the gap and the percent sign together are
            // centered on centerX.
            itemRect.Offset(centerX - halfItemWidth - (fractionRect.Width * 0.5f) - (betweenMargin * 0.5f), bottomY);
            var betweenLeftMarginX = itemRect.Right + betweenMargin;
            var alignWithBottom = itemRect.Bottom;
            // Top + Height is the percent sign's bottom, so this offset lines its bottom up with
            // the number's bottom.
            var fractionYOffset = fractionRect.Top + fractionRect.Height;
            fractionRect.Offset(betweenLeftMarginX, alignWithBottom - fractionYOffset);

            // Text size is reset before each draw because the paint still holds the unit size from
            // the last measurement.
            fontPaint.TextSize = valueTextSize * DeviceScale;
            canvas.DrawText(text, itemRect.Left, itemRect.Bottom, fontPaint);

            fontPaint.TextSize = _unitTextSize * DeviceScale;
            canvas.DrawText(textPercent, fractionRect.Left, fractionRect.Bottom, fontPaint);
        }

        /// <summary>
        /// Linear in value: 12.5% of the height at 0 and 48.125% at 1. Example: on a height of 320
        /// a value of 0.5 gives 40 + 114 × 0.5 = 97. The value is not clamped, so values outside
        /// 0–1 give radii outside this range.
        /// </summary>
        private static float GetRadiusFromValue(SKCanvas canvas, float value)
        {
			var maxPossibleRadius = _anchorLength * canvas.DeviceClipBounds.Height;
			var minPossibleRadius = _minimumRadius * canvas.DeviceClipBounds.Height;
            return minPossibleRadius + ((maxPossibleRadius - minPossibleRadius) * value);
        }
    }
}
