/*
 * Timer state as data: elapsed time, total duration, and pause, playing and done flags; the class
 * itself never advances them.
 */
namespace IxtaNia.Api
{
    public class Timer
    {
        public float Elapsed { get; set; }
        public float Duration { get; set; }
        public bool Pause { get; set; }
        public bool Playing { get; set; }
        public bool Done { get; set; }
    }
}
