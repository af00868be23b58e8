/*
 * Turns a list of timed ball positions into filled screen-space bands for the trajectory and its
 * ground shadow, and draws them with SkiaSharp. UpdatePath keeps the positions reached by the
 * given time progress that lie inside the optional StartAt and EndAt X bounds. It projects each
 * one twice, offset by plus and minus the width along Z, and closes each outline by walking one
 * edge forwards and the other backwards. The trajectory band splits into a foreground and a
 * background path where the projected Y first increases. DrawTrajectory and DrawShadow share the
 * same cached paths, and DrawPath fills them, optionally with a fading gradient.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Numerics;
using SyvaTro.Api.Devices.Camera;
using SyvaTro.Api.Measures;
using SyvaTro.SkiaCore.Projections;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Helper;
using SkiaSharp;

namespace SyvaTro.SkiaCore.Trajectories
{
    public class TrajectorySegment
    {
        /// <summary>
        /// When true, DrawPath skips the gradient shaders and fills with flat colour.
        /// </summary>
        private readonly bool _shouldHideGradient;
        public string SegmentKind { get; set; } = "Flight"; // "Flight" | "Roll"
        
        public ImmutableArray<BallPosition> Positions { get; private set; } = ImmutableArray<BallPosition>.Empty;
        
        public Vector3? StartAt { get; set; } = null;
        public Vector3? EndAt { get; set; } = null;
        
        /// <summary>
        /// When set, the shadow lies at this fixed Y instead of the height interpolated between
        /// _shadowStartHeight and _shadowLandingHeight.
        /// </summary>
        public float? ConstantShadowY { get; set; } = null;

        readonly SKPath _trajectoryForegroundPath;
        readonly SKPath _trajectoryBackgroundPath;
        /// <summary>
        /// Scratch edge built from the minus-width side alongside whichever trajectory path is
        /// open; it is appended in reverse to close that path.
        /// </summary>
        readonly SKPath _trajectoryTempOuterPath;
        readonly SKPath _shadowPath;
        readonly SKPath _shadowTempOuterPath;
        
        readonly SKPaint _backgroundPaint;
        readonly SKPaint _segmentPaint;
        readonly SKPaint _shadowPaint;

        /// <summary>
        /// Taken from the first position's Y and from the override or the last position's Y;
        /// AddToShadowPath interpolates between them.
        /// </summary>
        float _shadowStartHeight;
        float _shadowLandingHeight;
        private bool _isDisposed;

        /// <summary>
        /// A null or empty list leaves Positions empty and the shadow heights at zero, and the
        /// IProjection draw overloads then return early.
        /// </summary>
        public TrajectorySegment(IEnumerable<BallPosition> positions, float? shadowLandingHeight = null, bool shouldHideGradient = false) : this(shouldHideGradient)
        {
            if (positions == null) return;
            Positions = Positions.AddRange(positions);
            if (Positions.Length < 1) return;
            UpdateShadowHeights(shadowLandingHeight);
        }

        public TrajectorySegment(bool shouldHideGradient)
        {
            _shouldHideGradient = shouldHideGradient;
            _trajectoryForegroundPath = new SKPath();
            _trajectoryBackgroundPath = new SKPath();
            _trajectoryTempOuterPath = new SKPath();
            _shadowPath = new SKPath();
            _shadowTempOuterPath = new SKPath();

            _backgroundPaint = new SKPaint()
            {
                IsStroke = false,
                IsAntialias = true
            };

            _segmentPaint = new SKPaint()
            {
                IsStroke = false,
                IsAntialias = true
            };

            _shadowPaint = new SKPaint()
            {
                Color = SKColors.Black.WithAlpha(123),
                IsStroke = false
            };
        }

        private void UpdateShadowHeights(float? shadowLandingHeight = null)
        {
            if (Positions.Length < 1) return;
            _shadowStartHeight = (float) Positions.First().Position.Y.Value;
            _shadowLandingHeight = shadowLandingHeight ?? (float) Positions.Last().Position.Y.Value;
        }
        
        /// <summary>
        /// Ends this segment at the first position of the next one when the next starts later than
        /// this one ends, so no gap shows between their bands. Segments that already share the
        /// boundary point are left as they are.
        /// </summary>
        public void ConnectSegment(TrajectorySegment next)
        {
            if (Positions.Length < 1 || next.Positions.Length < 1) return;
            // Times are compared through Value, so both boundary positions must carry a time.
            if (next.Positions.First().Time.Value <= Positions.Last().Time.Value) return;

            // ImmutableArray.Add returns a new array, so Positions is reassigned; the shadow
            // heights set by the constructor are not recomputed for the added point.
            Positions = Positions.Add(next.Positions.First());
        }

        public void DrawTrajectory(SkiaRenderer skiaRenderer, double progress, SKColor trajectoryColor, bool pathNeedsUpdate, float trajectoryWidth)
        {
            // With pathNeedsUpdate false, the paths from the previous UpdatePath are redrawn
            // unchanged, even if the renderer's view has changed since.
            if (pathNeedsUpdate) UpdatePath(new TransformFromSkiaRenderer(skiaRenderer), progress, trajectoryWidth);
            DrawPath(skiaRenderer.Canvas, trajectoryColor);
        }

        public void DrawTrajectory(IProjection projection, SKCanvas canvas, double progress, SKColor trajectoryColor, bool pathNeedsUpdate, float trajectoryWidth)
        {
            if(Positions.Length < 1) return;
            
            // The projection maps into a pixel area the size of the canvas's device clip bounds.
            if (pathNeedsUpdate) UpdatePath(new TransformFromProjection(projection, canvas.DeviceClipBounds.Size), progress, trajectoryWidth);
            DrawPath(canvas, trajectoryColor);
        }
        
        public void DrawShadow(SkiaRenderer skiaRenderer, double progress, SKColor trajectoryColor, float trajectoryWidth)
        {
            // Always rebuilds, and the rebuild also replaces the trajectory paths, so a later
            // DrawTrajectory with pathNeedsUpdate false draws the band from this rebuild.
            UpdatePath(new TransformFromSkiaRenderer(skiaRenderer), progress, trajectoryWidth);
            DrawPath(skiaRenderer.Canvas, trajectoryColor, true);
        }

        public void DrawShadow(IProjection projection, SKCanvas canvas, double progress, SKColor trajectoryColor, float trajectoryWidth)
        {
            if(Positions.Length < 1) return;
            
            UpdatePath(new TransformFromProjection(projection, canvas.DeviceClipBounds.Size), progress, trajectoryWidth);
            DrawPath(canvas, trajectoryColor, true);
        }

        void DrawPath(SKCanvas canvas, SKColor trajectoryColor, bool shadow = false)
        {
            // Both paths are built in the same pass, so an empty one means there is nothing to
            // draw.
            if (_trajectoryForegroundPath.IsEmpty || _shadowPath.IsEmpty) return;
            
            _backgroundPaint.Color = trajectoryColor.WithAlpha(200);
            _segmentPaint.Color = trajectoryColor.WithAlpha(200);

            if(!_shouldHideGradient && SegmentKind == "Flight") // roll segments don't need gradient
            {
                // The gradient reads points up to index 2; with fewer points the whole call
                // returns without drawing, not even in flat colour.
                if (_trajectoryForegroundPath.PointCount < 2) return;
                if (_shadowPath.PointCount < 3) return;

                // The gradient runs from the third outline point, or the last one if there are
                // fewer, back to the first: alpha 200 there, fading to 25 at the segment start,
                // with Clamp holding those values beyond both ends.
                int middlePointIndex = Math.Min(2, _trajectoryForegroundPath.PointCount - 1);
                
                _segmentPaint.Shader = SKShader.CreateLinearGradient(
                    new SKPoint(_trajectoryForegroundPath[middlePointIndex].X, _trajectoryForegroundPath[middlePointIndex].Y),
                    new SKPoint(_trajectoryForegroundPath[0].X, _trajectoryForegroundPath[0].Y),
                    GradientColors(trajectoryColor),
                    new float[]{0f, 1f},
                    SKShaderTileMode.Clamp
                );
                
                // Uses the shadow paint's own colour with its alpha replaced by 200 and 25, from
                // shadow point 2 back to point 0.
                _shadowPaint.Shader = SKShader.CreateLinearGradient(
                    new SKPoint(_shadowPath[2].X, _shadowPath[2].Y),
                    new SKPoint(_shadowPath[0].X, _shadowPath[0].Y),
                    GradientColors(_shadowPaint.Color),
                    new float[]{0f, 1f},
                    SKShaderTileMode.Clamp
                );
            }
            
            // The shadow flag picks which half is drawn: the band paths when false, the shadow
            // path when true, never both in one call.
            if(!shadow) canvas.DrawPath(_trajectoryBackgroundPath, _backgroundPaint);
            if(!shadow) canvas.DrawPath(_trajectoryForegroundPath, _segmentPaint);

            // Roll segments get no shadow, so a shadow call on a roll segment draws nothing.
            if (SegmentKind == "Roll") return;

            // The shadow is filled and then outlined with a 1 pixel stroke in the same paint;
            // IsStroke stays true after the call and is set back to fill here on the next shadow
            // draw.
            _shadowPaint.IsStroke = false;
            if(shadow) canvas.DrawPath(_shadowPath, _shadowPaint);
            _shadowPaint.IsStroke = true;
            _shadowPaint.StrokeWidth = 1f;
            if(shadow) canvas.DrawPath(_shadowPath, _shadowPaint);
        }

        void UpdatePath(IPixelPositionTransformer ppt, double progress, float trajectoryWidth)
        {
            _trajectoryForegroundPath.Reset();
            _trajectoryBackgroundPath.Reset();
            _trajectoryTempOuterPath.Reset();

            _shadowPath.Reset();
            _shadowTempOuterPath.Reset();
            
            var ponits = new List<BallPosition>();
            
            double currentTime = default;
            int index = default;
            // currentTime holds the time of the last position read, so the first position at or
            // past progress is also taken. With times 0, 0.1 and 0.2 and a progress of 0.15, all
            // three are taken before 0.2 stops the loop. A progress of 0 or less reads nothing.
            while (currentTime < progress && index < Positions.Length)
            {
                currentTime = Positions[index].Time.Value;
                // Positions outside the StartAt and EndAt X bounds are skipped, but their time
                // still counts toward the progress check above.
                if(StartAt.HasValue && Positions[index].Position.X.Value < StartAt.Value.X)
                {
                    index++;
                    continue;
                }
                
                if (EndAt.HasValue && Positions[index].Position.X.Value > EndAt.Value.X)
                {
                    index++;
                    continue;
                }
                
                ponits.Add(Positions[index++]);
            }

            index = 0;
            
            // Outer-edge pixel of the previous kept position, which the foreground/background
            // split compares against.
            Vector2? previousPixelPosition = null;
            bool foregroundPathClosed = false;
            
            foreach (var item in ponits)
            {
                // Both outputs feed the next iteration; once the foreground is closed it stays
                // closed for all remaining points.
                AddToTrajectoryPaths(ppt, trajectoryWidth, item, previousPixelPosition, foregroundPathClosed, out previousPixelPosition, out foregroundPathClosed);
                AddToShadowPath(index, ponits.Count, ppt, item, trajectoryWidth);
                
                index++;
            }
            
            // Each scratch edge is joined onto its path only after every point has been added,
            // which closes the outlines.
            CloseTrajectoryPath(_trajectoryTempOuterPath);
            CloseShadowPath(_shadowTempOuterPath);
        }
        
        void CloseShadowPath(SKPath outerPath)
        {
            AddPathReversed(_shadowPath, outerPath);
            _shadowPath.Close();
        }
        
        void CloseTrajectoryPath(SKPath outerPath)
        {
            // If Y never increased, the background path was never started and the foreground is
            // still open, so the foreground is the path closed here; otherwise it was already
            // closed at the split.
            if (_trajectoryBackgroundPath.PointCount <= 0)
            {
                AddPathReversed(_trajectoryForegroundPath, outerPath);
                _trajectoryForegroundPath.Close();
                return;
            }
            
            AddPathReversed(_trajectoryBackgroundPath, outerPath);
            _trajectoryBackgroundPath.Close();
        }

        void AddToShadowPath(int i, int posCount, IPixelPositionTransformer ppt, BallPosition item, float trajectoryWidth)
        {
            // Steps linearly by index and reaches the landing height at the last point: start 0,
            // landing 2 and 4 points give 0.5, 1, 1.5 and 2, so even the first point is one step
            // above the start height.
            var y = ConstantShadowY ?? (_shadowLandingHeight - _shadowStartHeight) / posCount * (i + 1) + _shadowStartHeight;

            // Same plus and minus Z offset as the band, with X and Z taken from the ball and Y
            // from the shadow height.
            ppt.GetPixelPosition(new Vector3((float) item.Position.X, y, (float) item.Position.Z + trajectoryWidth), out var shadowOuterPixelPos);
            ppt.GetPixelPosition(new Vector3((float) item.Position.X, y, (float) item.Position.Z - trajectoryWidth), out var shadowInnerPixelPos);

            // The first point opens both edges; later points extend them.
            if (_shadowPath.PointCount == 0)
            {
                _shadowPath.MoveTo(shadowOuterPixelPos.X, shadowOuterPixelPos.Y);
                _shadowTempOuterPath.MoveTo(shadowInnerPixelPos.X, shadowInnerPixelPos.Y);
                return;
            }
            
            _shadowPath.LineTo(shadowOuterPixelPos.X, shadowOuterPixelPos.Y);
            _shadowTempOuterPath.LineTo(shadowInnerPixelPos.X, shadowInnerPixelPos.Y);
        }

        void AddToTrajectoryPaths(IPixelPositionTransformer ppt, float trajectoryWidth, BallPosition currentPosition,
            Vector2? previousPixelPosition, bool foregroundPathClosed, out Vector2? pixelPosition, out bool isForegroundClosed)
        {
            ppt.GetPixelPosition(new Vector3((float)currentPosition.Position.X, (float)currentPosition.Position.Y, (float) currentPosition.Position.Z + trajectoryWidth), out var outerPixelPos);
            ppt.GetPixelPosition(new Vector3((float)currentPosition.Position.X, (float)currentPosition.Position.Y, (float) currentPosition.Position.Z - trajectoryWidth), out var innerPixelPos);
           
            isForegroundClosed = false;

            // A point stays in the foreground while the foreground is open and its outer pixel Y
            // is not greater than the previous one; the first point with a larger Y moves the band
            // into the background for the rest of the segment.
            if (!foregroundPathClosed && (previousPixelPosition == null || !IsRaising(outerPixelPos, previousPixelPosition.Value)))
            {
                if (_trajectoryForegroundPath.PointCount == 0)
                {
                    _trajectoryForegroundPath.MoveTo(outerPixelPos.X, outerPixelPos.Y);
                    _trajectoryTempOuterPath.MoveTo(innerPixelPos.X, innerPixelPos.Y);
                }
                else
                {
                    _trajectoryForegroundPath.LineTo(outerPixelPos.X, outerPixelPos.Y);
                    _trajectoryTempOuterPath.LineTo(innerPixelPos.X, innerPixelPos.Y);
                }
            }
            else
            {
                isForegroundClosed = true;
                if (_trajectoryBackgroundPath.PointCount == 0)
                {
                    // The last edge points of the foreground become the first points of the
                    // background, so the two bands meet without a gap.
                    var top = _trajectoryForegroundPath.Points.Last();
                    var topInner = _trajectoryTempOuterPath.Points.Last();
                    
                    AddPathReversed(_trajectoryForegroundPath, _trajectoryTempOuterPath);
                    _trajectoryForegroundPath.Close();
                    // The scratch edge is reused for the background, so it is emptied right after
                    // closing the foreground.
                    _trajectoryTempOuterPath.Reset();
                    
                    _trajectoryBackgroundPath.MoveTo(top.X, top.Y);
                    _trajectoryTempOuterPath.MoveTo(topInner.X, topInner.Y);
                    _trajectoryBackgroundPath.LineTo(outerPixelPos.X, outerPixelPos.Y);
                    _trajectoryTempOuterPath.LineTo(innerPixelPos.X, innerPixelPos.Y);
                }
                else
                {
                    _trajectoryBackgroundPath.LineTo(outerPixelPos.X, outerPixelPos.Y);
                    _trajectoryTempOuterPath.LineTo(innerPixelPos.X, innerPixelPos.Y);
                }
            }

            // Returned so that the next call compares against this point's outer edge.
            pixelPosition = outerPixelPos;
        }
        
        /// <summary>
        /// Appends the points of add from last to first with LineTo, turning two parallel edges
        /// into one outline: outer A1 A2 A3 and inner B1 B2 B3 give A1 A2 A3 B3 B2 B1 before Close.
        /// </summary>
        static void AddPathReversed(SKPath p, SKPath add)
        {
            for (int i = add.PointCount - 1; i >= 0; i--)
            {
                p.LineTo(add[i]);
            }
        }
        
        /// <summary>
        /// Compares screen Y values, where a larger Y is lower on the canvas in SkiaSharp's default
        /// coordinates.
        /// </summary>
        static bool IsRaising(Vector2 p1, Vector2 p2) => p1.Y > p2.Y;
        
        static SKColor[] GradientColors(SKColor color) =>
            new SKColor[] { color.WithAlpha(200), color.WithAlpha(25) };

        public void Dispose()
        {
            // Calls after the first are ignored.
            if (_isDisposed) return;
            
            _trajectoryForegroundPath.Dispose();
            _trajectoryBackgroundPath.Dispose();
            _trajectoryTempOuterPath.Dispose();
            _shadowPath.Dispose();
            _shadowTempOuterPath.Dispose();
            
            _backgroundPaint.Dispose();
            _segmentPaint.Dispose();
            _shadowPaint.Dispose();
            
            _isDisposed = true;
        }
    }
    
    
}
