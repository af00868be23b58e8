/*
 * Event class that derives from TacPubSubEvent and takes PlayerLeftActivityEventArgs from the API
 * abstractions as its type argument.
 */
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Activity
{
    public class PlayerLeftEvent : TacPubSubEvent<PlayerLeftActivityEventArgs> { }
}
