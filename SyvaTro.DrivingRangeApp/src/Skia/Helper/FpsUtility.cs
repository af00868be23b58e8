/*
 * Counts calls to CalculateFrameRate per window of at least 1000 ms and returns the previous
 * window's count, so it reports 0 throughout the first window.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Skia.Helper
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
