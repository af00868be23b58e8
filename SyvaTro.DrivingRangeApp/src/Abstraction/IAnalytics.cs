/*
 * Abstraction for sending a named event with string key-value properties.
 */
using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.Abstraction
{
    public interface IAnalytics
    {
        void TrackEvent(string eventName, IDictionary<string, string> eventProperties);
    }
}
