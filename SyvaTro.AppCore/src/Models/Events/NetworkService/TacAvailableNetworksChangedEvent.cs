using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.AppCore.Models.Events.NetworkService
{
    /// <summary>
    /// This event will be raised upon changes in available connectivity.
    /// <see cref="TacAvailableNetworksChangedEventArgs"/> for event parameter information
    /// </summary>
    public class TacAvailableNetworksChangedEvent : TacPubSubEvent<TacAvailableNetworksChangedEventArgs>
    {
    }
}
