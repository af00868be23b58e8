/*
 * Declares a site connection error pub-sub event with no typed payload argument.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Site
{
    public class SiteIsConnectedErrorEvent : TacPubSubEvent
    {
    }
}
