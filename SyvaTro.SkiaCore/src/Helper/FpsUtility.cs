/*
 * Counts calls within each wall-clock second and returns the count from the last full second, so
 * it returns 0 until the first second has passed.
 */
using System;

namespace SyvaTro.SkiaCore.Helper
{
	public class FpsUtility
	{
		private int lastTick;

		private int lastFrameRate;
		private int frameRate;

		public int CalculateFrameRate()
		{
			if (lastTick == 0)
			{
				lastTick = Environment.TickCount;
			}

			if (Environment.TickCount - lastTick >= 1000)
			{
				lastFrameRate = frameRate;
				frameRate = 0;
				lastTick = Environment.TickCount;
			}

			frameRate++;

			return lastFrameRate;
		}
	}
}
