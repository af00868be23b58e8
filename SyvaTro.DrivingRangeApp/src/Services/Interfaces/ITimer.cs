/*
 * Declares a disposable timer with a settable Elapsed handler, start, stop and due-time change.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface ITimer : IDisposable
    {
        EventHandler Elapsed { get; set; }

        void Start();

        void Stop();

        void Change(TimeSpan dueTime);
    }
}
