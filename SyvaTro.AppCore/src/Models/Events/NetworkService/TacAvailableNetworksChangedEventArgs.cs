/*
 * Payload telling subscribers whether Wi-Fi and internet are available. Both flags are set in the
 * constructor and have private setters.
 */
namespace SyvaTro.AppCore.Models.Events.NetworkService
{
    public class TacAvailableNetworksChangedEventArgs
    {
        public bool IsWiFiAvailable { get; private set; }

        public bool IsInternetAvailable { get; private set; }

        public TacAvailableNetworksChangedEventArgs(bool isWiFiAvailable, bool isInternetAvailable)
        {
            IsWiFiAvailable = isWiFiAvailable;
            IsInternetAvailable = isInternetAvailable;
        }
    }
}
