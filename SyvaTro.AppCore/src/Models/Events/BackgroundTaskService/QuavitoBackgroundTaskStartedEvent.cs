/*
 * Event whose payload is the QuavitoBackgroundTask itself, with no separate argument type.
 */
using SyvaTro.AppCore.Models.BackgroundTasks;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.AppCore.Models.Events.BackgroundTaskService
{
    public class QuavitoBackgroundTaskStartedEvent : TacPubSubEvent<QuavitoBackgroundTask>
    {
    }
}
