/*
 * Declares a pub-sub event whose payload is a StateManagementEventArgs instance.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Site
{
    public class StateManagementEvent : TacPubSubEvent<StateManagementEventArgs>
    {
    }
}
