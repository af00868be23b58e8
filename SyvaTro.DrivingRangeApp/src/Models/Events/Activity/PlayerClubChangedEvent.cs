/*
 * Event class that derives from TacPubSubEvent, typed with PlayerClubChangedEventArgs from the API
 * abstractions.
 */
using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Activity
{
    public class PlayerClubChangedEvent : TacPubSubEvent<PlayerClubChangedEventArgs> { }
}
