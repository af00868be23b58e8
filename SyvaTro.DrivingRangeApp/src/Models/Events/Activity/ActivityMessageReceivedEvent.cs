/*
 * Declares an event class that derives from TacPubSubEvent, with ActivityMessageReceivedEventArgs
 * as its single type argument.
 */
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Activity
{
    public class ActivityMessageReceivedEvent : TacPubSubEvent<ActivityMessageReceivedEventArgs> { }
}
