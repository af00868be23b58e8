/*
 * Draws a radial shot-distribution chart with SkiaSharp. It shows a center circle for the Center
 * group and up to four wedges around it, for Long, Right, Short and Left, and each wedge's radius
 * grows with that group's share of `Value`. The front side prints percentages and group labels,
 * the back side prints shot counts, and a gray panel replaces the chart when every shot count is
 * zero. All instances share lazily built static paints, and each draw rewrites their typeface,
 * size, color and shader before use. `ShotDistributionChartData` carries each group's value, shot
 * count, resource-backed label and the styling constants the chart reads.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Logging;
using MvvmCross;
using SkiaSharp;
using SyvaTro.AppCore.Extensions.DispersionEllipses;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Skia.Charts
{
    /// <summary>
    /// Renders one chart per `DrawContent` call. Geometry comes from the view size, `Margin` and
    /// `DeviceScale`, and the values come from `Data`.
    /// </summary>
    public class ShotDistributionChart : BaseChart<ShotDistributionChartData>
    {
        #region Fields & Properties

        private ILogger<ShotDistributionChart> _logger;
        private ILanguageService _languageService;

        /// <summary>
        /// Gap in pixels between the largest wedge's edge and half the square's height. Unlike most
        /// sizes here, it is not multiplied by `DeviceScale`.
        /// </summary>
        private const int ChartPadding = 26;
        /// <summary>
        /// These static paints and filters are shared by every chart instance and created on first
        /// access. Because `DrawContent` mutates them, each draw sets every property it relies on
        /// rather than trusting earlier values.
        /// </summary>
        private static SKColor[] _gradientColors;
        private static SKImageFilter _shadowImageFilter;
        private static SKPaint _segmentPaint;
        private static SKPaint _centerCirclePaint;
        private static SKPaint _centerCircleStrokePaint;
        private static SKPaint _centerTextPaint;
        private static SKPaint _segmentTextPaint;
        private static SKPaint _segmentPercentPaint;
        private static SKPaint _segmentLabelPaint;
        private static SKPaint _segmentShotCountPaint;
        private static readonly SKPaint _noTargetRectPaint;
        private static readonly SKPaint _noTargetTextPaint;

        /// <summary>
        /// Both services are resolved from the MvvmCross IoC container on first use and cached per
        /// instance.
        /// </summary>
        private ILogger<ShotDistributionChart> Logger => _logger ?? (_logger = Mvx.IoCProvider.Resolve<ILogger<ShotDistributionChart>>());
        private ILanguageService LanguageService => _languageService ?? (_languageService = Mvx.IoCProvider.Resolve<ILanguageService>());

        private static SKColor[] GradientColors
        {
            get
            {
                // Colors for the vertical wedge gradient, from top to bottom.
                return _gradientColors ?? (_gradientColors = new[] { ShotDistributionChartData.PrimaryBackgroundColor, ShotDistributionChartData.SecondaryBackgroundColor });
            }
        }

        private static SKImageFilter ShadowImageFilter
        {
            get
            {
                // A black shadow at alpha 0x40, offset 5 px down and blurred by 25 in both
                // directions, drawn together with the shape itself. The wedge and center-circle
                // fills both use it.
                return _shadowImageFilter ?? (
                    _shadowImageFilter = SKImageFilter.CreateDropShadow(dx: 0, dy: 5, sigmaX: 25, sigmaY: 25, SKColors.Black.WithAlpha(0x40), SKDropShadowImageFilterShadowMode.DrawShadowAndForeground, null, null));
            }
        }

        private static SKPaint SegmentPaint 
        { 
            get
            {
                // The shader on this paint is replaced for every wedge in
                // `DrawSegmentAndGetBounds`, so that the gradient spans each wedge's own bounds.
                return _segmentPaint ?? (
                    _segmentPaint = new SKPaint()
                        {
                            Style = SKPaintStyle.Fill,
                            Color = ShotDistributionChartData.PrimaryBackgroundColor,
                            IsAntialias = true,
                            ImageFilter = ShadowImageFilter,
                        });
            }
        }

        private static SKPaint CenterCirclePaint
        {
            get
            {
                return _centerCirclePaint ?? (
                    _centerCirclePaint = new SKPaint()
                        {
                            Style = SKPaintStyle.Fill,
                            Color = ShotDistributionChartData.CenterCircleBackgroundColor,
                            IsAntialias = true,
                            ImageFilter = ShadowImageFilter,
                        });
            }
        }

        private static SKPaint CenterCircleStrokePaint
        {
            get
            {
                return _centerCircleStrokePaint ?? (
                    _centerCircleStrokePaint = new SKPaint()
                        {
                            Style = SKPaintStyle.Stroke,
                            Color = ShotDistributionChartData.CenterCircleStrokeColor,
                            IsAntialias = true,
                        });
            }
        }

        private static SKPaint CenterTextPaint
        {
            get
            {
                return _centerTextPaint ?? (_centerTextPaint = new SKPaint()
                                            {
                                                Color = ShotDistributionChartData.PrimaryTextColor,
                                                TextAlign = SKTextAlign.Center,
                                                IsAntialias = true,
                                            });
            }
        }

        private static SKPaint SegmentTextPaint
        {
            get
            {
                return _segmentTextPaint ?? (_segmentTextPaint = new SKPaint()
                                             {
                                                 Color = ShotDistributionChartData.PrimaryTextColor,
                                                 TextAlign = SKTextAlign.Center,
                                                 IsAntialias = true,
                                             });
            }
        }

        private static SKPaint SegmentPercentPaint
        {
            get
            {
                return _segmentPercentPaint ?? (_segmentPercentPaint = new SKPaint()
                {
                    Color = ShotDistributionChartData.PrimaryTextColor,
                    TextAlign = SKTextAlign.Right,
                    IsAntialias = true,
                });
            }
        }

        private static SKPaint SegmentLabelPaint
        {
            get
            {
                return _segmentLabelPaint ?? (_segmentLabelPaint = new SKPaint()
                {
                    Color = ShotDistributionChartData.PrimaryGroupTextColor,
                    TextAlign = SKTextAlign.Center,
                    IsAntialias = true,
                });
            }
        }

        private static SKPaint SegmentShotCountPaint
        {
            get
            {
                return _segmentShotCountPaint ?? (_segmentShotCountPaint = new SKPaint()
                {
                    Color = ShotDistributionChartData.PrimaryTextColor,
                    TextAlign = SKTextAlign.Center,
                    IsAntialias = true,
                });
            }
        }

        #endregion

        /// <summary>
        /// The no-target paints copy only R, G and B from the app colors, so the three-argument
        /// `SKColor` constructor makes them fully opaque whatever alpha the source colors have.
        /// </summary>
        static ShotDistributionChart()
        {
            _noTargetRectPaint = new SKPaint()
                                 {
                                     Color = new SKColor(Colors.VeryLightGray.R, Colors.VeryLightGray.G, Colors.VeryLightGray.B)
                                 };

            _noTargetTextPaint = new SKPaint()
                                 {
                                     Color = new SKColor(Colors.DarkGrayTextColor.R, Colors.DarkGrayTextColor.G, Colors.DarkGrayTextColor.B),
                                     TextAlign = SKTextAlign.Center,
                                     IsAntialias = true,
                                 };
        }

        /// <summary>
        /// Lays out a centered square, validates `Data`, then draws up to four wedges clockwise
        /// from the top, their text, and finally the center circle on top of the wedge tips.
        /// </summary>
        public override void DrawContent(SKCanvas canvas, int width, int height)
        {
            BackgroundColor = SKColors.White;

            // The center circle is 67 device-independent units across, scaled to pixels.
            var centerDiameter = 67 * DeviceScale;
            var centerRadius = centerDiameter / 2f;
            
            // Side of the largest centered square inside the margins. For example, 400×300 with
            // `Margin` 20 gives 260, offset (70, 20).
            var squareSize = Math.Min(width, height) - 2 * Margin;
            var middleSquareOffSetX = (width / 2) - (squareSize / 2);
            var middleSquareOffSetY = (height / 2) - (squareSize / 2);
            var squareRect = SKRect.Create(middleSquareOffSetX, middleSquareOffSetY, squareSize, squareSize);
            var center = new SKPoint(width / 2, height / 2);

            if (Data == null)
            {
                Logger.LogError("Data should not be null.", nameof(Data));
                return;
            }

            // When no group has any shots, a "no target" panel is drawn instead of the chart, and
            // the value-sum check below is skipped.
            if (Data.All(s => s.ShotCount == 0))
            {
                var marginScaled = 8 * DeviceScale;
                var noTargetCaptureRect = SKRect.Create(marginScaled, marginScaled, width - marginScaled, height - marginScaled);

                DrawNoTarget(canvas, noTargetCaptureRect);
                return;
            }

            // The total is rounded to the nearest int after scaling by 100, so values whose float
            // sum lands slightly under or over 1 (for example 0.999 becomes 100) still pass.
            if ((int)Math.Round(Data.Sum(x => x.Value * 100)) != 100)
            {
                Logger.LogError("Σ(Value * 100) should be 100.", nameof(Data));
                return;
            }

            using (new SKAutoCanvasRestore(canvas))
            {
                // Skia measures angles clockwise from 3 o'clock. A start of 224.5° with a 91°
                // sweep centers the first wedge at 270°, the top. Each later wedge starts 90°
                // further on, so neighbours overlap by one degree: 314.5° (right), 404.5°
                // (bottom), 494.5° (left).
                var startTopSideSegment = 224.5F;
                var sweepTopSideSegment = 91f;

                // `DrawCenter` reads this item's text, so `Data` is expected to contain a Center
                // entry.
                var central = Data.FirstOrDefault(item => item.Group == ShotDistributionChartDataGroup.Center);

                // Descending order on a bool puts the matching item first, so the list runs Long,
                // Right, Short, Left. The list index then picks the wedge position: 0 top, 1
                // right, 2 bottom, 3 left. Any other groups sort last.
                var others = Data
                            .Where(item => item.Group != ShotDistributionChartDataGroup.Center)
                            .OrderByDescending(item => item.Group == ShotDistributionChartDataGroup.Long)
                            .ThenByDescending(item => item.Group == ShotDistributionChartDataGroup.Right)
                            .ThenByDescending(item => item.Group == ShotDistributionChartDataGroup.Short)
                            .ThenByDescending(item => item.Group == ShotDistributionChartDataGroup.Left)
                            .ToList();

                // `Max` throws on an empty sequence, so at least one non-center item is required.
                // The largest value always reaches the full radius.
                var maxValueShotDistributionChart = others.Max(item => item.Value);

                var percentRatio = CalculatePercentProportion(maxValueShotDistributionChart, squareRect, centerDiameter);

                foreach (var dataItem in others.Select((Data, Index) => new { Index, Data }))
                {
                    // A zero-value wedge is not drawn but still advances the start angle, so the
                    // remaining groups keep their fixed positions. If every wedge value is zero,
                    // the ratio above is not finite but is never used.
                    if (dataItem.Data.Value == 0)
                    {
                        startTopSideSegment += sweepTopSideSegment - 1;
                        continue;
                    }

                    // 0°, 90°, 180° or 270°, matching the wedge's position. This is passed with
                    // the vertical or horizontal flag to the `RotateAround` extension.
                    var segmentAngle = dataItem.Index * 90;
                    var firstOrThirdSegment = dataItem.Index == 0 || dataItem.Index == 2;

                    var segmentCaptureBounds = GetSegmentBounds(centerDiameter, percentRatio, center, dataItem.Data);
                    segmentCaptureBounds = segmentCaptureBounds.RotateAround(center, segmentAngle, firstOrThirdSegment);
                    // The returned rectangle is the drawn wedge's tight bounds, and it drives all
                    // the text placement below.
                    var segmentDrawingBounds = DrawSegmentAndGetBounds(canvas, startTopSideSegment, sweepTopSideSegment, segmentCaptureBounds, firstOrThirdSegment, center);

                    // This is (min side / 2) × √2, the diagonal of a square whose side is half the
                    // wedge's smaller dimension. For bounds of 100×60 it gives 30 × 1.414 ≈ 42.4.
                    var squareSegmentDiameter = (float)Math.Sqrt(2 * Math.Pow((Math.Min(segmentDrawingBounds.Width, segmentDrawingBounds.Height) / 2), 2));
                    // Despite its name, this is the top-left corner of a square of that size
                    // centered on the wedge bounds.
                    var contextCenter = new SKPoint(segmentDrawingBounds.Location.X + segmentDrawingBounds.Width / 2 - squareSegmentDiameter / 2, segmentDrawingBounds.Location.Y + segmentDrawingBounds.Height / 2 - squareSegmentDiameter / 2);
                    // These are empirical offsets that push the text box outward along the wedge's
                    // axis. Vertical wedges (index 0 and 2) use verticalOffset, and horizontal
                    // wedges (index 1 and 3) use the smaller verticalOffset / PI.
                    var verticalOffset = (segmentDrawingBounds.Height - squareSegmentDiameter) / (float)Math.PI;
                    // Continuing the 60-high example: (60 − 42.4) / π ≈ 5.6 vertical and 5.6 / π ≈
                    // 1.8 horizontal.
                    var horizontalOffset = verticalOffset / (float)Math.PI;

                    switch (dataItem.Index)
                    {
                        case 0:
                            contextCenter.Y -= verticalOffset;
                            break;
                        case 1:
                            contextCenter.X += horizontalOffset;
                            break;
                        case 2:
                            contextCenter.Y += verticalOffset;
                            break;
                        case 3:
                            contextCenter.X -= horizontalOffset;
                            break;
                    }

                    var squareSegment = SKRect.Create(contextCenter, new SKSize(squareSegmentDiameter, squareSegmentDiameter));

                    // Typeface and sizes are set on every pass because the paints are shared
                    // static objects and `DeviceScale` is per instance.
                    SegmentTextPaint.Typeface = TypeFace;
                    SegmentTextPaint.TextSize = ShotDistributionChartData.SegmentValueTextSize * DeviceScale;

                    SegmentPercentPaint.Typeface = TypeFace;
                    SegmentPercentPaint.TextSize = ShotDistributionChartData.SegmentPercentTextSize * DeviceScale;

                    SegmentLabelPaint.Typeface = GetSpecialTypeface();
                    SegmentLabelPaint.TextSize = ShotDistributionChartData.SegmentLabelTextSize * DeviceScale;

                    SegmentShotCountPaint.Typeface = TypeFace;
                    SegmentShotCountPaint.TextSize = ShotDistributionChartData.SegmentBackSideTextSize * DeviceScale;

                    var squareText = new SKRect();
                    var shotCount = dataItem.Data.ShotCount;
                    var segmentShotText = shotCount.ToString();
                    var segmentValueRect = GetRectangleForText(dataItem.Data.ValueText, SegmentTextPaint);
                    // Labels use a typeface able to show the current language's match character,
                    // so the measured size matches what is drawn.
                    var segmentLabelRect = GetRectangleForText(dataItem.Data.Label, SegmentLabelPaint);
                    var segmentShotCountRect = GetRectangleForText(segmentShotText, SegmentShotCountPaint);

                    // `squareText` has zero size, so this puts its location at the exact center of
                    // `squareSegment`. Width is used on both axes because the square's sides are
                    // equal.
                    squareText.Location = new SKPoint(squareSegment.Location.X + (squareSegment.Width - squareText.Width) / 2, squareSegment.Location.Y + (squareSegment.Width - squareText.Height) / 2);
                    var squareTextLocationPoint = squareText.Location;

                    // The same outward offset is applied a second time, so the text point ends up
                    // two offsets away from the square's center.
                    switch (dataItem.Index)
                    {
                        case 0:
                            squareTextLocationPoint.Y -= verticalOffset;
                            break;
                        case 1:
                            squareTextLocationPoint.X += horizontalOffset;
                            break;
                        case 2:
                            squareTextLocationPoint.Y += verticalOffset;
                            break;
                        case 3:
                            squareTextLocationPoint.X -= horizontalOffset;
                            break;
                    }

                    var labelOffsetBottom = 4 * DeviceScale;
                    var labelOffsetRight = 2 * DeviceScale;

                    // Vertical wedges test the value text's height and horizontal wedges its
                    // width, against the square's size minus the center circle's radius and a
                    // small scaled margin. If the text fits, it is drawn inside the wedge in the
                    // primary colors.
                    if (firstOrThirdSegment ? segmentValueRect.Height < squareSegment.Height - centerRadius - labelOffsetBottom : segmentValueRect.Width < squareSegment.Width - centerRadius + labelOffsetRight)
                    {
                        SegmentTextPaint.Color = ShotDistributionChartData.PrimaryTextColor;
                        SegmentLabelPaint.Color = ShotDistributionChartData.PrimaryGroupTextColor;
                        SegmentShotCountPaint.Color = ShotDistributionChartData.PrimaryTextColor;
                    }
                    else
                    {
                        // When the text does not fit, it uses the secondary orange colors and
                        // moves outward by two-thirds of the wedge's height or width. For a
                        // 60-high top wedge, that is 40 px further up, beyond the wedge onto the
                        // white background.
                        SegmentTextPaint.Color = ShotDistributionChartData.SecondaryTextColor;
                        SegmentLabelPaint.Color = ShotDistributionChartData.SecondaryGroupTextColor;
                        SegmentShotCountPaint.Color = ShotDistributionChartData.SecondaryTextColor;

                        switch (dataItem.Index)
                        {
                            case 0:
                                squareTextLocationPoint.Y -= segmentDrawingBounds.Height / 1.5f;
                                break;
                            case 1:
                                squareTextLocationPoint.X += segmentDrawingBounds.Width / 1.5f;
                                break;
                            case 2:
                                squareTextLocationPoint.Y += segmentDrawingBounds.Height / 1.5f;
                                break;
                            case 3:
                                squareTextLocationPoint.X -= segmentDrawingBounds.Width / 1.5f;
                                break;
                        }
                    }

                    squareText.Location = squareTextLocationPoint;

                    // Because `squareText` has zero size, this is simply its location. The label
                    // baseline sits one label height plus 5 px lower.
                    var valueTextPoint = new SKPoint(squareText.Location.X + squareText.Width / 2, squareText.Location.Y + squareText.Height / 2);
                    var labelTextPoint = new SKPoint(valueTextPoint.X, valueTextPoint.Y + segmentLabelRect.Height + 5);
                    // With a zero-size `squareText`, X stays at the location and Y drops by half
                    // the count's text height, which centers the digits vertically on the point.
                    var segmentShotTextPoint = new SKPoint(squareText.Location.X + (squareText.Width - segmentShotCountRect.Width) / 2 + (segmentShotCountRect.Width / 2), squareText.Location.Y + (squareText.Height - segmentShotCountRect.Height) / 2 + segmentShotCountRect.Height);

                    if (Side == ChartSide.Front)
                    {
                        var valueString = dataItem.Data.ValueText;
                        var percentageTextBounds = new SKRect();
                        SegmentTextPaint.MeasureText(valueString, ref percentageTextBounds);
                        // The "%" is replaced by spaces so the number keeps its width. A separate,
                        // smaller, right-aligned "%" then ends at the right edge of the full
                        // measured text.
                        canvas.DrawText(valueString.Replace("%", "   "), valueTextPoint, SegmentTextPaint);
                        var percentageCharPointX = valueTextPoint.X + percentageTextBounds.Width / 2;
                        // Copies whichever color, primary or secondary, was just chosen for the
                        // value text. The backing field is already set because `SegmentTextPaint`
                        // was accessed above.
                        SegmentPercentPaint.Color = _segmentTextPaint.Color;
                        canvas.DrawText("%", percentageCharPointX, valueTextPoint.Y, SegmentPercentPaint);

                        canvas.DrawText(dataItem.Data.Label, labelTextPoint, SegmentLabelPaint);
                    }
                    else if (Side == ChartSide.Back)
                    {
                        canvas.DrawText(segmentShotText, segmentShotTextPoint, SegmentShotCountPaint);
                    }

                    startTopSideSegment += sweepTopSideSegment - 1;
                }

                // Drawn after the wedges so the circle covers their meeting point.
                DrawCenter(canvas, center, central, centerRadius);
            }
        }

        /// <summary>
        /// Returns the chart's `TypeFace` unless the current language defines a match character. In
        /// that case it uses the default font manager's typeface that can render that character.
        /// </summary>
        private SKTypeface GetSpecialTypeface()
        {
            var typeface = TypeFace;
            var matchCharacter = LanguageService.CurrentSelectedLanguage.MatchCharacter;
            if (matchCharacter != null)
            {
                typeface = SKFontManager.Default.MatchCharacter(matchCharacter.Value);
            }

            return typeface;
        }

        /// <summary>
        /// Builds a pie-slice path: from the center, a line to the arc start, along the arc of the
        /// given oval, and closed back to the center. It fills the path with a top-to-bottom
        /// gradient and returns its tight bounds.
        /// </summary>
        private SKRect DrawSegmentAndGetBounds(SKCanvas canvas, in float startAngle, in float sweepAngle, SKRect bounds, in bool firstOrThirdSegment, SKPoint center)
        {
            using (var path = new SKPath())
            {
                path.MoveTo(center);
                // With `forceMoveTo` false, `ArcTo` connects the current point, the center, to the
                // arc's start with a straight edge.
                path.ArcTo(bounds, startAngle, sweepAngle, false);
                path.Close();

                var rect = path.TightBounds;
                // The gradient spans only this wedge's own top-to-bottom bounds. Clamp mode holds
                // the end colors beyond them.
                SegmentPaint.Shader = SKShader.CreateLinearGradient(new SKPoint(rect.Left, rect.Top), new SKPoint(rect.Left, rect.Bottom), GradientColors, SKShaderTileMode.Clamp);

                canvas.DrawPath(path, SegmentPaint);
                return path.TightBounds;
            }
        }

        /// <summary>
        /// Pixels per unit of `Value`, chosen so the largest value reaches half the square's height
        /// minus `ChartPadding`. For example, a 300 px square, a center diameter of 67 and a max of
        /// 0.4 give (150 − 67 − 26) / 0.4 = 142.5.
        /// </summary>
        private float CalculatePercentProportion(float maxValue, SKRect rect, float centerDiameter)
        {
            return (rect.Height / 2 - centerDiameter - ChartPadding) / maxValue;
        }

        /// <summary>
        /// The radius is value × ratio plus the full center diameter, so even small values extend
        /// past the center circle. With the ratio above, a value of 0.2 gives 0.2 × 142.5 + 67 =
        /// 95.5 px. The result is the square bounding a circle of that radius around `center`.
        /// </summary>
        private SKRect GetSegmentBounds(float centerDiameter, float ratio, SKPoint center, ShotDistributionChartData data)
        {
            float radius = data.Value * ratio + centerDiameter; 

            return SKRect.Create(new SKPoint(center.X - radius, center.Y - radius), new SKSize(2 * radius, 2 * radius));
        }

        /// <summary>
        /// Fills the circle, outlines it with a scaled white stroke, then draws the group's
        /// percentage on the front side or its shot count otherwise.
        /// </summary>
        private void DrawCenter(SKCanvas canvas, SKPoint center, ShotDistributionChartData centerData, float radius)
        {
            CenterCircleStrokePaint.StrokeWidth = ShotDistributionChartData.CenterCircleStrokeWidth * DeviceScale;
            canvas.DrawCircle(center, radius, CenterCirclePaint);
            canvas.DrawCircle(center, radius, CenterCircleStrokePaint);

            var centerText = Side == ChartSide.Front ? centerData.ValueText : centerData.ShotCount.ToString();

            CenterTextPaint.Typeface = TypeFace;
            // Alignment and size are reset here because the front-side branch below leaves this
            // shared paint right-aligned at the smaller "%" size.
            CenterTextPaint.TextAlign = SKTextAlign.Center;
            CenterTextPaint.TextSize = ShotDistributionChartData.CenterCircleTextSize * DeviceScale;
            var rect = new SKRect();
            CenterTextPaint.MeasureText(centerText, ref rect);

            var centerTextLocationX = center.X;
            // Half the measured text height is added to the baseline so the text sits vertically
            // centered on the circle.
            var centerTextLocationY = center.Y + rect.Height / 2f;

            var percentageLocationX = rect.Width;

            if (Side == ChartSide.Front)
            {
                canvas.DrawText(centerText.Replace("%", "  "), new SKPoint(centerTextLocationX, centerTextLocationY), CenterTextPaint);

                CenterTextPaint.TextSize = 18 * DeviceScale;
                CenterTextPaint.TextAlign = SKTextAlign.Right;
                // The "%" is right-aligned at half the measured text width past the center, which
                // is the end of the full value text.
                canvas.DrawText("%", new SKPoint((centerTextLocationX + percentageLocationX / 2), centerTextLocationY), CenterTextPaint);
            }
            else
            {
                canvas.DrawText(centerText, new SKPoint(centerTextLocationX, centerTextLocationY), CenterTextPaint);
            }
        }

        /// <summary>
        /// Fills the given rectangle with a light-gray rounded rect and draws the localized "no
        /// target" string over it.
        /// </summary>
        private void DrawNoTarget(SKCanvas canvas, SKRect rect)
        {
            _noTargetTextPaint.Typeface = TypeFaceNoTargets;
            _noTargetTextPaint.TextSize = ShotDistributionChartData.NoTargetLabelTextSize * DeviceScale;
            var cornerRadius = 4 * DeviceScale;

            var labelRect = new SKRect();
            _noTargetRectPaint.MeasureText(Strings.ReportNoTarget, ref labelRect);

            canvas.DrawRoundRect(rect, new SKSize(cornerRadius, cornerRadius), _noTargetRectPaint);
            // The text is horizontally centered on the rect's width shifted by the corner radius.
            // Its baseline is the rect's vertical middle lowered by the measured label height.
            canvas.DrawText(Strings.ReportNoTarget, new SKPoint(rect.Width / 2 + cornerRadius, (rect.Top + rect.Bottom) / 2 + labelRect.Height), _noTargetTextPaint);
        }

        /// <summary>
        /// Returns the text's measured bounds for the paint's current typeface and size, so callers
        /// must configure the paint first.
        /// </summary>
        private SKRect GetRectangleForText(string text, SKPaint paint)
        {
            var bounds = new SKRect();
            paint.MeasureText(text, ref bounds);
            return bounds;
        }
    }

    /// <summary>
    /// One chart group's values. `Value` is its share, with all items summing to 1. It also holds
    /// the shot count, the group, and the static colors and unscaled text sizes the chart reads.
    /// </summary>
    public class ShotDistributionChartData : BaseChartData
    {
        private string _label;

        public ShotDistributionChartData(float value) : base(value)
        {
        }

        public static SKColor PrimaryBackgroundColor { get; } = new SKColor(255, 192, 30);
        
        public static SKColor SecondaryBackgroundColor { get; } = new SKColor(254, 152, 0);

        public static SKColor PrimaryTextColor { get; } = new SKColor(255, 255, 255);

        public static SKColor SecondaryTextColor { get; } = new SKColor(254, 152, 0);

        /// <summary>
        /// White and orange at alpha 178 of 255, for the group labels.
        /// </summary>
        public static SKColor PrimaryGroupTextColor { get; } = PrimaryTextColor.WithAlpha(178);

        public static SKColor SecondaryGroupTextColor { get; } = SecondaryTextColor.WithAlpha(178);

        public static SKColor CenterCircleBackgroundColor { get; } = new SKColor(254, 152, 0);

        public static SKColor CenterCircleStrokeColor { get; } = new SKColor(255, 255, 255);

        public static float CenterCircleStrokeWidth { get; } = 4;

        /// <summary>
        /// Text sizes in device-independent units. The chart multiplies each by `DeviceScale`
        /// before use.
        /// </summary>
        public static int SegmentPercentTextSize = 15;

        public static int SegmentValueTextSize = 18;

        public static int SegmentLabelTextSize = 11;

        public static int SegmentBackSideTextSize = 18;

        public static int CenterCircleTextSize = 25;

        public static int NoTargetLabelTextSize = 13;

        public ShotDistributionChartDataGroup Group { get; set; }

        public bool ShowLabel => Group != ShotDistributionChartDataGroup.Center;

        public int ShotCount { get; set; }

        /// <summary>
        /// Returns the set label, or else looks up a resource string and caches it. It throws if
        /// both are blank, and always returns upper case.
        /// </summary>
        public override string Label
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_label))
                {
                    // For example, the group Long looks up the key
                    // "ShotDistributionChartData_Group_Long".
                    _label = Resources.Strings.ResourceManager.GetString($"{nameof(ShotDistributionChartData)}_Group_{Group}");
                }

                if (string.IsNullOrWhiteSpace(_label))
                {
                    throw new InvalidOperationException("Please set Label value or create it in string resource file.");
                }

                // `ToUpper()` uses the current culture's casing rules.
                return _label.ToUpper();
            }

            set => _label = value;
        }
    }
}
