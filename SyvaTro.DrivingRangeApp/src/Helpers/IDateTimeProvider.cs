using System;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    /// <summary>
    /// The clock, behind an interface so that timers can be driven from tests.
    /// </summary>
    public interface IDateTimeProvider
    {
        DateTime AdjustedUtcNow { get; }
    }
}
