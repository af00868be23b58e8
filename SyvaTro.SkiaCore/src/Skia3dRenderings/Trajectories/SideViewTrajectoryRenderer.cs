/*
 * Draws a 2D side-view chart of the trajectories: forward distance on X, height on Y. Inside a
 * projection onto the XY plane, Draw turns trajectory positions into pixel paths and turns axis
 * steps into tick points, storing both in TrajectoryPaths and TickPositionXAxis/YAxis. It then
 * draws with those pixel values: axes and ticks, first as offset shadows and then in the main
 * color, followed by tick labels and trajectories. Computing the pixel data must come first,
 * because every drawing method reads it. Contrast mode skips the shadow passes and uses the
 * contrast color.
 */
using System.Collections.Generic;
using System.Numerics;
using SkiaSharp;
using SyvaTro.AppCore.Extensions.EventTimeline.Invokers;
using SyvaTro.AppCore.Extensions.EventTimeline.Lanes;
using SyvaTro.Graphics3D;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Helper;
using System.Linq;
using System;
using SyvaTro.Api.Measures;

namespace SyvaTro.SkiaCore.Skia3dRenderings.Trajectories
{
    public class SideViewTrajectoryRenderer : BaseSideTopViewRenderer
    {
        /// <summary>
        /// Pixel conversion happens only inside the DrawOnPlane scope, which projects points on the
        /// plane spanned by X and Y at z = 0. Drawing happens afterwards, in plain pixel
        /// coordinates.
        /// </summary>
        public override void Draw(SkiaRenderer skiaRenderer)
        {
            base.Draw(skiaRenderer);

            using (skiaRenderer.DrawOnPlane(Vector3.Zero, Vector3.UnitX, Vector3.UnitY))
            {
                UpdateTrajectoriesPixelPositions(skiaRenderer);
                UpdateTickPositions(skiaRenderer);
            }
                    

            // Shadow passes go first so the main axes and ticks are painted over them.
            if (!IsContrastMode)
                DrawAxis(skiaRenderer, true);
            if (!IsContrastMode)
                DrawTicks(skiaRenderer, true);
            
            DrawAxis(skiaRenderer);
            DrawTicks(skiaRenderer);
            DrawTickValues(skiaRenderer);
            DrawTrajectories(skiaRenderer);

            NeedsUpdate = false;
        }

        /// <summary>
        /// The paths are rebuilt from scratch each frame. A trajectory whose first segment has no
        /// positions is skipped. With ShowCarry, the walk stops after the first segment's last
        /// time; times are compared rounded to two decimals, so with an end at 3.456, a point at
        /// 3.459 (both 3.46) is still drawn.
        /// </summary>
        protected virtual void UpdateTrajectoriesPixelPositions(SkiaRenderer skiaRendererOnPlane)
        {
            TrajectoryPaths = new List<SKPath>();

            foreach (var trajectoryRendering in TrajectoryRenderings.Items)
            {
                var skPath = new SKPath();
                var endPos = trajectoryRendering.Segments.FirstOrDefault()?.Positions.LastOrDefault();
                if (endPos.HasValue)
                {
                    var timeRounded = Math.Round((double)endPos.Value.Time, 2);
                    foreach (var position in trajectoryRendering.Positions)
                    {
                        var currentPosTime = Math.Round((double)position.Time, 2);
                        if (ShowCarry && currentPosTime > timeRounded)
                            break;

                        // The path always starts at the pixel origin rather than at the first
                        // sample's own coordinates, so every curve begins at the corner of the
                        // axes.
                        if (skPath.PointCount == 0)
                        {
                            // First point
                            skiaRendererOnPlane.GetPixelPosition(new Vector3(0, 0, 0), out Vector2 pixelPosition);
                            skPath.MoveTo(pixelPosition.X, pixelPosition.Y);
                        }
                        else
                        {
                            var x = (float)position.Position.X;
                            var y = (float)position.Position.Y;
                            skiaRendererOnPlane.GetPixelPosition(new Vector3(x, y, 0), out Vector2 pixelPosition);
                            skPath.LineTo(pixelPosition.X, pixelPosition.Y);
                        }
                    }

                    TrajectoryPaths.Add(skPath);
                }
            }
        }

