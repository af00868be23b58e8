/*
 * Tick times the interval since the previous Tick and turns the average of the last 50 intervals
 * into frames per second.
 */
using System.Diagnostics;

namespace SyvaTro.Graphics3D
{
	public class FrameRateCounter
	{
		private readonly RunningAverage _avg;
		private readonly Stopwatch _sw = new Stopwatch();

		public FrameRateCounter()
		{
			_avg = new RunningAverage(50);
		}

		public double Tick()
		{
			_sw.Stop();
			var elapsed = _sw.ElapsedTicks;

			_sw.Restart();

			// The first call returns 0 because the stopwatch was never started, and FrameRate
			// stays unchanged.
			if (elapsed == 0)
				return 0.0;

			return FrameRate = Stopwatch.Frequency / _avg.AddValue(elapsed);
		}

		public double FrameRate { get; private set; }
	}
}
