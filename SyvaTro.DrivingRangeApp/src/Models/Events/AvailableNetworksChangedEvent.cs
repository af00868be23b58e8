/*
 * Declares a pub-sub event whose payload reports whether Wi-Fi and internet access are available;
 * both flags are set once by the constructor and are read-only afterwards.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events
{
    public class AvailableNetworksChangedEvent : TacPubSubEvent<AvailableNetworksChangedEventArgs>
    {
    }

    public class AvailableNetworksChangedEventArgs
    {
        public bool IsWiFiAvailable { get; private set; }
        public bool IsInternetAvailable { get; private set; }

        public AvailableNetworksChangedEventArgs(bool isWiFiAvailable, bool isInternetAvailable)
        {
            IsWiFiAvailable = isWiFiAvailable;
            IsInternetAvailable = isInternetAvailable;
        }
    }
}
