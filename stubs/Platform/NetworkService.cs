// Stands in for the Android network service (the Android views' NetworkService): this machine's network interfaces
// stand for Wi-Fi and internet, a change of them is published as on Android, the site server's address
// is looked up in DNS, and MX entries are asked of the system's resolvers.
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using DnsClient;
using Microsoft.Extensions.Logging;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Events;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Platforms.Console
{
    /// <summary>
    /// Both flags come from one check (any network interface that is not Down), so internet counts
    /// as available whenever Wi-Fi does. SiteServerIpAddress stays null until the lookup started in
    /// the constructor finishes, and a failed or timed-out lookup is only logged.
    /// </summary>
    public class NetworkService : INetworkService
    {
        private readonly ILogger<NetworkService> _logger;
        private readonly ISettingsService _settingsService;

        public NetworkService(ILogger<NetworkService> logger, IQuavitoEventService eventService, ISettingsService settingsService)
        {
            _logger = logger;
            _settingsService = settingsService;
            NetworkChange.NetworkAvailabilityChanged += (sender, e) => eventService.GetEvent<AvailableNetworksChangedEvent>()
                .Publish(new AvailableNetworksChangedEventArgs(IsWiFiAvailable, IsInternetAvailable));
            Task.Run(() => ForceUpdateDnsAsync());
        }

        public bool IsWiFiAvailable => NetworkInterface.GetAllNetworkInterfaces().Any(i => i.OperationalStatus != OperationalStatus.Down);

        public bool IsInternetAvailable => IsWiFiAvailable;

        public string SiteServerIpAddress { get; private set; }

        public async Task ForceUpdateDnsAsync(int timeout = 3)
        {
            try
            {
                using var cancellation = new CancellationTokenSource(TimeSpan.FromSeconds(timeout));
                var addresses = await Dns.GetHostAddressesAsync(_settingsService.SiteBaseUrl.Host, cancellation.Token).ConfigureAwait(false);
                SiteServerIpAddress = addresses.FirstOrDefault()?.ToString();
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"{nameof(ForceUpdateDnsAsync)} - failed to resolve hostname: {_settingsService.SiteBaseUrl.Host}");
            }
        }

        public async Task<bool> CheckDomainForMxDnsEntriesAsync(string domain, int timeout = 3)
        {
            try
            {
                var lookup = new LookupClient(new LookupClientOptions { Timeout = TimeSpan.FromSeconds(timeout) });
                var answer = await lookup.QueryAsync(domain, QueryType.MX).ConfigureAwait(false);
                return answer.Answers.Any();
            }
            catch (DnsResponseException e)
            {
                _logger.LogError(e, $"{nameof(CheckDomainForMxDnsEntriesAsync)} - failed on domain: {domain}");
            }

            return false;
        }
    }
}
