/*
 * Forwards each event name and its string properties straight to App Center's static
 * Analytics.TrackEvent, adding nothing.
 */
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;

namespace SyvaTro.DrivingRangeApp.Abstraction
{
    public sealed class AnalyticsImplementation : IAnalytics
    {
        public void TrackEvent(string eventName, IDictionary<string, string> eventProperties)
            => Analytics.TrackEvent(eventName, eventProperties);
    }
}
