/*
 * Declares a pub-sub event whose payload is an OutOfBoundsEventType value.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Strokes
{
    public class OutOfBoundsEvent : TacPubSubEvent<OutOfBoundsEventType>
    {
    }
}
