/*
 * Turns network states into display labels and queries connectivity on Android.
 * NetworkStatusExtensions maps a NetworkStatus to a short label. Reachability offers separate
 * probes: a Java host reachability check, an HTTP GET to a remote address, and checks of the
 * active network's transport and validation through the system ConnectivityManager.
 * RemoteHostStatus calls InternetConnectionStatus once a request succeeds, and every transport
 * check goes through the private IsConnected helper.
 */
using Microsoft.Extensions.Logging;
using SyvaTro.DrivingRangeApp.Droid.Shared.Services;
using Android.Net;
using Android.App;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using Java.Net;
using System;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public static class NetworkStatusExtensions
    {
        public static string ToHumanString(this NetworkStatus status)
        {
            switch (status)
            {
                case NetworkStatus.NotReachable:
                    return "Not Reachable";

                case NetworkStatus.ReachableViaCarrierDataNetwork:
                    return "Cellular";

                case NetworkStatus.ReachableViaEthernet:
                    return "Ethernet";

                case NetworkStatus.ReachableViaWiFiNetwork:
                    return "WiFi";
    
                // Any value not listed above, including an undefined enum value, falls here and
                // reads "Unknown".
                default:
                    return "Unknown";
            }
        }
    }

    public static class Reachability
    {
        private static readonly HttpClient _httpClient = new HttpClient();
        /// <summary>
        /// Milliseconds passed to IsReachable.
        /// </summary>
        private static readonly int _reachabilityTimeout = 10000;

        /// <summary>
        /// While null, RemoteHostStatus still returns NotReachable on errors but logs nothing.
        /// </summary>
        internal static ILogger<NetworkService> Logger { get; set; }

        /// <summary>
        /// Only an unresolvable host is turned into false; other exceptions from the lookup or
        /// probe reach the caller.
        /// </summary>
        public static bool IsHostReachable(string host)
        {
            try
            {
                // A reachability check that can block for up to 10 seconds; call it off the UI
                // thread.
                return InetAddress.GetByName(host).IsReachable(_reachabilityTimeout);
            }
            catch (UnknownHostException)
            {
                // Network is currently offline.
            }

            return false;
        }

        /// <summary>
        /// hostName is passed to GetAsync as the request URI, and the client has no base address,
        /// so it must be absolute. A non-success status code and any caught exception both give
        /// NotReachable.
        /// </summary>
        public static async Task<NetworkStatus> RemoteHostStatus(string hostName)
        {
            if (_httpClient != null)
            {
                // ConnectionClose is set on the shared client, so it applies to every request it
                // sends.
                _httpClient.DefaultRequestHeaders.ConnectionClose = true;
                try
                {
                    using (var response = await _httpClient.GetAsync(hostName).ConfigureAwait(false))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            // A success response reports the local transport type, not the path to
                            // the remote host.
                            return InternetConnectionStatus().Item1;
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger?.LogError(e, "Error resolving remote address.");
                }
            }

            return NetworkStatus.NotReachable;
        }

        public static (NetworkStatus, string) InternetConnectionStatus()
        {
            // The IP list is gathered before the transport checks, so every tuple returned below
            // carries it.
            var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(global::Android.App.Application.ConnectivityService);
            string ipAddress = GetIpAddresses(connectivityManager);
            // Checks run Wi-Fi, then cellular, then Ethernet; the first match wins.
            if (IsConnected(connectivityManager, TransportType.Wifi))
                return (NetworkStatus.ReachableViaWiFiNetwork, ipAddress);
            if (IsConnected(connectivityManager, TransportType.Cellular))
                return (NetworkStatus.ReachableViaCarrierDataNetwork, ipAddress);
            if (IsConnected(connectivityManager, TransportType.Ethernet))
                return (NetworkStatus.ReachableViaEthernet, ipAddress);

            // Even when no transport matches, the tuple still carries whatever addresses were
            // found, possibly an empty string.
            return (NetworkStatus.NotReachable, ipAddress);
        }

        /// <summary>
        /// Only Wi-Fi is tested, so an active cellular or Ethernet network gives NotReachable.
        /// </summary>
        public static NetworkStatus LocalWifiConnectionStatus()
        {
            var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(global::Android.App.Application.ConnectivityService);
            if (IsConnected(connectivityManager, TransportType.Wifi))
                return NetworkStatus.ReachableViaWiFiNetwork;
            return NetworkStatus.NotReachable;
        }

        public static bool IsNetworkAvailable()
        {
            var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(global::Android.App.Application.ConnectivityService);
            // Only the active network is inspected; other connected networks are ignored.
            var activeNetwork = connectivityManager.ActiveNetwork;
            var networkCapabilities = connectivityManager.GetNetworkCapabilities(activeNetwork);

            // Reports available only when the active network is validated, not just connected.
            return networkCapabilities?.HasCapability(NetCapability.Validated) ?? false;
        }

        private static bool IsConnected(ConnectivityManager connectivityManager, TransportType type)
        {
            if (connectivityManager is null)
                return false;
            var activeNetwork = connectivityManager.ActiveNetwork;
            var networkCapabilities = connectivityManager.GetNetworkCapabilities(activeNetwork);
            // A null active network or null capabilities gives false rather than throwing.
            return networkCapabilities?.HasTransport(type) ?? false;
        }

        private static string GetIpAddresses(ConnectivityManager connectivityManager)
        {
            // The addresses come from the active network only.
            var activeConnection = connectivityManager.ActiveNetwork;
            string ipAddress = string.Empty;

            // Each network interface can have multiple addresses
            try
            {
                var link = connectivityManager.GetLinkProperties(activeConnection);
                // Keeps only addresses containing "." (IPv4); any failure yields an empty string.
                ipAddress = string.Join(", ", link.LinkAddresses.Select(la => la.Address?.HostAddress).Where(la => la != null && la.Contains(".")));
            }
            catch { }

            return ipAddress;
        }
    }
}
