/*
 * Event class on the non-generic TacPubSubEvent, so it declares no argument type.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Language
{
    public class LanguageWillChangeEvent : TacPubSubEvent
    {
    }
}