        /// <summary>
        /// The region spans the projected origin and the projected (MaxX, MaxY) corner, with
        /// negative far-corner values clamped to 0. Example: origin at (580, 400) and corner at
        /// (30, 20) give left 30, bottom 20, right 580, top 400. The rectangle is then grown by
        /// RegionOfInterestMargin on every side.
        /// </summary>
        public override SKRect GetRegionOfInterestWithRenderer(Renderer renderer)
        {
            renderer.GetPixelPosition(new Vector3(0, 0, 0), out Vector2 originPos);
            renderer.GetPixelPosition(new Vector3(MaxX, MaxY, 0), out Vector2 end);

            var bottom = end.Y > 0 ? end.Y : 0;
            var left = end.X > 0 ? end.X : 0;
            var top = originPos.Y > bottom ? originPos.Y : bottom;
            var right = originPos.X > left ? originPos.X : left;

            var rect = new SKRect(left, bottom, right, top);
            rect.Inflate(RegionOfInterestMargin, RegionOfInterestMargin);
            return rect;
        }

        /// <summary>
        /// The lists are rebuilt each frame. A tick stores its step number, not its label: the Y
        /// axis gets one tick per 10 units up to floor(MaxY/UnitFactor/10), so a MaxY of 35 units
        /// gives steps 1, 2 and 3.
        /// </summary>
        protected virtual void UpdateTickPositions(SkiaRenderer skiaRendererOnPlane)
        {
            //Update positions for x axis ticks
            TickPositionXAxis = new List<Tick>();
            TickPositionYAxis = new List<Tick>();

            var stepCount = Math.Floor((MaxY / UnitFactor) / 10);
            var value = 0;
            while (value < stepCount)
            {
                value += 1;
                var y = value * 10 * UnitFactor;
                skiaRendererOnPlane.GetPixelPosition(new Vector3(0, y, 0), out Vector2 point);
                TickPositionYAxis.Add(new Tick(new SKPoint(point.X, point.Y), value));
            }

            // X rounds up, so MaxX at 170 units walks steps 1–17, but only 20, 40, 60, 80, 100 and
            // 150 pass the filter.
            stepCount = Math.Ceiling((MaxX / UnitFactor) / 10);
            value = 0;
            while (value < stepCount)
            {
                value += 1;
                var currentValue = value * 10;

                // && binds tighter than ||, so the test reads: up to 100 keep multiples of 20,
                // above 100 keep multiples of 50.
                if (currentValue <= 100 && currentValue % 20 == 0 || currentValue > 100 && currentValue % 50 == 0)
                {
                    var valueX = currentValue * UnitFactor;
                    skiaRendererOnPlane.GetPixelPosition(new Vector3(valueX, 0, 0), out Vector2 point);
                    TickPositionXAxis.Add(new Tick(new SKPoint(point.X, point.Y), value));
                }
            }
        }

        /// <summary>
        /// The X axis runs from the origin to pixel x = 0, and the Y axis runs from the origin to
        /// pixel y = 0. A shadow pass shifts both lines by ShadowOffset and uses the half-alpha
        /// contrast color, which the main pass in contrast mode also uses.
        /// </summary>
        protected virtual void DrawAxis(SkiaRenderer skiaRenderer, bool shadow = false)
        {
            var shadowColor = MainColorContrastMode.WithAlpha(127);

            // X axis
            var startX = OriginPixelPos.X + (shadow ? ShadowOffset.X : 0);
            var startY = OriginPixelPos.Y + (shadow ? ShadowOffset.Y : 0);
            var endX = 0 + (shadow ? ShadowOffset.X : 0);
            var endY = OriginPixelPos.Y + (shadow ? ShadowOffset.Y : 0);
            XAxisPaint.Color = shadow ? shadowColor : (IsContrastMode ? shadowColor : MainColor);
            skiaRenderer.Canvas.DrawLine(startX, startY, endX, endY, XAxisPaint);

            // Y axis
            startX = OriginPixelPos.X + (shadow ? ShadowOffset.X : 0);
            startY = OriginPixelPos.Y + (shadow ? ShadowOffset.Y : 0);
            endX = OriginPixelPos.X + (shadow ? ShadowOffset.X : 0);
            endY = 0 + (shadow ? ShadowOffset.Y : 0);
            YAxisPaint.Color = shadow ? shadowColor : (IsContrastMode ? shadowColor : MainColor);
            skiaRenderer.Canvas.DrawLine(startX, startY, endX, endY, YAxisPaint);
        }

