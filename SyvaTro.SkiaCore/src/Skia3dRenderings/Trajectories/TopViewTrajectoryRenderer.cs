/*
 * Draws a top-down view of ball trajectories: flight paths are projected onto the horizontal plane
 * spanned by world X and Z, with dashed axes, distance ticks, gridlines, radar range arcs and tick
 * labels drawn around them. Draw runs the base draw first. Then, inside a plane-drawing scope, it
 * converts trajectories and tick steps into pixel-space lists (TrajectoryPaths, TickPositionXAxis,
 * TickPositionYAxis). The later drawing steps read those lists together with OriginPixelPos, so
 * the update methods must run before any drawing method in the same pass. Shadow variants are
 * drawn before the main strokes so they sit underneath, and the shared paints are recoloured on
 * each call, so every step sets the colour it needs before drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using SkiaSharp;
using SyvaTro.Graphics3D;
using SyvaTro.Graphics3D.Skia;
using MathNet.Numerics.LinearAlgebra.Double;
using SyvaTro.Api.Measures;
using SyvaTro.SkiaCore.Trajectories;

namespace SyvaTro.SkiaCore.Skia3dRenderings.Trajectories
{
    public class TopViewTrajectoryRenderer : BaseSideTopViewRenderer
    {
        /// <summary>
        /// Stroke used for the radar arcs; DrawRadarFieldOfView overwrites its Color on every arc,
        /// so only its other settings persist between calls.
        /// </summary>
        public SKPaint RadarViewRadiusPaint { get; set; } = new SKPaint { IsAntialias = true, Color = SKColors.White, StrokeWidth = 2, IsStroke = true };

        /// <summary>
        /// Whether to hide trajectories or not
        /// </summary>
        public bool HideTrajectories { get; set; }

        /// <summary>
        /// Gap in canvas units by which the distance labels under the X ticks are raised above the
        /// bottom of the clip area.
        /// </summary>
        public float DistanceValuesBottomMargin { get; set; } = 10;
        
        public override void Draw(SkiaRenderer skiaRenderer)
        {
            base.Draw(skiaRenderer);

            // Pixel positions are computed while the X–Z plane projection is active; disposing the
            // scope ends it before the axes, ticks and labels are drawn.
            using (skiaRenderer.DrawOnPlane(Vector3.Zero, Vector3.UnitX, Vector3.UnitZ))
            {
                UpdateTrajectoriesPixelPositions(skiaRenderer);
                UpdateTickPositions(skiaRenderer);
            }

            // Outside contrast mode, the shadow passes of the axes and ticks go first so the
            // normal strokes drawn next cover them.
            if (!IsContrastMode)
            {
                DrawAxis(skiaRenderer, true);
            }

            if (!IsContrastMode)
            {
                DrawTicks(skiaRenderer, true);
            }

            DrawAxis(skiaRenderer);
            DrawTicks(skiaRenderer);

            // Arcs and labels read the tick lists filled above; trajectories are drawn last so
            // they lie over the grid.
            DrawRadarFieldOfView(skiaRenderer);
            DrawTickValues(skiaRenderer);

            if (!HideTrajectories)
            {
                DrawTrajectories(skiaRenderer);
            }

            // Clearing the flag marks this view as current until something sets it again.
            NeedsUpdate = false;
        }

        /// <summary>
        /// Update pixel position of displayed trajectories
        /// </summary>
        /// <param name="skiaRendererOnPlane"></param>
        protected virtual void UpdateTrajectoriesPixelPositions(SkiaRenderer skiaRendererOnPlane)
        {
            // A fresh list is built each pass, so paths from earlier frames never accumulate; a
            // trajectory with no segments adds no path, so indexes here need not match
            // TrajectoryRenderings.Items.
            TrajectoryPaths = new List<SKPath>();

            foreach (TrajectoryRendering trajectory in TrajectoryRenderings.Items)
            {
                Vector2 pos = default;
                var path = new SKPath();

                // The carry end is the last position of the first segment; with ShowCarry set, the
                // path stops after the last ball position whose rounded time is not later than it.
                var carryEndPosition = trajectory.Segments.FirstOrDefault()?.Positions.LastOrDefault();
                if (carryEndPosition != null)
                {
                    // Times are rounded to two decimals so positions at the carry end compare as
                    // equal despite small differences: 3.456 and 3.4601 both become 3.46, so the
                    // second is still included rather than the path being cut early.
                    var lastTime = Math.Round((double)carryEndPosition.Value.Time, 2);
                    foreach (BallPosition ballPosition in trajectory.Positions)
                    {
                        var ballTime = Math.Round((double)ballPosition.Time, 2);
                        if (ShowCarry && ballTime > lastTime)
                        {
                            break;
                        }

                        // The first ball position is replaced by the world origin, so every path
                        // starts at the same point whatever that sample's coordinates are.
                        if (path.PointCount == 0)
                        {
                            // Set initial point to the origin
                            skiaRendererOnPlane.GetPixelPosition(new Vector3(0, 0, 0), out pos);
                            path.MoveTo(pos.X, pos.Y);
                        }
                        else
                        {
                            // Height (Y) is dropped and only X and Z are placed on the ground
                            // plane, which is what turns the flight into a view from above.
                            var x = (float)ballPosition.Position.X;
                            var z = (float)ballPosition.Position.Z;
                            skiaRendererOnPlane.GetPixelPosition(new Vector3(x, 0, z), out pos);
                            path.LineTo(pos.X, pos.Y);
                        }
                    }

                    TrajectoryPaths.Add(path);
                }
            }
        }

        /// <summary>
        /// Gets the region this renderer is drawing gridlines in based on the renderer
        /// </summary>
        /// <param name="renderer"></param>
        /// <returns></returns>
        public override SKRect GetRegionOfInterestWithRenderer(Renderer renderer)
        {
            // The returned rectangle spans from the projection of (MaxX, 0, MaxY) to the
            // projection of (0, 0, -MaxY), after the clamping below.
            Vector2 rawMaxXMaxYPosition = default;
            renderer.GetPixelPosition(new Vector3(0, 0, -MaxY), out rawMaxXMaxYPosition);
            Vector2 rawOriginPosition = default;
            renderer.GetPixelPosition(Vector3.Zero, out rawOriginPosition);
            Vector2 rawMaxXMinYPosition = default;
            renderer.GetPixelPosition(new Vector3(MaxX, 0, MaxY), out rawMaxXMinYPosition);
            
            var rawWidth = rawMaxXMaxYPosition.X - rawMaxXMinYPosition.X;
            var rawHeight = rawMaxXMaxYPosition.Y - rawMaxXMinYPosition.Y;
            
            var left = rawOriginPosition.X - rawWidth;
            var right = rawOriginPosition.X;

            var top = rawOriginPosition.Y - (rawHeight * 0.5f);
            var bottom = rawOriginPosition.Y + (rawHeight * 0.5f);
            
            //out-of-canvas protection            
            top = rawMaxXMinYPosition.Y > 0 ? rawMaxXMinYPosition.Y : 0;
            left = rawMaxXMinYPosition.X > 0 ? rawMaxXMinYPosition.X : 0;
            
            // Clamping keeps the rectangle inside the renderer: top and left are at least 0,
            // bottom lies between top and Height, and right lies between left and Width. For
            // example, corners at (-20, 50) and (300, 900) on an 800×600 renderer give left 0, top
            // 50, right 300 and bottom 600.
            bottom = rawMaxXMaxYPosition.Y > top ? rawMaxXMaxYPosition.Y : top;
            bottom = bottom > renderer.Height ? renderer.Height : bottom;
            
            right = rawMaxXMaxYPosition.X > left ? rawMaxXMaxYPosition.X : left;
            right = right > renderer.Width ? renderer.Width : right;

            var rect = new SKRect(left, top, right, bottom);
            // Inflating happens after clamping, so the result can extend past the canvas by
            // RegionOfInterestMargin on each side.
            rect.Inflate(this.RegionOfInterestMargin, this.RegionOfInterestMargin);
            return rect;
        }

        /// <summary>
        /// Update pixel position of ticks
        /// </summary>
        /// <param name="skiaRendererOnPlane"></param>
        protected virtual void UpdateTickPositions(SkiaRenderer skiaRendererOnPlane)
        {
            TickPositionXAxis = new List<Tick>();
            TickPositionYAxis = new List<Tick>();

            // Lateral ticks are placed every 10 units times UnitFactor. The loop increments before
            // use, so the steps run from -yBounds + 1 to yBounds - 1. With MaxY / UnitFactor = 35,
            // yBounds is 3 and the steps are -2, -1, 1 and 2, with the origin skipped.
            var yBounds = (int)Math.Floor((MaxY / UnitFactor) / 10);
            int yStepCount = -yBounds;
            while(yStepCount < yBounds - 1)
            {

                yStepCount++;
                if (yStepCount == 0) //skip the origin 0
                {
                    continue;
                }
                var yPos = yStepCount * 10 * UnitFactor;
                Vector2 ptPosition = default;
                skiaRendererOnPlane.GetPixelPosition(new Vector3(0, 0, yPos), out ptPosition);
                // The stored value is the step count, not the distance; DrawTickValues multiplies
                // it by 10 for the label.
                TickPositionYAxis.Add(new Tick(new SKPoint(ptPosition.X, ptPosition.Y), yStepCount));
            }

            // Distance ticks: steps run from 1 to the ceiling of MaxX / UnitFactor / 10, and the
            // filter below keeps multiples of 20 up to 100 and multiples of 50 above it. With MaxX
            // / UnitFactor = 165, xBounds is 17 and the kept values are 20, 40, 60, 80, 100 and
            // 150.
            var xBounds = (int)Math.Ceiling((MaxX / UnitFactor) / 10);
            int xStepCount = 0;
            while(xStepCount < xBounds)
            {
                xStepCount++;
                var value = xStepCount * 10;
                // A value is skipped only when both conditions hold, meaning it fails the rule for
                // its own range.
                if (value > 100 || value % 20 != 0) //skip non-20-level gridlines for distance < 100m
                {
                    if (value <= 100 || value % 50 != 0) //also skip non-50-level gridlines for distance > 100m
                    {
                        continue;
                    }
                }
                var xPos = value * UnitFactor;
                Vector2 ptPosition = default;
                skiaRendererOnPlane.GetPixelPosition(new Vector3(xPos, 0, 0), out ptPosition);
                // Each X tick lies on the X axis at the projected distance; its Value is again the
                // step count, for example 15 for 150.
                TickPositionXAxis.Add(new Tick(new SKPoint(ptPosition.X, ptPosition.Y), xStepCount));
            }
        }

        /// <summary>
        /// Draws the x and y axises of the top view.
        /// </summary>
        /// <param name="skiaRenderer"></param>
        protected virtual void DrawAxis(SkiaRenderer skiaRenderer, bool shadow = false)
        {
            // Both the shadow pass and contrast mode use the contrast colour at half alpha (127);
            // only the normal pass outside contrast mode uses MainColor.
            var shadowColor = MainColorContrastMode.WithAlpha(127);

            // The horizontal axis runs across the whole clip width at the origin's pixel height,
            // so it is not limited to the MaxX range.
            var xLinePositionRightX = skiaRenderer.Canvas.LocalClipBounds.Right;
            var xLinePositionLeftX = skiaRenderer.Canvas.LocalClipBounds.Left;

            float mXPositionLeft = xLinePositionLeftX + (shadow ? ShadowOffset.X : 0);
            float mYPosition = OriginPixelPos.Y + (shadow ? ShadowOffset.Y : 0);
            float mXPositionRight = xLinePositionRightX + (shadow ? ShadowOffset.X : 0);
            float mYPositionB = OriginPixelPos.Y + (shadow ? ShadowOffset.Y : 0);

            XAxisPaint.Color = shadow ? shadowColor : (IsContrastMode ? shadowColor : MainColor);
            // A new dash effect is assigned on every call: 20 units drawn and 10 skipped, starting
            // 20 into the pattern.
            XAxisPaint.PathEffect = SKPathEffect.CreateDash(new[] { 20f, 10f }, 20);
            skiaRenderer.Canvas.DrawLine(mXPositionRight, mYPosition, mXPositionLeft, mYPositionB, XAxisPaint);

            // The second line is vertical along the clip's right edge, from the canvas top (0) to
            // the clip bottom, and both of its X coordinates are that right edge. No path effect
            // is assigned to YAxisPaint here.
            var yLinePositionTopY = 0;
            var yLinePositionBottomY = skiaRenderer.Canvas.LocalClipBounds.Bottom;

            mXPositionLeft = xLinePositionRightX + (shadow ? ShadowOffset.X : 0);
            mYPosition = yLinePositionTopY + (shadow ? ShadowOffset.Y : 0);
            mXPositionRight = xLinePositionRightX + (shadow ? ShadowOffset.X : 0);
            mYPositionB = yLinePositionBottomY + (shadow ? ShadowOffset.Y : 0);

            YAxisPaint.Color = (shadow ? shadowColor : IsContrastMode ? shadowColor : MainColor);

            skiaRenderer.Canvas.DrawLine(mXPositionLeft, mYPosition, mXPositionRight, mYPositionB, YAxisPaint);
        }

        /// <summary>
        /// Sets the view and draws all trajectories
        /// </summary>
        /// <param name="skiaRenderer">skia renderer</param>
        protected virtual void DrawTrajectories(SkiaRenderer skiaRenderer)
        {
            // Nothing is drawn when no paths have been built.
            if (TrajectoryPaths == null)
            {
                return;
            }

            if (!IsContrastMode)
            {
                // Shadows are drawn from copies so that offsetting them does not move the stored
                // paths used for the main strokes below.
                var shadowPaths = TrajectoryPaths.Select(path => new SKPath(path));
                foreach (var shadowPath in shadowPaths)
                {
                    // Each copy is shifted down by one stroke width and drawn in translucent black
                    // before the main paths, so every line appears to cast a shadow beneath it.
                    shadowPath.Offset(0, TrajectoryPaint.StrokeWidth);
                    TrajectoryPaint.Color = SKColors.Black.WithAlpha(50);
                    skiaRenderer.Canvas.DrawPath(shadowPath, TrajectoryPaint);
                }
            }

            foreach (SKPath path in TrajectoryPaths)
            {
                // The colour is set again here because the shadow loop left the shared paint
                // black.
                TrajectoryPaint.Color = IsContrastMode ? MainColorContrastMode : TrajectoryColor;
                skiaRenderer.Canvas.DrawPath(path, TrajectoryPaint);
            }
        }

        /// <summary>
        /// Draws the ticks around the x and y axis
        /// </summary>
        /// <param name="skiaRenderer"></param>
        protected virtual void DrawTicks(SkiaRenderer skiaRenderer, bool shadow = false)
        {
            var shadowColor = MainColorContrastMode.WithAlpha(127);
            TickPaint.Color = shadow ? shadowColor : (IsContrastMode ? shadowColor : MainColor);
            YGridPaint.Color = shadow ? shadowColor : (IsContrastMode ? shadowColor : MainColor.WithAlpha(127));

            var minY = skiaRenderer.Canvas.LocalClipBounds.Left;
            var maxY = skiaRenderer.Canvas.LocalClipBounds.Right;
            
            var rightBounds = skiaRenderer.Canvas.LocalClipBounds.Right;
            foreach (Tick tick in TickPositionYAxis.Where(tick => tick.Point.Y < maxY && tick.Point.Y > minY))
            {
                // A short tick of TickLength is drawn inward from the clip's right edge at the
                // tick's height, meeting the vertical axis line drawn by DrawAxis.
                var mXPositionLeft = rightBounds - TickLength + (shadow ? ShadowOffset.X : 0);
                var mYPosition = tick.Point.Y + (shadow ? ShadowOffset.Y : 0);
                var mXPositionRight = rightBounds + (shadow ? ShadowOffset.X : 0);
                var mYPositionB = tick.Point.Y + (shadow ? ShadowOffset.Y : 0);
                skiaRenderer.Canvas.DrawLine(mXPositionLeft, mYPosition, mXPositionRight, mYPositionB, TickPaint);

                //Line to the left from TickPoint (gridline)
                YGridPaint.PathEffect = YGridPathEffect;
                // The gridline runs horizontally at the tick's height, from TickLength left of the
                // tick point to OriginPixelPos.X.
                mXPositionLeft = tick.Point.X - TickLength + (shadow ? ShadowOffset.X : 0);
                mYPosition = tick.Point.Y + (shadow ? ShadowOffset.Y : 0);
                mXPositionRight = OriginPixelPos.X + (shadow ? ShadowOffset.X : 0);
                mYPositionB = tick.Point.Y + (shadow ? ShadowOffset.Y : 0);
                skiaRenderer.Canvas.DrawLine(mXPositionLeft, mYPosition, mXPositionRight, mYPositionB, YGridPaint);
            }
        }

        /// <summary>
        /// Draws a 60° arc for each X tick, centred on the origin pixel, with its radius equal to
        /// the tick's horizontal pixel distance from the origin. The arcs mark distance rings
        /// within the radar's field of view. Nothing is drawn until the tick list exists.
        /// </summary>
        private void DrawRadarFieldOfView(SkiaRenderer skiaRenderer)
        {
            if (TickPositionXAxis == null)
            {
                return;
            }

            foreach (Tick tick in TickPositionXAxis)
            {
                // The radius is positive when the tick lies left of the origin, which is the side
                // the arc angles below cover.
                var radius = OriginPixelPos.X - tick.Point.X;
                
                var outerCircleLeft = OriginPixelPos.X - (radius);
                var outerCircleTop = OriginPixelPos.Y - (radius);
                var outerCircleRight = OriginPixelPos.X + (radius);
                var outerCircleBottom = OriginPixelPos.Y + (radius);
                var circleRect = new SKRect(outerCircleLeft, outerCircleTop, outerCircleRight, outerCircleBottom);
                
                // Skia measures angles in degrees clockwise from the positive x direction, so a
                // start of 150° with a 60° sweep covers 30° on either side of pointing left
                // (180°).
                var angleStart = 150;
                var angleSweep = 60;
                
                using (var arcPath = new SKPath())
                {
                    arcPath.AddArc(circleRect, angleStart, angleSweep);
                    using (var arcPathShadow = new SKPath())
                    {
                        // The rectangle is shifted only after the main arc has been added, so the
                        // main arc keeps the unshifted circle. The shadow arc, drawn first and in
                        // every mode, uses the offset circle.
                        circleRect.Offset(ShadowOffset.X, ShadowOffset.Y);
                        arcPathShadow.AddArc(circleRect, angleStart, angleSweep);
                        RadarViewRadiusPaint.Color = MainColorContrastMode.WithAlpha(127);
                        skiaRenderer.Canvas.DrawPath(arcPathShadow, RadarViewRadiusPaint);
                        
                        RadarViewRadiusPaint.Color = IsContrastMode ? MainColorContrastMode : MainColor;
                        skiaRenderer.Canvas.DrawPath(arcPath, RadarViewRadiusPaint);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the values of the ticks aroung the x and y axis
        /// </summary>
        /// <param name="skiaRenderer"></param>
        private void DrawTickValues(SkiaRenderer skiaRenderer)
        {
            var minX = skiaRenderer.Canvas.LocalClipBounds.Left;
            var maxX = skiaRenderer.Canvas.LocalClipBounds.Right;
            var minY = skiaRenderer.Canvas.LocalClipBounds.Top;
            var maxY = skiaRenderer.Canvas.LocalClipBounds.Bottom;
            
            foreach (Tick tick in TickPositionXAxis.Where(tick => tick.Point.X < maxX && tick.Point.X > minX))
            {
                // The label is the step count times 10, so a Value of 15 shows 150.
                var text = $"{tick.Value * 10}";
                SKRect bounds = new SKRect();
                TextPaint.ApplyScale(Scale);
                TextPaint.MeasureText(text, ref bounds);
                TextPaint.TextAlign = SKTextAlign.Left;

                // Subtracting the text width makes the label end at the tick's X, and the label
                // sits near the clip bottom, raised by DistanceValuesBottomMargin.
                var x = tick.Point.X - bounds.Width;
                var y = maxY - DistanceValuesBottomMargin;

                bounds.Offset(x, y);

                TextPaint.Color = MainColorContrastMode.WithAlpha(127);
                // Each label gets a half-alpha shadow at ShadowOffset before the main text, in
                // every mode.
                skiaRenderer.Canvas.DrawText(text, bounds.Left + ShadowOffset.X, bounds.Bottom + ShadowOffset.Y, TextPaint);

                TextPaint.Color = IsContrastMode ? MainColorContrastMode : MainColor;
                skiaRenderer.Canvas.DrawText(text, bounds.Left, bounds.Bottom, TextPaint);
            }

            foreach (Tick tick in TickPositionYAxis.Where(tick => tick.Point.Y < maxY && tick.Point.Y > minY))
            {
                // Abs makes labels on both sides of the centre line read the same, so steps -2 and
                // 2 both show 20.
                var text = $"{Math.Abs(tick.Value * 10)}";
                SKRect bounds = new SKRect();
                TextPaint.MeasureText(text, ref bounds);
                TextPaint.TextAlign = SKTextAlign.Left;

                var x = tick.Point.X;
                var y = tick.Point.Y;

                bounds.Offset(x, y);
                // SKAutoCanvasRestore saves the canvas and restores it on dispose, so the rotation
                // applies only to this label.
                using (new SKAutoCanvasRestore(skiaRenderer.Canvas))
                {
                    // Rotating by -90° around the label's corner turns the text to read from
                    // bottom to top along the lateral gridline.
                    skiaRenderer.Canvas.RotateDegrees(-90, bounds.Left, bounds.Bottom);
                    
                    // In the rotated frame, subtracting half the width centres the text on the
                    // tick, and the Y term moves it TickLength + 8 to the left of its anchor on
                    // screen.
                    var rotatedX = bounds.Left - (bounds.Width * 0.5f);
                    var rotatedY = bounds.Bottom - TickLength - 8;
                
                    // Because the canvas is turned, local x runs up the screen, so subtracting
                    // ShadowOffset.Y shifts the shadow down by the same amount used elsewhere.
                    var shadowX = rotatedX - ShadowOffset.Y;
                    var shadowY = rotatedY - ShadowOffset.X;
                    
                    TextPaint.Color = MainColorContrastMode.WithAlpha(127);
                    skiaRenderer.Canvas.DrawText(text, shadowX, shadowY, TextPaint);

                    TextPaint.Color = IsContrastMode ? MainColorContrastMode : MainColor;
                    skiaRenderer.Canvas.DrawText(text, rotatedX, rotatedY, TextPaint);
                }
            }
        }
    }
}
