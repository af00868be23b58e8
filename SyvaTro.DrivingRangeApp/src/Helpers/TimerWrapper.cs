/*
 * Wraps a System.Threading.Timer that is always armed for a single firing and raises Elapsed on a
 * thread-pool thread. In interval mode the callback re-arms the timer after Elapsed returns, so
 * each period counts from the end of the handler and firings never overlap. Start does nothing
 * while a timer exists, Stop disposes and clears it, and Change restarts the countdown with a new
 * due time.
 */
using System;
using System.Threading;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using ITimer = SyvaTro.DrivingRangeApp.Services.Interfaces.ITimer;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    public class TimerWrapper : ITimer, IDisposable
    {
        public EventHandler Elapsed { get; set; }

        private Timer _timer;
        private TimeSpan _dueTime;
        private readonly bool _asInterval;

        public TimerWrapper(TimeSpan dueTime, bool asInterval = false)
        {
            _dueTime = dueTime;
            _asInterval = asInterval;
        }

        private void Callback(object state)
        {
            Elapsed?.Invoke(this, EventArgs.Empty);

            if (_asInterval)
            {
                // A callback that arrives after Stop finds no timer to re-arm and ends here.
                var timer = _timer;
                if (timer != null)
                {
                    try
                    {
                        // An ObjectDisposedException here means Stop disposed the timer after it
                        // was read, and it is ignored.
                        timer.Change(_dueTime, Timeout.InfiniteTimeSpan);
                    }
                    catch (System.ObjectDisposedException)
                    {
                    }
                }
            }
        }

        public void Start()
        {
            if (_timer != null)
            {
                return;
            }

            // An infinite period makes the timer fire once; interval mode re-arms it in Callback.
            _timer = new Timer(Callback, null, _dueTime, Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            if (_timer == null)
            {
                return;
            }

            try
            {
                _timer.Dispose();
            }
            catch (System.ObjectDisposedException)
            {
            }

            _timer = null;
        }

        /// <summary>
        /// The new due time counts from this call, not from the previous Start.
        /// </summary>
        public void Change(TimeSpan dueTime)
        {
            Stop();

            _dueTime = dueTime;

            Start();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Stop();
            }
        }
    }
}
