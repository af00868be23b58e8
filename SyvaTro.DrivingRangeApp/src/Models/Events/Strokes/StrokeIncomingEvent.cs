/*
 * Declares a pub-sub event whose payload is a range API StrokeMessage.
 */
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Strokes
{
    public class StrokeIncomingEvent : TacPubSubEvent<StrokeMessage>
    {
    }
}
