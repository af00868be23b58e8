/*
 * Event class that derives from TacPubSubEvent and takes an int as its single type argument.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Game
{
    public class KeyboardChangedEvent : TacPubSubEvent<int> { }
}
