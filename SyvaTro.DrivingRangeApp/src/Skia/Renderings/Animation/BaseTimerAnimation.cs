/*
 * Base for animations driven by wall-clock time from StartValue towards EndValue. Each Next call
 * measures the time since the first call and lets the subclass compute CurrentValue until the
 * subclass marks the animation complete.
 */
using System;
using SyvaTro.DrivingRangeApp.Skia.Renderings.Animation.Interfaces;

namespace SyvaTro.DrivingRangeApp.Skia.Renderings.Animation
{
    public abstract class BaseTimerAnimation<T> : IBaseAnimation
    {
        protected DateTime? StartTime;
        protected TimeSpan ElapsedTime;

        protected abstract void UpdateCurrentValue();

        protected T StartValue { get; set; }
        protected T EndValue { get; set; }

        public T CurrentValue { get; protected set; }

        /// <summary>
        /// Always 1000, however long the animation actually runs.
        /// </summary>
        public int TotalSteps => (int)AnimationsDuration;

        private const uint AnimationsDuration = 1000;

        public BaseTimerAnimation(T startValue)
        {
            StartValue = startValue;
        }

        public void Next()
        {
            if (!StartTime.HasValue)
            {
                StartTime = DateTime.Now;
            }

            if (EndValue == null)
            {
                EndValue = StartValue;
            }

            ElapsedTime = DateTime.Now - StartTime.Value;
            // CurrentValue is reset to EndValue first. Once a subclass sets AnimationComplete,
            // every later call yields EndValue.
            CurrentValue = EndValue;
            if (!IsComplete())
            {
                UpdateCurrentValue();
            }
        }

        protected bool AnimationComplete { get; set; }
        public Guid AnimationId { get; set; }
        public Action<Guid> OnComplete { get; set; }

        public bool IsComplete() => AnimationComplete;
    }
}
