/*
 * Event that delivers QuavitoBackgroundTaskFailedEventArgs to its subscribers.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.AppCore.Models.Events.BackgroundTaskService
{
    public class QuavitoBackgroundTaskFailedEvent : TacPubSubEvent<QuavitoBackgroundTaskFailedEventArgs>
    {
    }
}
