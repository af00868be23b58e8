using System;
using System.Drawing;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using SyvaTro.Graphics3D;
using SyvaTro.Graphics3D.Projection;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Helper;
using SkiaSharp;
using SkiaScene;
using SyvaTro.SkiaCore.Interaction;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.SkiaCore.Skia3dRenderings
{
    /// <summary>
    /// This handles a 3D scene image
    /// </summary>
    public class SkiaScene3dRenderer : SkiaSceneBaseRenderer, ISkiaScene3dRenderer
    {
        /// <inheritdoc />
        public override string DebugName { get; set; } = nameof(SkiaScene3dRenderer);

        /// <summary>
        /// Used to determine how elements are transformed (moved, rotated and scaled) on canvas
        /// </summary>
        protected SKMatrix LastCanvasMatrix { get; private set; }

        /// <summary>
        /// The width and height  of the last known drawing area
        /// </summary>
        protected SKSize LastCanvasSize { get; private set; }

        /// <summary>
        /// Return the actual region of interest as presented on the rendering.
        /// Will override any RegionOfInterest set.
        /// Useful if you dont know the size and location of 3d objects.
        /// </summary>
        public Func<Renderer, SKRect> SetRegionOfInterest { get; set; }

        /// <summary>
        /// If true, the camera movement will be animated when moving.
        /// Can be used to fly smoothly to a position.
        /// </summary>
        public virtual bool AnimateCamera { get; set; }

        /// <summary>
        /// If true, touch points will be relative to the canvas size, reliable set values of 0 - 1.
        /// Note that this works poorly with scaled and rotated 3d objects.
        /// </summary>
        public bool UseRelativeTouchPositions { get; set; }

        /// <summary>
        /// The method that obtain the adjusted touch point taking consideration on the current position
        /// scale and angle of the 3d plane.
        /// Override the method if you want to adjust, extend the touch behavior.
        /// Remember to call the base-method if you only want to alter the behavior.
        /// If operating on single touch points, make sure you dont make any abrupt changes
        /// </summary>
        protected virtual SKPoint GetAdjustedTouchPoint(float x, float y)
        {
            // Undo the canvas translation first, then divide by the uniform scale, so the point
            // lands in the unscaled, unrotated space of the scene.
            var scale = GetScale();
            var touchPoint = new SKPoint((x - LastCanvasMatrix.TransX) / scale, (y - LastCanvasMatrix.TransY) / scale);

            var angle = GetAngleInRadians();
            // Rotate back by the canvas angle around the origin, so a touch on a rotated canvas
            // maps to the same scene point as on an unrotated one.
            touchPoint = SkiaHelper.RotatePoint(touchPoint, new SKPoint(0, 0), -SkiaHelper.RadiansToDegrees(angle));

            // Handle relative touch values
            if (UseRelativeTouchPositions)
            {
                // Dividing by the device clip size gives 0 - 1 only for an untransformed canvas;
                // if the last render saw an empty clip, the result is infinity or NaN.
                touchPoint = new SKPoint(touchPoint.X / LastCanvasSize.Width, touchPoint.Y / LastCanvasSize.Height);
            }

            return touchPoint;
        }

        /// <summary>
        /// Calculate the angle from the local matrix in radians
        /// </summary>
        public float GetAngleInRadians()
        {
            var skewY = LastCanvasMatrix.SkewY;
            var scaleY = LastCanvasMatrix.ScaleY;

            // Atan2(skewY, scaleY) gives the rotation angle of the canvas matrix, assuming it
            // holds rotation and uniform scale only. Example: a 90 degree rotation has skewY 1 and
            // scaleY 0, giving pi/2.
            var angle = Math.Atan2(skewY, scaleY);
            return (float) angle;
        }

        /// <summary>
        /// Calculates the scale from the local matrix.
        /// </summary>
        private float GetScale()
        {
            var scaleX = LastCanvasMatrix.ScaleX;
            var skewY = LastCanvasMatrix.SkewY;

            // The length of the first column of the matrix is the uniform scale. Example: scale 2
            // rotated 30 degrees has scaleX about 1.732 and skewY 1, giving 2. A matrix without
            // skew or scale gives 1, and a zero result makes the adjusted touch point infinite.
            var scale = Math.Sqrt(scaleX * scaleX + skewY * skewY);
            return (float) scale;
        }

        /// <inheritdoc />
        public override object OnTouch(Guid touchEventId, float x, float y, TouchActionType touchActionType)
        {
            // Children receive the adjusted point, not the raw screen coordinates.
            var touchPoint = GetAdjustedTouchPoint(x, y);

            // Handle child renderings
            var touchables = ChildRenderings.OfType<ITouchable>();
            foreach (var touchable in touchables)
            {
                touchable.OnTouch(touchEventId, touchPoint.X, touchPoint.Y, touchActionType);
            }
            return null;
        }

        private AnimatedPerspectiveCamera _camera;

        /// <summary>
        /// Returns the current active camera.
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        public virtual PerspectiveCamera Camera
        {
            get
            {
                // Reading the camera before any value was assigned throws, so Render checks the
                // backing field instead.
                if (_camera == null)
                {
                    throw new InvalidOperationException("Camera not initialized yet");
                }

                return _camera;
            }
            set
            {
                // The first assignment, or any assignment with animation off, replaces the camera
                // outright. Only after that does an assignment glide the existing camera toward
                // the new pose.
                if (_camera == null || AnimateCamera == false)
                {
                    _camera = new AnimatedPerspectiveCamera
                    {
                        Position      = value.Position,
                        LookDirection = value.LookDirection,
                        UpDirection   = value.UpDirection,
                        FieldOfView   = value.FieldOfView
                    };

                    // The animated camera raises NeedsUpdate while it moves, which keeps the draw
                    // loop running until it arrives.
                    _camera.NeedsUpdate += OnCameraNeedsUpdate;
                }
                else
                {
                    _camera.UpDirection = value.UpDirection;
                    // The up direction snaps at once, while position, look direction and field of
                    // view animate.
                    _camera.Move(value.Position, value.LookDirection, value.FieldOfView);
                }

                RequestUpdate(this, true);
            }
        }

        private void OnCameraNeedsUpdate(object sender, bool update)
        {
            RequestUpdate(this, true);
        }

        /// <summary>
        /// Get the current canvas as a bitmap.
        /// Useful to grabbing screenshots, for example to set as EndFrame
        /// </summary>
        /// <param name="size"></param>
        public SKBitmap GetCurrentCanvasAsBitmap(SKRect size)
        {
            // Fractional sizes are truncated to whole pixels; a width or height below 1 gives an
            // empty bitmap.
            var bitmap = new SKBitmap((int)size.Width, (int)size.Height);
            bitmap.Erase(SKColors.Transparent);

            using (var bitmapCanvas = new SKCanvas(bitmap))
            {
                // Renders with no rotation, the origin as center and a scale of 1, so the bitmap
                // matches the unrotated scene.
                Render(bitmapCanvas, 0, new SKPoint(0, 0), 1);
            }

            return bitmap;
        }

        /// <inheritdoc />
        public override void Render(SKCanvas canvas, float angleInRadians, SKPoint center, float scale)
        {
            // Cached here so later touches can be mapped through the same transform that drew the
            // frame.
            LastCanvasMatrix = canvas.TotalMatrix;
            LastCanvasSize = canvas.DeviceClipBounds.Size;

            // NeedsUpdate depends only on visible children that still want redrawing, so hidden
            // children never keep the loop alive.
            NeedsUpdate = ChildRenderings.Any(x => x.NeedsUpdate && x.Hidden == false);

            if (_camera == null)
            {
                canvas.Clear();
                return;
            }

            SkiaRenderer renderer;
            // With no canvas size set, SkiaRenderer receives only the canvas and camera.
            if (CanvasSize != SKSize.Empty)
            {
                renderer = new SkiaRenderer(canvas, Camera, (int) CanvasSize.Width, (int) CanvasSize.Height,
                    verticalMirror: true);
            }
            else
            {
                renderer = new SkiaRenderer(canvas, Camera, verticalMirror: true);
            }


            // Drawn in ascending ZIndex, so higher values paint over lower ones. ToList takes a
            // snapshot before drawing begins.
            var children = ChildRenderings.OfType<ISkia3dRendering>().OrderBy(x => x.ZIndex).ToList();

            foreach (var child in children)
            {
                if (child.Hidden == false)
                {
                    child.AngleInRadians = angleInRadians;
                    child.Center = center;
                    child.Scale = scale;

                    child.Draw(renderer);
                }
            }

            if (DrawDebug == false)
            {
                return;
            }

            using (SKPaint framePaint = new SKPaint {IsAntialias = true, IsStroke = true, StrokeWidth = 2, Color = SKColors.Magenta})
            {
                // The magenta frame uses CanvasSize, so it is zero-sized while CanvasSize is
                // empty.
                canvas.DrawRect(SKRect.Create(0f, 0f, CanvasSize.Width, CanvasSize.Height), framePaint);  
                
                if (SetRegionOfInterest is null)
                {
                    return;
                }

                // The callback receives the renderer that drew this frame, so the aqua rectangle
                // matches the current camera.
                var roi = SetRegionOfInterest(renderer);

                framePaint.Color = SKColors.Aqua;
                canvas.DrawRect(roi, framePaint);
            }
        }

        private bool _isDisposed;
        
        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // The guard stops a second Dispose from unsubscribing and disposing the children
            // twice.
            if (_isDisposed)
            {
                return;
            }

            if (_camera != null)
            {
                // Without this, the camera would keep a reference to this renderer through the
                // handler.
                _camera.NeedsUpdate -= OnCameraNeedsUpdate;
            }

            _isDisposed = true;
            base.Dispose(disposing);
        }
    }
}
