/*
 * Animates a ball trajectory that is still being measured. EndValue holds every known position,
 * and each update puts into CurrentValue the prefix of positions whose timestamps the elapsed time
 * has reached, with the last point interpolated toward the next one. Live updates replace EndValue
 * until a final measurement arrives, which also fixes the duration that ends the animation. The
 * animation ends early if there are no points at all, or if playback catches up with the data and
 * no newer points arrive for more than two seconds.
 */
using System;
using System.Linq;
using System.Numerics;
using SyvaTro.Api.Measures;
using Units = SyvaTro.Api.Measures.Units;
using SyvaTro.DrivingRangeApp.Skia.Renderings.Animation.Interfaces;

namespace SyvaTro.DrivingRangeApp.Skia.Renderings.Animation.Trajectory
{
    public class TimedLiveTrajectoryAnimation : BaseTimerAnimation<BallPosition[]>
    {
        private int callCount;
        private DateTime _lastCall;
        /// <summary>
        /// How long playback may stay past the last known point before the animation is forced to
        /// complete.
        /// </summary>
        private TimeSpan _toleranceDelay = TimeSpan.FromSeconds(2.00d);
        /// <summary>
        /// Set by the first update that finds playback past the last position, and cleared as soon
        /// as new data moves it ahead again.
        /// </summary>
        private DateTime? _ballPostionBufferUnderrunTime = null;
        private bool EnableDebug;
        /// <summary>
        /// Null until OnFinalMeasurement. While it is null, elapsed time alone cannot complete the
        /// animation, and the scan stops at the first point below the starting height.
        /// </summary>
        private float? _duration;

        public TimedLiveTrajectoryAnimation(Guid id, BallPosition[] positions, DateTime startTime, Action<Guid> onComplete, bool enableDebug) : base(positions)
        {
            StartTime = startTime;
            AnimationId = id;
            OnComplete = onComplete;
            EnableDebug = enableDebug;
        }

        protected override void UpdateCurrentValue()
        {
            int i = 0;
            bool reachedEnd = false;

            // Finds i, the first position not yet reached. If the loop never breaks, i equals the
            // array length and the Take below returns the whole array.
            for (i = 0; i < EndValue.Length; i++)
            {
                if (EndValue[i].Time.Value > ElapsedTime.TotalSeconds)
                {
                    break;
                }

                // Index 0 never matches, because its Y is compared with itself.
                if (EndValue[i].Position.Y < (EndValue[0].Position.Y) && !_duration.HasValue)
                {
                    reachedEnd = true;
                    break;
                }
            }

            bool stalled = false;
            bool emergencyBreak = false;
            if (EndValue.Length == 0)
            {
                reachedEnd = true;
                emergencyBreak = true;
            }
            else
            {
                // Example: with times 0.0, 0.1, 0.2 and 0.3 and 0.15 s elapsed, i is 2, so the
                // prefix holds the first three points.
                CurrentValue = EndValue.Take(i + 1).ToArray();

                stalled = ElapsedTime.TotalSeconds >= EndValue.Last().Time.Value;
            }

            if (stalled)
            {
                if (!_ballPostionBufferUnderrunTime.HasValue)
                    _ballPostionBufferUnderrunTime = DateTime.Now;
                else
                    emergencyBreak = _ballPostionBufferUnderrunTime.Value.Add(_toleranceDelay) < DateTime.Now;
            }
            else
            {
                _ballPostionBufferUnderrunTime = null;
            }

            // When i is 1, the two-point prefix is shown unchanged; from i = 2 onward, the last
            // point is replaced by an interpolated one.
            if (i > 1 && i < EndValue.Length && !reachedEnd)
            {
                CurrentValue = Interpolate(CurrentValue, ElapsedTime, i);
            }

            // Before a final measurement, only the emergency break can complete the animation.
            AnimationComplete = (_duration.HasValue ? ElapsedTime.TotalSeconds >= _duration : false) || emergencyBreak;
            if (EnableDebug && CurrentValue.Length > 2)
                _lastCall = DateTime.Now;
        }

        public void OnLiveTrajectory(BallPosition[] trajectory)
        {
            // After the final measurement, later live packets are ignored so they cannot overwrite
            // it.
            if (!_duration.HasValue)
            {
                EndValue = trajectory;
            }
        }

        public void OnFinalMeasurement(BallPosition[] trajectory)
        {
            // The time of the last position becomes the duration, so the animation completes when
            // the elapsed time reaches the end of the final trajectory.
            _duration = (float)trajectory.Last().Time.Value;
            EndValue = trajectory;
        }

        private BallPosition[] Interpolate(BallPosition[] positions, TimeSpan time, int pos)
        {
            if (pos >= positions.Length) return positions;
            BallPosition a = positions[pos - 1];
            BallPosition b = positions[pos];
            var result = positions.ToList();
            // Continuing the example, a at 0.1 s and b at 0.2 s with 0.15 s elapsed give an amount
            // of 0.5, so the last point becomes the midpoint of a and b.
            double amount = (time.TotalSeconds - a.Time) / (b.Time - a.Time);

            if (amount > 0)
            {
                var interpolatedTime = a.Time + amount;
                var lerpResult = System.Numerics.Vector3.Lerp(ToVector3(a), ToVector3(b), (float)amount);
                var lerpVector3D = new Vector3D<Units.Length, Units.Meters>(lerpResult.X, lerpResult.Y, lerpResult.Z);

                var interpolatedPosition = new BallPosition(interpolatedTime, lerpVector3D);
                result.Remove(result.Last());
                result.Add(interpolatedPosition);
                return result.ToArray();
            }
            // When the amount is not positive, the last point is dropped instead of replaced.
            result.Remove(result.Last());
            return result.ToArray();
        }

        private Vector3 ToVector3(BallPosition bp)
        {
            return new System.Numerics.Vector3((float)bp.Position.X, (float)bp.Position.Y, (float)bp.Position.Z);
        }
    }
}