        /// <summary>
        /// Shadows are drawn at the computed position in faint black. The main pass then lifts each
        /// path up by one stroke width, so the shadow shows beneath the line.
        /// </summary>
        protected virtual void DrawTrajectories(SkiaRenderer skiaRenderer)
        {
            if (TrajectoryPaths == null)
                return;

            if (!IsContrastMode)
            {
                foreach (var trajectoryPath in TrajectoryPaths)
                {
                    TrajectoryPaint.Color = SKColors.Black.WithAlpha(50);
                    skiaRenderer.Canvas.DrawPath(trajectoryPath, TrajectoryPaint);
                }
            }

            foreach (var trajectoryPath in TrajectoryPaths)
            {
                // Offset changes the path itself; this does not pile up across frames only because
                // UpdateTrajectoriesPixelPositions builds new paths on every Draw.
                trajectoryPath.Offset(0, -TrajectoryPaint.StrokeWidth);
                TrajectoryPaint.Color = IsContrastMode ? MainColorContrastMode : TrajectoryColor;
                skiaRenderer.Canvas.DrawPath(trajectoryPath, TrajectoryPaint);
            }
        }

        /// <summary>
        /// Ticks lying outside the current clip bounds, or exactly on their edge, are skipped. X
        /// ticks rise TickLength above the axis point; Y ticks extend TickLength to its left.
        /// </summary>
        protected virtual void DrawTicks(SkiaRenderer skiaRenderer, bool shadow = false)
        {
            var shadowColor = MainColorContrastMode.WithAlpha(127);
            TickPaint.Color = shadow
                ? shadowColor
                : (IsContrastMode ? shadowColor : MainColor);
            YGridPaint.Color = shadow
                ? shadowColor
                : (IsContrastMode ? shadowColor : MainColor.WithAlpha(127));


            //Draw X axis ticks
            var minX = skiaRenderer.Canvas.LocalClipBounds.Left;
            var maxX = skiaRenderer.Canvas.LocalClipBounds.Right;
            foreach (var tick in TickPositionXAxis.Where(tick => tick.Point.X < maxX && tick.Point.X > minX))
            {
                var startX = tick.Point.X + (shadow ? ShadowOffset.X : 0);
                var startY = tick.Point.Y - TickLength + (shadow ? ShadowOffset.Y : 0);
                var endX = tick.Point.X + (shadow ? ShadowOffset.X : 0);
                var endY = tick.Point.Y + (shadow ? ShadowOffset.Y : 0);

                skiaRenderer.Canvas.DrawLine(startX, startY, endX, endY, TickPaint);
            }


            //Draw Y axis ticks
            var minY = skiaRenderer.Canvas.LocalClipBounds.Top;
            var maxY = skiaRenderer.Canvas.LocalClipBounds.Bottom;
            foreach (var tick in TickPositionYAxis.Where(tick => tick.Point.Y < maxY && tick.Point.Y > minY))
            {
                var startX = tick.Point.X - TickLength + (shadow ? ShadowOffset.X : 0);
                var startY = tick.Point.Y + (shadow ? ShadowOffset.Y : 0);
                var endX = tick.Point.X + (shadow ? ShadowOffset.X : 0);
                var endY = tick.Point.Y + (shadow ? ShadowOffset.Y : 0);

                skiaRenderer.Canvas.DrawLine(startX, startY, endX, endY, TickPaint);

                YGridPaint.PathEffect = YGridPathEffect;
                startX = tick.Point.X - TickLength + (shadow ? ShadowOffset.X : 0);
                startY = tick.Point.Y + (shadow ? ShadowOffset.Y : 0);
                // Y ticks were projected at x = 0, so when a tick's pixel X equals the origin's,
                // endX becomes 0 and the dashed grid line reaches the left edge.
                endX = tick.Point.X - OriginPixelPos.X + (shadow ? ShadowOffset.X : 0);
                endY = tick.Point.Y + (shadow ? ShadowOffset.Y : 0);


                skiaRenderer.Canvas.DrawLine(startX, startY, endX, endY, YGridPaint);
            }
        }

        
        /// <summary>
        /// Labels show Value × 10. Each is drawn twice, first as a half-alpha shadow at
        /// ShadowOffset and then in the main color; unlike the axes, the shadow is drawn in
        /// contrast mode too.
        /// </summary>
        private void DrawTickValues(SkiaRenderer skiaRenderer)
        {
            //Draw X axis ticks
            var minX = skiaRenderer.Canvas.LocalClipBounds.Left;
            var maxX = skiaRenderer.Canvas.LocalClipBounds.Right;
            foreach (var tick in TickPositionXAxis.Where(tick => tick.Point.X < maxX && tick.Point.X > minX))
            {
                var text = $"{tick.Value * 10}";

                SKRect textBounds = default;
                // Since ApplyScale restores before dividing, calling it once per X tick keeps the
                // size steady. The Y labels below make no such call and use the size as left here.
                TextPaint.ApplyScale(Scale);
                TextPaint.MeasureText(text, ref textBounds);

                TextPaint.TextAlign = SKTextAlign.Center;

                // The measured bounds are moved 10 px left of and above the tick, and the text is
                // drawn from their left-bottom corner.
                var x = tick.Point.X - 10;
                var y = tick.Point.Y - 10;
                textBounds.Offset(x, y);

                var drawX = textBounds.Left + ShadowOffset.X;
                var drawY = textBounds.Bottom + ShadowOffset.Y;
                TextPaint.Color = MainColorContrastMode.WithAlpha(127);
                skiaRenderer.Canvas.DrawText(text, drawX, drawY, TextPaint);

                drawX = textBounds.Left;
                drawY = textBounds.Bottom;
                TextPaint.Color = IsContrastMode ? MainColorContrastMode : MainColor ;
                skiaRenderer.Canvas.DrawText(text, drawX, drawY, TextPaint);

            }


            //Draw Y axis ticks
            var minY = skiaRenderer.Canvas.LocalClipBounds.Top;
            var maxY = skiaRenderer.Canvas.LocalClipBounds.Bottom;
            foreach (var tick in TickPositionYAxis.Where(tick => tick.Point.Y < maxY && tick.Point.Y > minY))
            {
                var text = $"{Math.Abs(tick.Value * 10)}";

                SKRect textBounds = default;
                TextPaint.MeasureText(text, ref textBounds);

                TextPaint.TextAlign = SKTextAlign.Left;
               

                // Y labels are left-aligned, starting TickLength to the left of the axis point and
                // 10 px above it.
                var x = tick.Point.X - TickLength;
                var y = tick.Point.Y - 10;
                textBounds.Offset(x, y);

                TextPaint.Color = MainColorContrastMode.WithAlpha(127);
                var drawX = textBounds.Left + ShadowOffset.X;
                var drawY = textBounds.Bottom + ShadowOffset.Y;
                skiaRenderer.Canvas.DrawText(text, drawX, drawY, TextPaint);

                TextPaint.Color = IsContrastMode ? MainColorContrastMode : MainColor;
                drawX = textBounds.Left;
                drawY = textBounds.Bottom;
                skiaRenderer.Canvas.DrawText(text, drawX, drawY, TextPaint);
            }
        }
    }
}
