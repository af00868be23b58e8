using System.Threading.Tasks;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Connectivity checks against the local network, the Internet gateway and the site server.
    /// </summary>
    public interface INetworkService
    {
        /// <summary>
        /// Indicates if iPad or Android device is connected to any Wi-Fi
        /// </summary>
        bool IsWiFiAvailable { get; }

        /// <summary>
        /// Indicates if iPad or Android device has access to a gateway
        /// used to connect to Internet.
        /// </summary>
        bool IsInternetAvailable { get; }

        /// <summary>
        /// Returns the Site Server IP address as string
        /// </summary>
        string SiteServerIpAddress { get; }

        /// <summary>
        /// Forces the device to update its DNS on the main interface
        /// </summary>
        /// <param name="timeout">Max amount of seconds to wait for the device to complete its update</param>
        Task ForceUpdateDnsAsync(int timeout = 3);

        /// <summary>
        /// Checks if the device has gateway access.
        /// </summary>
        /// <param name="timeout">Maximum amount of seconds used to resolve.</param>
        /// <returns>If the DNS entry was resolved.</returns>
        Task<bool> CheckDomainForMxDnsEntriesAsync(string domain, int timeout = 3);
    }
}
