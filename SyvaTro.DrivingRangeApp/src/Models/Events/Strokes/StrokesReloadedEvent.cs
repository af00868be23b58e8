/*
 * Declares a strokes-reloaded pub-sub event with no typed payload argument.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Strokes
{
    public class StrokesReloadedEvent : TacPubSubEvent
    {
    }
}
