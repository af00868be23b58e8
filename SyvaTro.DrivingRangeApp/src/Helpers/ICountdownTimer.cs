using System;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    /// <summary>
    /// Counts down from a time span, ticking on the way and signalling the end.
    /// </summary>
    public interface ICountdownTimer : IDisposable
    {
        event EventHandler<TimeLeftEventArgs> Tick;

        event EventHandler CountdownCompleted;

        void Start(TimeSpan ts);

        void Stop();
    }
}
