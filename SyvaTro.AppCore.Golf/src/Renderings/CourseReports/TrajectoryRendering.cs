/*
 * Draws a hole's shots on a canvas: a line from each shot's start to the next shot's start, or to
 * its own end for the last shot. Full shots are curved and putts straight, with balls at both
 * ends, drop lines after drops and a closing putt line to the pin. ChangeShots stores the shots
 * and pin and raises RequestUpdate; Render walks the shots in order, and once a shot launches from
 * the green every later shot is drawn as a putt. Render reads the paints, shadow functions, widths
 * and Scale without checks, so they must be set first; every width is divided by Scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using SyvaTro.AppCore.Golf;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.AppCore.Golf.Renderings.CourseReports
{
    public class TrajectoryRendering : ISkia2dRendering, IDisposable, IChildRendering
    {
        private List<Shot> _shots;

        private SKPoint _pinPosition;

        public event EventHandler<bool> RequestUpdate;
        /// <summary>
        /// These default paints are read-only; the drawing code in this class reads only the
        /// settable paints below.
        /// </summary>
        public SKPaint DefaultBallPaint { get; }
        public SKPaint DefaultBallShadowPaint { get; }
        public SKPaint DefaultTrajectoryPaint { get; }
        public SKPaint DefaultPutShadowPaint { get; }
        public SKPaint DefaultTrajectoryShadowPaint { get; }
        public SKPaint DefaultDropLinePaint { get; }
        public SKPaint BallPaint { get; set; }
        public SKPaint BallShadowPaint { get; set; }
        public SKPaint TrajectoryPaint { get; set; }
        public SKPaint TrajectoryShadowPaint { get; set; }
        public SKPaint PutShadowPaint { get; set; }
        public SKPaint DropLinePaint { get; set; }
        /// <summary>
        /// Sizes and widths are pixel values before division by Scale.
        /// </summary>
        public int PutBallSize { get; set; }
        public int PutShadowWidth { get; set; }
        public int PutTrajectoryWidth { get; set; }
        public int BallSize { get; set; }
        public int TrajectoryShadowWidth { get; set; }
        public int TrajectoryWidth { get; set; }
        public int DropLineWidth { get; set; }
        /// <summary>
        /// Given the scaled ball radius or putt shadow stroke width, these return the blur filter
        /// set on the shadow paints.
        /// </summary>
        public Func<float, SKMaskFilter> BallShadowFunc { get; set; }
        public Func<float, SKMaskFilter> PutShadowFunc { get; set; }
        public int ZIndex { get; set; }
        public bool Hidden { get; set; }
        public bool NeedsUpdate { get; set; }
        public float AngleInRadians { get; set; }
        public SKPoint Center { get; set; }
        public float Scale { get; set; }

        public void ChangeShots(IOrderedEnumerable<Shot> shots, SKPoint pinPosition)
        {
            // Copied into a list so Render can index the shots and look ahead to the next one.
            _shots = shots.ToList();
            _pinPosition = pinPosition;
            NeedsUpdate = true;
            RequestUpdate?.Invoke(this, true);
        }

        public void Render(SKCanvas canvas)
        {
            if (_shots == null)
            {
                return;
            }
            int count = _shots.Count;
            // drawAsPutt turns on at the first shot launched from the green and stays on;
            // firstPutt turns off only after that shot is drawn, so its start ball keeps full
            // size. E.g. tee shot, approach, putt, putt: the first putt gets a full start ball and
            // a putt-size end ball, the second putt two putt-size balls.
            bool drawAsPutt = false;
            bool firstPutt = true;
            for (var i = 0; i < count; i++)
            {
                var shot = _shots[i];
                Shot? nextShot = null;
                if (i + 1 < count)
                {
                    nextShot = _shots[i + 1];
                }
                bool isPutt = shot.LaunchLie == "Green";
                if (isPutt)
                {
                    drawAsPutt = true;
                }

                DrawTrajectories(canvas, shot, nextShot, drawAsPutt);

                DrawBalls(canvas, shot, nextShot, drawAsPutt, firstPutt);
                if (isPutt)
                {
                    firstPutt = false;
                }
            }
            // The closing line to the pin is drawn only when there is at least one shot.
            if (count > 0)
            {
                DrawLast(canvas, drawAsPutt);
            }
            // Cleared after drawing; ChangeShots sets it again.
            NeedsUpdate = false;
        }

        private void DrawLast(SKCanvas canvas, bool drawAsPutt)
        {
            var lastShot = _shots.Last();
            // Manual-putt or pickup endings draw nothing to the pin; otherwise a putt-style line
            // joins the last end to the pin, with a ball at that end (putt size once putting
            // started) and a putt-size ball on the pin.
            if (lastShot.ShotResult.Contains("ManualPutt") || lastShot.ShotResult.Contains("Pickup"))
            {
                return;
            }
            DrawPutTrajectory(canvas, lastShot.EndPosition, _pinPosition);
            DrawBall(canvas, drawAsPutt ? PutBallSize : BallSize, lastShot.EndPosition);
            DrawBall(canvas, PutBallSize, _pinPosition);
        }

        private void DrawBalls(SKCanvas canvas, Shot shot, Shot? nextShot, bool drawAsPutt, bool firstPutt)
        {
            var (shotBallSize, nextShotBallSize) = GetBallSizes(shot, drawAsPutt, firstPutt);
            var nextShotPoint = nextShot != null ? nextShot.Value.StartPosition : shot.EndPosition;
            DrawBall(canvas, shotBallSize, shot.StartPosition);
            DrawBall(canvas, nextShotBallSize, nextShotPoint);
        }

        private (int shotBallSize, int nextShotBallSize) GetBallSizes(Shot shot, bool drawAsPutt, bool firstPutt)
        {
            // The end ball shrinks once putting has started; the start ball shrinks only after the
            // first putt has been drawn.
            int shotBallSize = BallSize;
            int nextShotBallSize = BallSize;
            if (drawAsPutt)
            {
                nextShotBallSize = PutBallSize;
            }

            if (!firstPutt)
            {
                shotBallSize = PutBallSize;
            }

            return (shotBallSize, nextShotBallSize);
        }

        private void DrawTrajectories(SKCanvas canvas, Shot shot, Shot? nextShot, bool drawAsPutt)
        {
            DrawDropTrajectory(canvas, shot, nextShot);
            DrawTrajectory(canvas, shot, nextShot, drawAsPutt);
        }

        private void DrawTrajectory(SKCanvas canvas, Shot shot, Shot? nextShot, bool drawAsPutt)
        {
            // Drops draw no line of their own here; DrawDropTrajectory handles them.
            if (shot.ShotResult == "Drop")
            {
                return;
            }

            // The line ends where the next shot starts, so it joins the shots even when a shot's
            // end and the next start differ; only the last shot uses its own end.
            var nextPos = nextShot != null ? nextShot.Value.StartPosition : shot.EndPosition;
            if (drawAsPutt)
            {
                DrawPutTrajectory(canvas, shot.StartPosition, nextPos);
            }
            else
            {
                DrawRegularTrajectory(canvas, shot.StartPosition, nextPos, shot.Club, shot.Distance);
            }
        }

        private void DrawDropTrajectory(SKCanvas canvas, Shot shot, Shot? nextShot)
        {
            // A drop needs a following shot and an end point, and an end equal to SKPoint.Empty,
            // i.e. (0, 0), counts as missing. The flight is drawn curved to its end, then a drop
            // line joins that end to where the next shot starts.
            if (shot.ShotResult != "Drop" || nextShot == null)
            {
                return;
            }
            if (shot.EndPosition == SKPoint.Empty)
            {
                return;
            }
            DrawRegularTrajectory(canvas, shot.StartPosition, shot.EndPosition, shot.Club, shot.Distance);
            DrawDropLine(canvas, shot, nextShot.Value);
        }

        private SKMaskFilter CreateBlurMask(float sigma)
        {
            return SKMaskFilter.CreateBlur(SKBlurStyle.Normal, sigma);
        }

        private void DrawBall(SKCanvas canvas, int size, SKPoint point)
        {
            float scaledPixels = GetScaledPixels(size);
            // The shadow blur is computed from the same scaled radius used for both circles.
            BallShadowPaint.MaskFilter = BallShadowFunc(scaledPixels);
            canvas.DrawCircle(point, scaledPixels, BallShadowPaint);
            canvas.DrawCircle(point, GetScaledPixels(size), BallPaint);
        }

        private void DrawPutTrajectory(SKCanvas canvas, SKPoint start, SKPoint end)
        {
            // The shadow is drawn first so the trajectory line covers it; its blur depends on the
            // scaled shadow width.
            PutShadowPaint.StrokeWidth = GetScaledPixels(PutShadowWidth);
            PutShadowPaint.MaskFilter = PutShadowFunc(PutShadowPaint.StrokeWidth);
            canvas.DrawLine(start, end, PutShadowPaint);
            TrajectoryPaint.StrokeWidth = GetScaledPixels(PutTrajectoryWidth);
            canvas.DrawLine(start, end, TrajectoryPaint);
        }

        private void DrawRegularTrajectory(SKCanvas canvas, SKPoint start, SKPoint end, string club, float distance)
        {
            TrajectoryShadowPaint.StrokeWidth = GetScaledPixels(TrajectoryShadowWidth);
            // A straight shadow line is drawn under the curved flight path.
            canvas.DrawLine(start, end, TrajectoryShadowPaint);
            using (SKPath dynamicPath = new SKPath())
            {
                float radius = GetCurveRadius(club, distance);
                // The bend point sits 80% of the way from start to end, since dividing the delta
                // by 1.25 takes four fifths of it.
                float middleX = start.X + (end.X - start.X) / 1.25f;
                float middleY = start.Y + (end.Y - start.Y) / 1.25f;
                float deltaX = middleX - start.X;
                float deltaY = middleY - start.Y;
                // Multiplying by 57.29578 and later by π/180 cancels out, so angleInRadians is the
                // segment direction turned by a quarter turn, i.e. perpendicular to it. Example:
                // start (0, 0), end (100, 0) gives middle (80, 0), angle -90 degrees, cos 0 and
                // sin -1, so a left bow with radius 25 puts the control point at (80, -25).
                float angle = (float) Math.Atan2(deltaY, deltaX) * 57.29578f - 90f;
                float angleInRadians = angle * (float) Math.PI / 180f;

                float perpendicularAlphaX;
                float perpendicularAlphaY;
                var shouldBowLeft = GetShouldBowLeft(start, end, canvas.DeviceClipBounds.Width);
                if (shouldBowLeft)
                {
                    perpendicularAlphaX = (float) (middleX + radius * Math.Cos(angleInRadians));
                    perpendicularAlphaY = (float) (middleY + radius * Math.Sin(angleInRadians));
                }
                else
                {
                    perpendicularAlphaX = (float) (middleX - radius * Math.Cos(angleInRadians));
                    perpendicularAlphaY = (float) (middleY - radius * Math.Sin(angleInRadians));
                }
                
                dynamicPath.MoveTo(start.X, start.Y);
                // The first control point equals the start, so the curve leaves the start heading
                // toward the offset point and bends into the end.
                dynamicPath.CubicTo(start.X, start.Y, perpendicularAlphaX, perpendicularAlphaY, end.X, end.Y);
                TrajectoryPaint.StrokeWidth = GetScaledPixels(TrajectoryWidth);
                canvas.DrawPath(dynamicPath, TrajectoryPaint);
            }
        }

        // Determines if the path should bow to the left or the right.
        private bool GetShouldBowLeft(SKPoint start, SKPoint end, int width)
        {
            // Only the start decides the side: the result is true exactly when start.Y is below
            // half the canvas width, e.g. width 800 and start.Y 300 bows left whatever the end is.
            int trajectoryMirror = width / 2;
            bool startIsLeftOrMirror = start.Y < trajectoryMirror;
            bool endIsLeftorMirror = end.Y < trajectoryMirror;

            if (startIsLeftOrMirror && endIsLeftorMirror)
            {
                return true;
            }
            else if (startIsLeftOrMirror && !endIsLeftorMirror)
            {
                return true;
            }
            else if (!startIsLeftOrMirror && endIsLeftorMirror)
            {
                return false;
            }
            else if (!startIsLeftOrMirror  && !endIsLeftorMirror)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private float GetCurveRadius(string club, float distance)
        {
            // The radius is in canvas units and is not passed through Scale. Wedges get 30 above
            // distance 30 and 15 otherwise; other clubs get 5 below 30, 20 above 50 up to 100, and
            // 25 otherwise, e.g. for 40 or 150.
            if (club.ToLowerInvariant().Contains("wedge"))
            {
                return (distance > 30f) ? 30f : 15f;
            }
            if (distance < 30f)
                return 5f;
            if (distance > 50f && distance <= 100f)
                return 20f;
            else
                return 25f;
        }

        private void DrawDropLine(SKCanvas canvas, Shot shot, Shot nextShot)
        {
            SKPoint endPosition = shot.EndPosition;
            SKPoint startPosition = nextShot.StartPosition;
            DropLinePaint.StrokeWidth = GetScaledPixels(DropLineWidth);
            canvas.DrawLine(endPosition, startPosition, DropLinePaint);
        }

        private float GetScaledPixels(float pixels)
        {
            // Adds 0.5 after dividing, e.g. width 6 at Scale 2 gives 3.5; Scale must not be zero.
            return pixels / Scale + 0.5f;
        }

        public void Dispose()
        {
        }
    }
}
