/*
 * Declares a pub-sub event whose payload is an Activity; the alias pins Activity to the range API
 * model type.
 */
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Session
{
    using Activity = SyvaTro.Api.Range.Abstractions.Models.Activity.Activity;

    public class SessionResumedEvent : TacPubSubEvent<Activity>
    {
    }
}
