/*
 * Top-view trajectory rendering that also turns taps into site coordinates. On each Draw with
 * touch enabled, it records the canvas size, a pixels-per-meter scale and the screen position of
 * SiteOffset. OnTouch uses these values to convert a relative tap into a ground position and
 * raises the touch event. The debug drawing marks both the tap and the estimated point.
 */
using System;
using System.Numerics;
using Microsoft.Extensions.Logging;
using SkiaSharp;
using SyvaTro.DrivingRangeApp.Skia.Renderings.Animation.Trajectory;
using SyvaTro.DrivingRangeApp.Skia.Helper;

namespace SyvaTro.DrivingRangeApp.Skia.Renderings
{
    public class DispersionRendering : TrajectoryRendering
    {
        public override string DebugName { get; set; } = "DispersionRendering";

        /// <summary>
        /// Serialises concurrent Draw calls, including the scale and origin values they write.
        /// </summary>
        private readonly object _drawLock = new object();

        private Vector2 _originScreenPos;
        private Vector2 _canvasSize;
        private float _oneMeterInPixel;

        /// <summary>
        /// Tolerance in world units for treating the camera as looking straight down.
        /// </summary>
        private const float Epsilon = 0.1f;
        
        public DispersionRendering(ILogger logger) : base(logger)
        {
            TrajectoryController.TrajectoryStyle = TrajectoryStyle.TopView;
        }

        public override void Draw(SKCanvas canvas, float fps)
        {
            lock (_drawLock)
            {
                base.Draw(canvas, fps);

                if (EnableTouch)
                {
                    _canvasSize = new Vector2(canvas.DeviceClipBounds.Width, canvas.DeviceClipBounds.Height);
                    CalcScale();
                    LastRenderer.GetPixelPosition(SiteOffset, out _originScreenPos);
                }
            }
        }

        private void CalcScale()
        {
            if (LastRenderer == null)
                return;
            
            //Calc scale based on fixed value 0.5 along the X line (pixel offset)
            Vector3 x0 = new Vector3(0, 0, 0.5f);
            // Two points 0.5 either side of SiteOffset along Z are one meter apart, so their
            // screen X difference is the pixel length of one meter. For example, pixels 480 and
            // 520 give 40.
            Vector3 x1 = SiteOffset - x0;
            Vector3 x2 = SiteOffset + x0;
            LastRenderer.GetPixelPosition(x1, out var x1Pixel);
            LastRenderer.GetPixelPosition(x2, out var x2Pixel);
            _oneMeterInPixel = x2Pixel.X - x1Pixel.X;
        }

        public override object OnTouch(float xRelative, float yRelative)
        {
            if (!EnableTouch)
                return null;

            // Any exception is swallowed, and the method returns null in every case.
            try
            {
                var results = GetEstimatedSiteCoordinatesFromTap(xRelative, yRelative);
                if (results == null)
                    return null;

                OnTouchEventInvoker(results);
                NeedsDisplayEventInvoker();
            }
            catch (Exception)
            {
            }

            return null;
        }

        private float[] GetEstimatedSiteCoordinatesFromTap(float xRelative, float yRelative)
        {
            //Skip if the view is rotated.
            if (Math.Abs(CurrentSetup.Position.X - CurrentSetup.LookAt.X) > Epsilon
                || Math.Abs(CurrentSetup.Position.Z - CurrentSetup.LookAt.Z) > Epsilon)
            {
                return Array.Empty<float>();
            }

            // Stored so DrawDebug can redraw the last tap.
            Touch = new Vector2(xRelative, yRelative);
            var touchX = _canvasSize.X * xRelative;
            var touchY = _canvasSize.Y * yRelative;

            // Example: a 1000 by 800 canvas, a tap at (0.6, 0.5), an origin at (500, 400) and 20
            // pixels per meter give xOffset (500 - 600) / 20 = -5 and yOffset 0. With SiteOffset
            // at zero, the result is X 0 and Z 5.
            var xOffset = (_originScreenPos.X - touchX) / _oneMeterInPixel;
            var yOffset = (_originScreenPos.Y - touchY) / _oneMeterInPixel;

            var newX = SiteOffset.Z + yOffset;
            var newZ = (SiteOffset.X + xOffset) * -1; // Inverted because of handedness switch from Syvatro to Skia
            return new[] { newX, newZ };
        }

        protected override void DrawDebug(SKCanvas canvas)
        {
            base.DrawDebug(canvas);
            
            //Visualize estimated landing point
            if (Touch.HasValue)
            {
                float touchPointX = canvas.DeviceClipBounds.Width * Touch.Value.X;
                float touchPointY = canvas.DeviceClipBounds.Height * Touch.Value.Y;
                var results = GetEstimatedSiteCoordinatesFromTap(Touch.Value.X, Touch.Value.Y);
                // A rotated view yields an empty array, so the ground marker is skipped but the
                // red tap dot is still drawn.
                if (results != null && results.Length > 1)
                {
                    var x = results[0];
                    var z = results[1];
                    // Draws a translucent white oval of size 0.5 on the horizontal plane at height
                    // SiteOffset.Y, centred on the estimated point.
                    using (LastRenderer.DrawOnPlane(new Vector3(x, SiteOffset.Y, z), new Vector3(1, 0, 0), new Vector3(0, 0, 1)))
                    {
                        LastRenderer.Canvas.DrawOval(SkiaHelper.GetRectForOval(new SKPoint(0, 0), 0.5f), new SKPaint() { Color = SKColors.White.WithAlpha(123) });
                    }
                }

                LastRenderer.Canvas.DrawOval(SkiaHelper.GetRectForOval(new SKPoint(touchPointX, touchPointY), 5), new SKPaint() { Color= SKColors.Red });
            }
        }
    }
}
