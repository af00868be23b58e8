/*
 * Event that delivers QuavitoBackgroundTaskProgressEventArgs to its subscribers.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.AppCore.Models.Events.BackgroundTaskService
{
	public class QuavitoBackgroundTaskProgressEvent : TacPubSubEvent<QuavitoBackgroundTaskProgressEventArgs>
    {
    }
}
