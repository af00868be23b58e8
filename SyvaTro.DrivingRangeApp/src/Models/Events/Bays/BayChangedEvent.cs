/*
 * Event class that derives from TacPubSubEvent and takes the API Bay model as its type argument.
 */
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Bays
{
    public class BayChangedEvent : TacPubSubEvent<Bay> { }
}
