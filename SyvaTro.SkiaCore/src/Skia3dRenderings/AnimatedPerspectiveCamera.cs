/*
 * Animates a perspective camera from its current position, look direction and field of view to new
 * targets over a fixed number of frames on a background task. Move records the start and end
 * values and calls StartAnimate. StartAnimate cancels any running animation and runs a loop that
 * writes eased in-between values into the base camera properties. After each frame it raises
 * NeedsUpdate so listeners can redraw.
 */
using System;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Graphics3D.Projection;
using SyvaTro.SkiaCore.Helper;

namespace SyvaTro.SkiaCore.Skia3dRenderings
{
    public class AnimatedPerspectiveCamera : PerspectiveCamera
    {
        private Vector3 _fromPosition;
        private Vector3 _toPosition;
        
        private Vector3 _fromLookDirection;
        private Vector3 _toLookDirection;
        
        private float _fromFov;
        private float _toFov;
        
        /// <summary>
        /// Cancelled and replaced at the start of each animation; cancelling the previous source
        /// interrupts the earlier loop's pending delay.
        /// </summary>
        private CancellationTokenSource _animationCts;

        /// <summary>
        /// Duration in seconds and Fps together set the frame count: with 0.4 and 25,
        /// Math.Ceiling(25 * 0.4) gives 10 steps, that is 11 frames including both ends, 40 ms
        /// apart.
        /// </summary>
        public double AnimationDuration = 0.4;
        public double Fps = 25;
        
        public event EventHandler<bool> NeedsUpdate;

        public AnimatedPerspectiveCamera() : base()
        {
            
        }

        /// <summary>
        /// The start values come from the current properties, so a Move issued mid-animation
        /// continues from wherever the camera is now instead of jumping back.
        /// </summary>
        public void Move(Vector3 toPosition, Vector3 toLookAt, float toFov)
        {
            _fromPosition = Position;
            _toPosition = toPosition;
            
            _fromLookDirection = LookDirection;
            _toLookDirection = toLookAt;

            _fromFov = FieldOfView;
            _toFov = toFov;
            
            StartAnimate();
        }

        void StartAnimate()
        {
            _animationCts?.Cancel();
            _animationCts = new CancellationTokenSource();
            
            double steps = Math.Ceiling(Fps * AnimationDuration);
            // Full deltas from start to target; each frame adds an eased fraction of them to the
            // start values.
            Vector3 positionSteps = _toPosition - _fromPosition;
            Vector3 lookDirectionSteps = _toLookDirection - _fromLookDirection;
            float fovSteps = _toFov - _fromFov;

            Task.Run(async () =>
            {
                int cnt = 0;
                // cnt runs from 0 through steps inclusive, so the last frame passes cnt / steps =
                // 1 to the easing function.
                while (cnt <= steps && !_animationCts.IsCancellationRequested)
                {
                    var easedProgress = AHEasing.SineEaseInOut((float)(cnt / steps));

                    Position = _fromPosition + easedProgress * positionSteps;
                    LookDirection = _fromLookDirection + easedProgress * lookDirectionSteps;

                    FieldOfView = _fromFov + easedProgress * fovSteps;

                    NeedsUpdate?.Invoke(this, true);
                    
                    // The delay is 1000 / Fps truncated to whole milliseconds, 40 ms at 25 fps;
                    // cancelling the token during the wait ends the task with a cancellation
                    // exception instead of another frame.
                    await Task.Delay((int) (1000 / Fps), _animationCts.Token);
                    cnt++;
                }
            }, _animationCts.Token);
        }
    }
}
