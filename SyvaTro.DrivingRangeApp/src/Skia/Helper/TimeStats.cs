/*
 * Plain holder for two settable long nanosecond frame-time values.
 */
namespace SyvaTro.DrivingRangeApp.Skia.Helper
{
    public class TimeStats
    {

        public long FrameTimeNanos { get; set; }

        public long FrameTimeNanosLast { get; set; }
    }

}
