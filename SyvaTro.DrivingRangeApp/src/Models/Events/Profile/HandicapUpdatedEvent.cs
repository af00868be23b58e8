/*
 * Declares a handicap pub-sub event with no typed payload argument.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Profile
{
    public class HandicapUpdatedEvent : TacPubSubEvent
    {
    }
}
