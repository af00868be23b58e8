/*
 * Declares a last-stroke-deleting pub-sub event with no typed payload argument.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Strokes
{
    public class LastStrokeDeletingEvent : TacPubSubEvent
    {
    }
}
