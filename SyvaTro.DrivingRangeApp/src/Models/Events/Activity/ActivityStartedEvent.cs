/*
 * Event typed with the API Activity model, written in full because Activity alone names the
 * enclosing namespace here.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Activity
{
    public class ActivityStartedEvent : TacPubSubEvent<Api.Range.Abstractions.Models.Activity.Activity> { }
}
