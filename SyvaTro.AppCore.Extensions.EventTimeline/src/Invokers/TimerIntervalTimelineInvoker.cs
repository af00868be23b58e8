/*
 * Raises Invoked on each tick of a System.Timers.Timer firing every Interval; each Start builds a
 * fresh auto-resetting timer, and Stop unsubscribes, disposes and drops it, so IsRunning is false
 * whenever no timer exists.
 */
using System;
using System.Timers;

namespace SyvaTro.AppCore.Extensions.EventTimeline.Invokers
{
	public class TimerIntervalTimelineInvoker : ITimelineInvoker
	{
		private Timer _timer;

		public TimeSpan Interval { get; }

		public event EventHandler Invoked;

		public bool IsRunning => _timer?.Enabled ?? false;

		public TimerIntervalTimelineInvoker(int intervalInMilliseconds = 100)
		{
			Interval = TimeSpan.FromMilliseconds(intervalInMilliseconds);
		}

		public TimerIntervalTimelineInvoker(TimeSpan interval)
		{
			Interval = interval;
		}

		public void Start()
		{
			if (IsRunning)
			{
				return;
			}

			_timer = new Timer(Interval.TotalMilliseconds)
			{
				AutoReset = true,
				Enabled = true,
			};

			_timer.Elapsed += OnTimerOnElapsed;

			_timer.Start();
		}

		public void Stop()
		{
			if (!IsRunning)
			{
				return;
			}

			_timer.Stop();
			_timer.Elapsed -= OnTimerOnElapsed;
			_timer.Dispose();
			_timer = null;
		}

		private void OnTimerOnElapsed(object sender, ElapsedEventArgs e)
		{
			// Elapsed fires on a thread-pool thread, so Invoked handlers run off the thread that
			// called Start.
			Invoked?.Invoke(this, EventArgs.Empty);
		}
	}
}
