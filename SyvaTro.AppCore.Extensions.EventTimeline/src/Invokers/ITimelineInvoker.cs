/*
 * Contract for a clock source that raises Invoked repeatedly between Start and Stop.
 */
using System;

namespace SyvaTro.AppCore.Extensions.EventTimeline.Invokers
{
    public interface ITimelineInvoker
    {
        event EventHandler Invoked;
        bool IsRunning { get; }
        void Start();
        void Stop();
    }
}
