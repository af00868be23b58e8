/*
 * Tracks network reachability and the resolved IP address of the site server. At construction and
 * on each AvailableNetworksChanged from the connectivity helper, it refreshes the cached network
 * and internet status through Reachability. The change handler then republishes the event through
 * the event service. ForceUpdateDnsAsync resolves the site host within a timeout; when the address
 * moves from a known one, it replaces the shared HttpClient so new connections reach the new
 * server. The Wi-Fi and internet flags query ConnectivityManager live, while the status strings
 * come from the cached fields.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Net;
using Android.Provider;
using MvvmCross;
using Xamarin.Android.Net;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Models.Events;
using System.Linq;
using DnsClient;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Services
{
    public class NetworkService : INetworkService, INetworkInformation
    {
        private readonly ILogger<NetworkService> _logger;
        private readonly ISettingsService _settingsService;
        private readonly IQuavitoEventService _eventService;

        /// <summary>
        /// These three cached fields are written from background tasks and read by the properties
        /// without synchronization; they hold defaults until the first UpdateReachability finishes.
        /// </summary>
        NetworkStatus _internetConnectionStatus;
        NetworkStatus _networkConnectionStatus;
        string _ipAddresses;

        /// <summary>
        /// The host probed to decide the internet status.
        /// </summary>
        readonly string _remoteHost = "https://www.google.com";

        public NetworkService(ILogger<NetworkService> logger, IQuavitoEventService eventService, ISettingsService settingsService, IConnectivityHelper connectivityHelper)
        {
            _logger = logger;
            _eventService = eventService;
            _settingsService = settingsService;
            // Reachability keeps the logger in a static member, so the most recently constructed
            // service's logger is the one used.
            SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Reachability.Logger = _logger;

            connectivityHelper.AvailableNetworksChanged += HandleReachabilityChanged;

            // Logs the default values, since no reachability check has run yet.
            _logger.LogTrace($"NetworkService init state: {_networkConnectionStatus}, internetConnectionStatus ({_remoteHost}): {_internetConnectionStatus}");

            // Fire-and-forget: the constructor returns before either step finishes, and the DNS
            // refresh only starts after the reachability check.
            Task.Run(async () =>
            {
                await UpdateReachability().ConfigureAwait(false);
                await ForceUpdateDnsAsync().ConfigureAwait(false);
            });
        }

        private async Task UpdateReachability()
        {
            (_networkConnectionStatus, _ipAddresses) = Reachability.InternetConnectionStatus();
            _internetConnectionStatus = await Reachability.RemoteHostStatus(_remoteHost).ConfigureAwait(false);
        }

        /// <summary>
        /// Forcefully updates the (not so) regular dns cache for the site
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public async Task ForceUpdateDnsAsync(int timeout = 3)
        {
            try
            {
                // The timeout in seconds becomes the millisecond budget for Resolve, e.g. 3
                // becomes 3000.
                var resolvedAddresses =
                    await Resolve(_settingsService.SiteBaseUrl.Host, timeout * 1000).ConfigureAwait(false);

                // Only the first address is kept; it is null when Resolve timed out or the host
                // was invalid.
                var address = resolvedAddresses?.IPAddresses?.FirstOrDefault()?.ToString();

                // Null counts as a value here. Starting from null, a first result is stored
                // without a reset. A later, different address resets the client. A failed lookup
                // stores null, and the next successful lookup is then logged but does not reset.
                if (SiteServerIpAddress != address)
                {
                    _logger.LogInformation($"{nameof(ForceUpdateDnsAsync)} - site server IP address changed from: {SiteServerIpAddress} to {address}");

                    if (SiteServerIpAddress != null)
                    {
                        // A new HttpClient drops the old client's pooled connections to the
                        // previous address.
                        ResetHttpClient();
                        _logger.LogInformation($"{nameof(ForceUpdateDnsAsync)} - the HttpClient in Api.Range was reset");
                    }
                }

                SiteServerIpAddress = address;
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"{nameof(ForceUpdateDnsAsync)} - failed to resolve hostname: {_settingsService.SiteBaseUrl.Host}");
            }
        }

        private void ResetHttpClient()
        {
            var handler = new AndroidClientHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };

            var newHttpClient = new HttpClient(handler);
            // Swaps the client that HttpExtensions shares for API calls.
            HttpExtensions.ReplaceHttpClient(newHttpClient);
        }

        /// <summary>
        /// Returns the capabilities of the active network when it is validated
        /// </summary>
        private static NetworkCapabilities GetConnectedNetworkCapabilities()
        {
            // "connectivity" is the service name for ConnectivityManager.
            var connectivityManager = Android.App.Application.Context.GetSystemService("connectivity") as Android.Net.ConnectivityManager;
            if (connectivityManager == null)
                return null;

            var activeNetwork = connectivityManager.ActiveNetwork;
            var networkCapabilities = connectivityManager.GetNetworkCapabilities(activeNetwork);

            // Validated means the system has confirmed that this network reaches the internet; an
            // unvalidated or missing active network yields null.
            if (networkCapabilities?.HasCapability(NetCapability.Validated) == true)
            {
                return networkCapabilities;
            }
            
            // The method is static, so it takes the logger from the MvvmCross container and logs
            // only if one is registered.
            if (Mvx.IoCProvider.TryResolve(out ILogger<NetworkService> logger))
                logger.LogError($"{nameof(NetworkService)}", "Could not find any connected network...");
            
            return null;
        }

        private Task<ResolveState> Resolve(string hostNameOrAddress, int millisecond_time_out)
        {
            return Task.Run(async () =>
            {
                var completed = false;

                // The callback records a result only while the state is still Pending, so a lookup
                // that finishes after the timeout leaves Timeout in place.
                AsyncCallback callback = ar =>
                {
                    var ioContext = (ResolveState)ar.AsyncState;

                    if (ioContext.Result == ResolveType.Pending)
                    {
                        try
                        {
                            var host = Dns.EndGetHostEntry(ar);

                            if (host == null || host.AddressList == null || host.AddressList.Length == 0)
                            {
                                ioContext.Result = ResolveType.InvalidHost;
                            }
                            else
                            {
                                ioContext.IPAddresses = host.AddressList;
                                ioContext.Result = ResolveType.Completed;
                            }
                        }
                        catch
                        {
                            // Any exception from ending the lookup is treated as an invalid host.
                            ioContext.Result = ResolveType.InvalidHost;
                        }
                    }

                    // Set on every path, which ends the polling loop below.
                    completed = true;
                };

                var ioContext = new ResolveState(hostNameOrAddress);
                var result = Dns.BeginGetHostEntry(ioContext.HostName, callback, ioContext);

                // The budget counts loop passes, each awaiting at least 1 ms, so the time waited
                // is at least, not exactly, the given number of milliseconds.
                int miliCount = 0;
                while (!completed)
                {
                    miliCount++;
                    if (miliCount >= millisecond_time_out)
                    {
                        // Closing the wait handle does not cancel the lookup; only its late result
                        // is ignored.
                        result.AsyncWaitHandle.Close();
                        ioContext.Result = ResolveType.Timeout;
                        break;
                    }

                    await Task.Delay(1).ConfigureAwait(false);
                }

                _logger.LogTrace($"The result of Resolve for {ioContext.HostName} is {ioContext.Result}");

                // Only a completed lookup is returned; an invalid host or a timeout gives null.
                return ioContext.Result == ResolveType.Completed ? ioContext : null;
            });
        }

        /// <summary>
        /// Pending is the default value, so every new ResolveState starts as Pending.
        /// </summary>
        enum ResolveType
        {
            Pending,
            Completed,
            InvalidHost,
            Timeout
        }

        class ResolveState
        {
            public ResolveState(string hostName)
            {
                // An empty host throws inside Task.Run; the exception surfaces when
                // ForceUpdateDnsAsync awaits it, and it is caught and logged there.
                if (string.IsNullOrWhiteSpace(hostName))
                {
                    throw new ArgumentNullException(nameof(hostName));
                }

                HostName = hostName;
            }

            public ResolveType Result { get; set; }
            public string HostName { get; }
            public IPAddress[] IPAddresses { get; set; }
        }

        private void HandleReachabilityChanged(object sender, AvailableNetworksChangedEventArgs e)
        {
            Task.Run(async () =>
            {
                await UpdateReachability().ConfigureAwait(false);
                _logger.LogTrace($"{nameof(HandleReachabilityChanged)}: {_networkConnectionStatus}, internetConnectionStatus ({_remoteHost}): {_internetConnectionStatus}");
                // Published after the cache update, so subscribers that read the status strings
                // see refreshed values; the flags are copied from the incoming event, not
                // recomputed.
                _eventService.GetEvent<AvailableNetworksChangedEvent>().Publish(
                    new AvailableNetworksChangedEventArgs(e.IsWiFiAvailable, e.IsInternetAvailable));
            });
        }

        /// <summary>
        /// Check the site backend has MX entries, so the internet is considered working at the DrivingRangeApp
        /// </summary>
        /// <returns>true if the domain has one or more MX entries</returns>
        public async Task<bool> CheckDomainForMxDnsEntriesAsync(string domain, int timeout = 3)
        {
            try
            {
                // Queries go to fixed public resolvers rather than the device's DNS, with the
                // timeout given in seconds.
                IDnsQuery dnsQuery = new LookupClient(new[] {IPAddress.Parse("1.1.1.1"), IPAddress.Parse("8.8.8.8"), IPAddress.Parse("8.8.4.4")})
                {
                    Timeout = TimeSpan.FromSeconds(timeout),
                };

                var answer =
                    await dnsQuery.QueryAsync(domain, QueryType.MX, QueryClass.IN)
                        .ConfigureAwait(false);

                // True when the response carries any answer record at all.
                return answer?.Answers?.Any() == true;
            }
            catch (DnsResponseException e)
            {
                // Only DNS response errors are caught here; other exceptions reach the caller.
                _logger.LogError(e, $"{nameof(CheckDomainForMxDnsEntriesAsync)} - failed on domain: {domain}");
            }

            return false;
        }

        public bool IsWiFiAvailable => GetConnectedNetworkCapabilities()?.HasTransport(TransportType.Wifi) == true;

        public bool IsInternetAvailable
        {
            get
            {
                var capabilities = GetConnectedNetworkCapabilities();
                // Only Wi-Fi or cellular transports count, so a validated network on any other
                // transport reports no internet.
                return capabilities != null && (capabilities.HasTransport(TransportType.Wifi) || capabilities.HasTransport(TransportType.Cellular));
            }
        }

        public string InternetStatus => _internetConnectionStatus.ToHumanString();

        public string NetworkStatus => _networkConnectionStatus.ToHumanString();

        public string IpAddress => _ipAddresses;

        /// <summary>
        /// Stays null until the first successful resolve and is only set by ForceUpdateDnsAsync.
        /// </summary>
        public string SiteServerIpAddress { get; private set; } = null;
    }
}
