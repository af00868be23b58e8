/*
 * Declares a session-resuming pub-sub event with no typed payload argument.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Session
{
    public class SessionResumingEvent : TacPubSubEvent
    {
    }
}
