/*
 * Counts down from a span given to Start. A Stopwatch measures elapsed time, while a
 * System.Timers.Timer only decides when Tick is raised. Each tick reports the time left, clamped
 * at zero. When no time is left, both the timer and the stopwatch stop and CountdownCompleted
 * fires. No SynchronizingObject is set, so the events are raised from the timer's callback threads
 * rather than from the thread that called Start.
 */
using System;
using System.Diagnostics;
using System.Timers;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    public sealed class CountdownTimer : ICountdownTimer, IDisposable
    {
        public event EventHandler<TimeLeftEventArgs> Tick;

        public event EventHandler CountdownCompleted;

        /// <summary>
        /// Derived from the stopwatch, not from counting ticks, so late ticks do not skew it; with
        /// Start(10 s), 3 200 ms elapsed gives 6.8 s, and 10 500 ms gives Zero.
        /// </summary>
        public TimeSpan TimeLeft
        {
            get
            {
                return _initialTime.TotalMilliseconds - _stopWatch.ElapsedMilliseconds > 0
                    ? TimeSpan.FromMilliseconds(_initialTime.TotalMilliseconds - _stopWatch.ElapsedMilliseconds)
                    : TimeSpan.Zero;
            }
        }

        public bool IsCompleted
        {
            // Before the first Start both values are zero, so this already reads true.
            get { return _initialTime.TotalMilliseconds - _stopWatch.ElapsedMilliseconds <= 0; }
        }

        private TimeSpan _initialTime;
        private readonly Stopwatch _stopWatch = new Stopwatch();
        private readonly Timer _timer = new Timer();
        private bool _isDisposed;

        /// <summary>
        /// interval is in milliseconds; the first Tick comes one interval after Start, not at once.
        /// </summary>
        public CountdownTimer(int interval = 1000)
        {
            _timer.Interval = interval;
            _timer.Elapsed += TimerTick;
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // Tick fires before the completion check, so the last Tick carries TimeSpan.Zero ahead
            // of CountdownCompleted.
            Tick?.Invoke(this, new TimeLeftEventArgs(TimeLeft));

            if (IsCompleted)
            {
                Stop();

                // The sender passed on is the internal Timer rather than this CountdownTimer.
                CountdownCompleted?.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Calling Start again, even mid-countdown, discards the old span and restarts elapsed time
        /// from zero.
        /// </summary>
        public void Start(TimeSpan ts)
        {
            _initialTime = ts;
            _stopWatch.Restart();

            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
            _stopWatch.Stop();
        }

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            if (_timer != null)
            {
                _timer.Elapsed -= TimerTick;
                _timer.Dispose();
            }

            _isDisposed = true;
        }
    }

    public class TimeLeftEventArgs : EventArgs
    {
        public TimeSpan TimeLeft { get; }

        public TimeLeftEventArgs(TimeSpan timeLeft)
        {
            TimeLeft = timeLeft;
        }
    }
}
