/*
 * Event without a payload, published through the parameterless TacPubSubEvent.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.AppCore.Models.Events.BackgroundTaskService
{
    public class QuavitoBackgroundTasksFinishedInBackgroundEvent : TacPubSubEvent
    {
    }
}
