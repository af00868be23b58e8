/*
 * Analytics event class that derives from TacPubSubEvent and takes a string as its type argument.
 */
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Games;

namespace SyvaTro.DrivingRangeApp.Models.Events.Analytics
{
    public class GameShareResultsClickedAnalyticsEvent : TacPubSubEvent<string>
    {
    }
}
