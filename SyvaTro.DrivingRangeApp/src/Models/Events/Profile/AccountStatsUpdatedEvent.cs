/*
 * Declares an account statistics pub-sub event with no typed payload argument.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Profile
{
    public class AccountStatsUpdatedEvent : TacPubSubEvent
    {
    }
}
