using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyvaTro.SkiaCore.Animations
{
    /// <summary>
    /// Moves CurrentValue from where it stands to a target over AnimationDuration seconds, Fps
    /// steps a second on a worker thread; a new Update cancels the running one.
    /// </summary>
    public class AlphaAnimation
    {
        private CancellationTokenSource _animationCts;

        public float CurrentValue { get; set; }
        public double AnimationDuration { get; set; } = 0.4;
        public double Fps { get; set; } = 25;

        /// <summary>
        /// Raised after each step, on the worker thread.
        /// </summary>
        public event EventHandler<bool> NeedsUpdate;

        /// <summary>
        /// Raised once the target is reached; not raised for a cancelled animation.
        /// </summary>
        public event EventHandler<bool> AnimationEnded;

        public void Update(float targetValue)
        {
            _animationCts?.Cancel();
            var cts = _animationCts = new CancellationTokenSource();

            var fromValue = CurrentValue;
            var steps = Math.Max(1, Math.Ceiling(Fps * AnimationDuration));

            Task.Run(async () =>
            {
                for (var step = 1; step <= steps; step++)
                {
                    await Task.Delay((int)(1000 / Fps), cts.Token);
                    CurrentValue = fromValue + (float)(step / steps) * (targetValue - fromValue);
                    NeedsUpdate?.Invoke(this, true);
                }

                AnimationEnded?.Invoke(this, true);
            }, cts.Token);
        }
    }
}
