/*
 * Event class that derives from TacPubSubEvent, typed with the API BayActivityEndedEventArgs,
 * which is written with its fully qualified name.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Activity
{
    public class BayActivityEndedEvent : TacPubSubEvent<Api.Range.Abstractions.Models.Activity.Events.BayActivityEndedEventArgs> { }
}
