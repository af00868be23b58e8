/*
 * Draws a golf flag marker for each range target. Each target's site location, shifted by a fixed
 * site offset, is projected to pixels, and then a foot ellipse, a rotated shadow, the pole and
 * flag with the target name, and an optional distance label are painted in that order. Every size
 * goes through one helper that multiplies by a global multiplier and divides by the view Scale.
 * Setting Targets or the distance formatter sets NeedsUpdate and raises RequestUpdate, and Draw
 * clears the flag again. Dispose releases the paints, the path and the typeface passed in.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using SkiaSharp;
using SyvaTro.AppCore.Golf.Extensions;
using SyvaTro.AppCore.Golf.Models;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Extensions;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.AppCore.Golf.Renderings
{
    public class TargetFlagRendering : ISkia3dRendering
    {
        private readonly Vector3 _siteOffset;
        private readonly SKTypeface _typeface;
        /// <summary>
        /// This paint is shared by the pole, the flag rectangle and the distance background;
        /// DrawFlag overwrites its StrokeWidth on every call.
        /// </summary>
        private readonly SKPaint _flagPaint = new SKPaint
        {
            Color = SKColors.White,
            Style = SKPaintStyle.Fill,
            IsAntialias = true,
            StrokeWidth = 3,
        };

        private readonly SKPaint _flagFootPaint = new SKPaint
        {
            Color = QuavitoColors.GreyBlack.ToSKColor(),
            Style = SKPaintStyle.Fill,
            IsAntialias = true
        };

        private readonly SKPaint _flagFootHightlightPaint = new SKPaint
        {
            Color = QuavitoColors.Grey.ToSKColor(),
            Style = SKPaintStyle.Fill,
            MaskFilter = SKMaskFilter.CreateBlur(SKBlurStyle.Normal, 0.5f)
        };

        /// <summary>
        /// DrawShadowFlag replaces this stroke width with the scaled pole shadow width before each
        /// use.
        /// </summary>
        private readonly SKPaint _flagPoleShadowPaint = new SKPaint
        {
            Color = SKColors.Black.WithAlpha(100),
            Style = SKPaintStyle.Stroke,
            IsAntialias = true,
            StrokeWidth = 2.5f,
            BlendMode = SKBlendMode.SrcOver
        };

        private readonly SKPaint _flagShadowPaint = new SKPaint
        {
            Color = SKColors.Black.WithAlpha(100),
            Style = SKPaintStyle.Fill,
            IsAntialias = true
        };

        /// <summary>
        /// The path is reset at the start of each DrawShadowFlag call, so one instance serves every
        /// target.
        /// </summary>
        private readonly SKPath _shadowFlagPath = new SKPath();
        private readonly SKPaint _textPaint;
        private bool _isDisposed;

        /// <summary>
        /// Draw enumerates this without a null check, so it must be set before the first Draw while
        /// not hidden.
        /// </summary>
        private IEnumerable<RangeTarget> _targets;
        private Func<SyvaTro.Api.Measures.Measure<SyvaTro.Api.Measures.Units.Length, SyvaTro.Api.Measures.Units.Meters>, string> _customDistanceFormatter;

        public bool Hidden { get; set; }
        public bool NeedsUpdate { get; set; }
        public float AngleInRadians { get; set; }
        public SKPoint Center { get; set; }
        public float Scale { get; set; }
        public int ZIndex { get; set; } = 1;
        public float AllComponentsScaleMultiplier { get; set; } = 1;
        /// <summary>
        /// This multiplier applies only to the foot ellipse and its highlight, on top of
        /// AllComponentsScaleMultiplier.
        /// </summary>
        public float FlagHoleScaleMultiplier { get; set; } = 1;
        public float TextSize { get; set; } = 40;
        public bool ShouldDrawDistanceText { get; set; } = true;

        public IEnumerable<RangeTarget> Targets
        {
            get => _targets;
            set
            {
                _targets = value;
                NeedsUpdate = true;
                RequestUpdate?.Invoke(this, true);
            }
        }

        /// <inheritdoc />
        public event EventHandler<bool> RequestUpdate;

        public TargetFlagRendering(Vector3 siteOffset, SKTypeface typeface)
        {
            _siteOffset = siteOffset;
            _typeface = typeface;

            // The supplied typeface is stored and later disposed by this rendering, so the caller
            // gives up ownership of it.
            _textPaint = new SKPaint
            {
                Color = QuavitoColors.GreyBlack.ToSKColor(),
                TextAlign = SKTextAlign.Center,
                SubpixelText = true,
                IsAntialias = true,
                Typeface = _typeface,
                IsVerticalText = false
            };
        }

        /// <inheritdoc />
        public void Draw(SkiaRenderer skiaRenderer)
        {
            if (Hidden)
            {
                return;
            }

            // Text size is recomputed on every draw because Scale can change; for example,
            // TextSize 40 with multiplier 1 and Scale 2 gives 20.
            _textPaint.TextSize = GetScaledPixels(TextSize);

            Vector2 pixelPos = default;

            foreach (var target in _targets)
            {
                var worldPosition = target.Target.SiteLocation.ToVector() + _siteOffset;

                // The projected position is written into pixelPos and used as the foot point for
                // all four drawing steps.
                skiaRenderer.GetPixelPosition(worldPosition, out pixelPos, true);

                var canvas = skiaRenderer.Canvas;

                // Later steps paint over earlier ones, so the foot lies under the shadow, the flag
                // and the label.
                DrawFlagFoot(pixelPos, canvas);
                DrawShadowFlag(pixelPos, canvas);
                DrawFlag(target, pixelPos, canvas);
                DrawDistanceMarker(target, pixelPos, canvas);
            }

            // The flag is cleared only when the targets were actually drawn; a hidden rendering
            // returns earlier and leaves it set.
            NeedsUpdate = false;
        }

        private void DrawFlagFoot(Vector2 pixelPos, SKCanvas canvas)
        {
            // These are half-extents around the foot point; at scale 1 they give a 40 by 28
            // ellipse, and the highlight half-width is 26.
            var footHorizontal = GetScaledPixels(20 * FlagHoleScaleMultiplier);
            var footVertical = GetScaledPixels(14 * FlagHoleScaleMultiplier);
            var footHighlightHorintal = GetScaledPixels(26 * FlagHoleScaleMultiplier);

            var shadowRect = new SKRect(pixelPos.X - footHorizontal, pixelPos.Y - footVertical,
                pixelPos.X + footHorizontal, pixelPos.Y + footVertical);

            canvas.Save();

            // A rounded rect whose radii equal its half-extents is the ellipse itself, so the
            // wider highlight oval drawn next is clipped to the foot.
            var rect = new SKRoundRect(shadowRect, footHorizontal, footVertical);
            canvas.ClipRoundRect(rect, SKClipOperation.Intersect);
            canvas.DrawOval(shadowRect, _flagFootPaint);

            // The highlight oval starts at the foot centre and reaches downward, so only the lower
            // half of the clipped foot is lightened.
            var footHighlightRect = new SKRect(pixelPos.X - footHighlightHorintal, pixelPos.Y,
                pixelPos.X + footHighlightHorintal, pixelPos.Y + footHighlightHorintal * 2);
            canvas.DrawOval(footHighlightRect, _flagFootHightlightPaint);

            canvas.Restore();
        }

        private void DrawShadowFlag(Vector2 pixelPos, SKCanvas canvas)
        {
            // The shadow is made of the pole line and the flag path.
            var poleShadowWidth = GetScaledPixels(5);  // Width of pole shadow in pixels.
            var poleShadowHeight = GetScaledPixels(60); // Height of pole shadow in pixels.
            var shadowFlagOffsetY = GetScaledPixels(100);
            var shadowFlagHeight = GetScaledPixels(40);
            var shadowFlagOffsetMidY = GetScaledPixels(90);
            var shadowOffsetMidBottomY = GetScaledPixels(50);

            canvas.Save();
            // The shadow is rotated 40 degrees counter-clockwise about the foot point, and Save
            // and Restore keep that rotation away from later draws.
            canvas.RotateDegrees(-40, pixelPos.X, pixelPos.Y);

            // Pole line.
            _flagPoleShadowPaint.StrokeWidth = poleShadowWidth;
            canvas.DrawLine(new SKPoint(pixelPos.X, pixelPos.Y - poleShadowWidth), 
                new SKPoint(pixelPos.X, pixelPos.Y - poleShadowHeight),
                _flagPoleShadowPaint);

            _shadowFlagPath.Reset();
            // At scale 1 the quad runs from the pole at 100 up, out to 40 right at 90 and 50 up,
            // and back to the pole at 60 up.
            _shadowFlagPath.MoveTo(new SKPoint(pixelPos.X - _flagPoleShadowPaint.StrokeWidth /2, 
                pixelPos.Y - shadowFlagOffsetY));
            _shadowFlagPath.LineTo(new SKPoint(pixelPos.X + shadowFlagHeight, 
                pixelPos.Y - shadowFlagOffsetMidY));
            _shadowFlagPath.LineTo(new SKPoint(pixelPos.X + shadowFlagHeight, 
                pixelPos.Y - shadowOffsetMidBottomY));
            _shadowFlagPath.LineTo(new SKPoint(pixelPos.X - _flagPoleShadowPaint.StrokeWidth / 2, 
                pixelPos.Y - poleShadowHeight));
            _shadowFlagPath.Close();

            // Draw flag's shadow.
            canvas.DrawPath(_shadowFlagPath, _flagShadowPaint);

            canvas.Restore();
        }

        private void DrawFlag(RangeTarget target, Vector2 pixelPos, SKCanvas canvas)
        {
            var cornerRadius = GetScaledPixels(3);
            var poleHeight = GetScaledPixels(140);
            var flagWidth = GetScaledPixels(60);
            var flagHeight = GetScaledPixels(90);

            // In Skia, DrawLine always strokes, so this width sets the pole thickness, while the
            // Fill style still fills the flag rectangle.
            _flagPaint.StrokeWidth = GetScaledPixels(6);

            canvas.DrawLine(new SKPoint(pixelPos.X, pixelPos.Y), new SKPoint(pixelPos.X, pixelPos.Y - poleHeight), _flagPaint);

            // The flag spans from the pole top at 140 down to 90 above the foot and is 60 wide at
            // scale 1, which makes it 50 tall.
            var flagRect = new SKRect(pixelPos.X, pixelPos.Y - poleHeight, pixelPos.X + flagWidth, pixelPos.Y - flagHeight);
            var rect = new SKRoundRect(flagRect, cornerRadius, cornerRadius);
            canvas.DrawRoundRect(rect, _flagPaint);

            // The baseline is moved down by half the text size so the name sits roughly at the
            // flag's centre.
            canvas.DrawText(target.Target.Name, rect.Rect.MidX, rect.Rect.MidY + _textPaint.TextSize / 2, _textPaint);
        }


        public Func<SyvaTro.Api.Measures.Measure<SyvaTro.Api.Measures.Units.Length,
            SyvaTro.Api.Measures.Units.Meters>, string> CustomDistanceFormatter
        {
            get => _customDistanceFormatter;
            set
            {
                _customDistanceFormatter = value;
                NeedsUpdate = true;
                RequestUpdate?.Invoke(this, true);
            }
        }

        private void DrawDistanceMarker(RangeTarget target, Vector2 pixelPos, SKCanvas canvas)
        {
            if (!ShouldDrawDistanceText)
            {
                return;
            }

            // Without a formatter, the distance is rounded to whole metres and followed by " m".
            var text = CustomDistanceFormatter == null 
                ? $"{target.DistanceToBay:0} m"
                : CustomDistanceFormatter(target.DistanceToBay);

            var textSidePadding = 33f;
            var textWidth = _textPaint.MeasureText(text);
            // The measured text width and 33 of padding on each side are summed and then passed
            // through GetScaledPixels together.
            var fullMarkerWidth = GetScaledPixels(textWidth + textSidePadding + textSidePadding);
            var cornerRadius = GetScaledPixels(10);
            // TextSize was already scaled in Draw, so the height is simply 1.5 times the drawn
            // text size.
            var fullMarkerHeight = _textPaint.TextSize * 1.5f;

            
            // The label starts 30 scaled pixels to the right of the foot and is centred vertically
            // on it.
            var background = SKRect.Create(
                pixelPos.X + GetScaledPixels(30),
                pixelPos.Y - fullMarkerHeight / 2,
                fullMarkerWidth,
                fullMarkerHeight);

            canvas.DrawRoundRect(background, cornerRadius, cornerRadius, _flagPaint);
            canvas.DrawText(text, background.MidX, background.MidY + _textPaint.TextSize / 2 - GetScaledPixels(4), _textPaint);
        }

      
        /// <summary>
        /// For example, 20 with a multiplier of 1.5 and Scale 3 gives 10; a Scale of zero yields
        /// infinity through float division rather than an exception.
        /// </summary>
        private float GetScaledPixels(float pixels)
        {
            return pixels * AllComponentsScaleMultiplier / Scale;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Repeated calls return here, so each resource is disposed at most once.
            if (_isDisposed)
            {
                return;
            }

            _typeface?.Dispose();
            _flagPaint?.Dispose();
            _flagFootPaint?.Dispose();
            _flagFootHightlightPaint?.Dispose();
            _flagPoleShadowPaint?.Dispose();
            _flagShadowPaint?.Dispose();
            _shadowFlagPath?.Dispose();
            _textPaint?.Dispose();
           
            _isDisposed = true;
        }
    }
}
