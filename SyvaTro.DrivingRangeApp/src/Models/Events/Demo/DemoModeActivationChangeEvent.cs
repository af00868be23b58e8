using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Demo
{
    // Event used when the demo mode starts/stops
    public class DemoModeActivationChangeEvent : TacPubSubEvent<bool> { }
}
