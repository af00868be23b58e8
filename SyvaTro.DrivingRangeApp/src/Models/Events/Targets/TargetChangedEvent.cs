/*
 * Declares a pub-sub event whose payload is a range API Target.
 */
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Targets
{
    public class TargetChangedEvent : TacPubSubEvent<Target>
    {
    }
}
