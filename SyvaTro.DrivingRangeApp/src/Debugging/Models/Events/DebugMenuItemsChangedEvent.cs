/*
 * Declares DebugMenuItemsChangedEvent, a TacPubSubEvent subclass that carries no arguments.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Debugging.Models.Events
{
    public class DebugMenuItemsChangedEvent : TacPubSubEvent
    {

    }
}
