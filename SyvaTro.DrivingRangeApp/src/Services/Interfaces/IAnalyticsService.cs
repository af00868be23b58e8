using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Sends usage events.
    /// </summary>
    public  interface IAnalyticsService
    {
        /// <summary>
        /// Track event in AppCenter
        /// </summary>
        /// <param name="eventName">The name of the event</param>
        /// <param name="eventProperties">Additional event data</param>
        /// <param name="overrideDemoModeCheck">Whether currently being in demo mode should be ignored in regards to tracking this event. False by default</param>
        void TrackEvent(string eventName, IDictionary<string, string> eventProperties, bool overrideDemoModeCheck = false);
    }
}
