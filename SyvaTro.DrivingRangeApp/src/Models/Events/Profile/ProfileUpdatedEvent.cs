/*
 * Event class on the non-generic TacPubSubEvent, so it declares no argument type.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Profile
{
    public class ProfileUpdatedEvent : TacPubSubEvent
    {
    }
}
