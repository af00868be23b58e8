/*
 * Connects the app to the range WiFi network and reports the current WiFi connection, choosing one
 * of three connection flows by Android version and device check. ConnectToRangeWifi picks the SSID
 * and passphrase, which debug settings can override, and dispatches to one of three flows: a
 * settings flow finished by OnAvailableNetworksChanged, a NetworkRequest flow driven by
 * NetworkCallback, or a legacy WifiConfiguration flow that waits for a site server check. Each
 * flow turns an asynchronous platform callback or event into a TaskCompletionSource result that
 * the caller awaits. The two newer flows acquire a WiFi lock and bind the whole process to the
 * joined network; that binding, _wifiLock and _networkCallback stay until DisconnectRangeWifiQ
 * releases them. GetWifiInfo stands apart and returns null whenever no usable connection exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Provider;
using Java.Net;
using Microsoft.Extensions.Logging;
using MvvmCross;
using SyvaTro.AppCore.Models;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Exceptions;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using Xamarin.Essentials;
using WifiManager = Android.Net.Wifi.WifiManager;
using WifiConfiguration = Android.Net.Wifi.WifiConfiguration;
using WifiNetworkSpecifier = Android.Net.Wifi.WifiNetworkSpecifier;

namespace SyvaTro.DrivingRangeApp.Droid.Services {
    public sealed class WifiService : IWifiService {
        private readonly IQuavitoEventService _eventService;
        private readonly IConnectivityHelper _connectivityHelper;
        private readonly IUserInteraction _userInteraction;
        private readonly IsOnePlusDeviceUseCase _isOnePlusDeviceUseCase;
        private readonly ILogger<WifiService> _logger;
        public WiFiLoggingHelper WiFiLoggingHelper { get; }
        
        /// <summary>
        /// Both services are resolved from the MvvmCross container on first use of .Value rather
        /// than in the constructor, so they only need to be registered by the time a connection is
        /// attempted.
        /// </summary>
        private readonly Lazy<ISiteService> _siteService = new Lazy<ISiteService>(() => Mvx.IoCProvider.Resolve<ISiteService>());
        private readonly Lazy<IDebugSettingsService> _debugSettings = new Lazy<IDebugSettingsService>(() => Mvx.IoCProvider.Resolve<IDebugSettingsService>());

        /// <summary>
        /// Adapts the Android callback to delegates: OnAvailable and OnUnavailable forward to
        /// NetworkAvailable and NetworkUnavailable, and an unset delegate is skipped through the
        /// null-conditional call.
        /// </summary>
        private sealed class NetworkCallback : ConnectivityManager.NetworkCallback {
            public static bool ShouldHandleDefault { get; set; } = true;

            public Action<Network> NetworkAvailable { get; set; }
            public Action NetworkUnavailable { get; set; }
            
            public override void OnAvailable(Network network) {
                base.OnAvailable(network);
                NetworkAvailable?.Invoke(network);
            }

            public override void OnUnavailable() {
                base.OnUnavailable();
                NetworkUnavailable?.Invoke();
            }
        }

        /// <summary>
        /// Shared between the connect flows and DisconnectRangeWifiQ, which unregisters, releases
        /// and nulls them, so a later connect starts from a clean state.
        /// </summary>
        private NetworkCallback _networkCallback;
        private WifiManager.WifiLock _wifiLock;
        /// <summary>
        /// Created by ConnectToWifiAndroid11 and completed by OnAvailableNetworksChanged or by that
        /// method's result callback, whichever comes first; later TrySet calls have no effect.
        /// </summary>
        private TaskCompletionSource<bool> _wifiConnectTaskCompletionSource;

        public WifiService(
            ILogger<WifiService> logger,
            IQuavitoEventService eventService,
            IConnectivityHelper connectivityHelper,
            IUserInteraction userInteraction,
            IsOnePlusDeviceUseCase isOnePlusDeviceUseCase) {
            _eventService = eventService;
            _connectivityHelper = connectivityHelper;
            _userInteraction = userInteraction;
            _isOnePlusDeviceUseCase = isOnePlusDeviceUseCase;
            _logger = logger;

            WiFiLoggingHelper = new WiFiLoggingHelper();
        }

        /// <summary>
        /// Returns the result of the chosen flow. Exceptions from the flows propagate to the
        /// caller, for example VpnActiveException, WifiLocationPermissionException or a
        /// cancellation.
        /// </summary>
        public async Task<bool> ConnectToRangeWifi(bool debug = false, CancellationToken cancellationToken = default) {
            string ssid = "SyvaTroRange";
            string pwd = "RANGE_WIFI_PASSPHRASE";

            // When UseDebugWifi is on, the SSID and passphrase come from debug settings instead of
            // the built-in defaults.
            if(_debugSettings.Value.UseDebugWifi) {
                ssid = _debugSettings.Value.WifiSsid;
                pwd = _debugSettings.Value.WifiPassphrase;
            }
            // Restarts the connection timer and counts the attempt; the timer is stopped and
            // logged below only after a successful connect.
            WiFiLoggingHelper.UpdateTimer();
            WiFiLoggingHelper.IncrementCounter();

            // Use a network request on OnePlus phones
            var isOnePlus = _isOnePlusDeviceUseCase.Run();
            // Arms are tried in order. API 30 on an ordinary device takes the first arm. API 30
            // with isOnePlus true fails the guard and matches the second arm. API 29 fails "> Q"
            // and also takes the second arm. Anything older falls to the legacy flow.
            var connected = Build.VERSION.SdkInt switch {
                // When targeting Android 10 (API level 29), you must request the ACCESS_FINE_LOCATION permission in order to discover Wi-Fi networks. 
                //https://developer.android.com/guide/topics/connectivity/wifi-scan
                > BuildVersionCodes.Q when !isOnePlus => await ConnectToWifiAndroid11(ssid, pwd),
                >= BuildVersionCodes.Q => await ConnectToWifiQ(ssid, pwd, cancellationToken),
                _ => await ConnectToWifi(ssid, pwd) // Obsolete on Android 10
            };
            
            // A false result leaves the timer running and writes no connection info.
            if (connected)
            {
                WiFiLoggingHelper.StopTimer();
                _logger.LogTrace("{ConnectionInfoString}", WiFiLoggingHelper.GetWiFiConnectionInfoString());
            }
            return connected;
        }

        /// <summary>
        /// Handles AvailableNetworksChanged while ConnectToWifiAndroid11 waits. A network without a
        /// WiFi transport is ignored and the handler stays subscribed. A VPN network ends the wait
        /// with an exception. Any other network is bound, and the wait ends with true.
        /// </summary>
        private void OnAvailableNetworksChanged(object sender, NetworkChangedEventArgs args)
        {
            var network = args.Network;
            var context = Android.App.Application.Context;
            var connectivityManager = ConnectivityManager.FromContext(context);

            if (connectivityManager == null)
            {
                return;
            }

            var wifiManager = WifiManager.FromContext(context);
            if (wifiManager == null)
            {
                return;
            }

            var networkCapabilities = connectivityManager.GetNetworkCapabilities(network);
            // When capabilities are null, "?.HasTransport(...) == false" evaluates to false, so an
            // unknown network is not skipped here and also fails the VPN test below.
            if (networkCapabilities?.HasTransport(TransportType.Wifi) == false)
            {
                return;
            }

            // The VpnActiveException is thrown from the await in ConnectToWifiAndroid11, and the
            // handler unsubscribes so no later network completes the task.
            if (networkCapabilities?.HasTransport(TransportType.Vpn) == true)
            {
                _wifiConnectTaskCompletionSource?.TrySetException(new VpnActiveException());
                _connectivityHelper.AvailableNetworksChanged -= OnAvailableNetworksChanged;
                return;
            }

            // The DNS adjustment, WiFi lock and process binding all happen before the completion
            // source is set, so the awaiting caller resumes with traffic already routed over this
            // network.
            EnsurePrivateDnsNotActive(connectivityManager, network);

            _wifiLock =
                wifiManager.CreateWifiLock(WifiMode.FullHighPerf, "Range");
            _wifiLock?.Acquire();
            connectivityManager.BindProcessToNetwork(network);
            _connectivityHelper.AvailableNetworksChanged -= OnAvailableNetworksChanged;
            _wifiConnectTaskCompletionSource?.TrySetResult(true);
        }

        /// <summary>
        /// Only when private DNS is reported active does this replace the DNS server list on the
        /// LinkProperties returned for this network with the two fixed addresses; otherwise nothing
        /// changes.
        /// </summary>
        private static void EnsurePrivateDnsNotActive(ConnectivityManager connectivityManager, Network network)
        {
            var linkProperties = connectivityManager.GetLinkProperties(network);
            if (linkProperties?.IsPrivateDnsActive == true)
            {
                linkProperties.SetDnsServers(new List<InetAddress>
                {
                    InetAddress.GetByAddress(new byte[] {10, 240, 240, 10}),
                    InetAddress.GetByAddress(new byte[] {8, 8, 8, 8})
                });
            }
        }

        /// <summary>
        /// Reads the global airplane-mode setting and treats a missing value as 0, which means off.
        /// </summary>
        private static bool GetAirplaneMode(Context context) {
            return Settings.Global.GetInt(context.ContentResolver, Settings.Global.AirplaneModeOn, 0) != 0;
        }

        /// <summary>
        /// Requests the permission only when the check says it is not granted. Any exception is
        /// logged and yields false, so callers see a thrown exception and a refusal the same way.
        /// </summary>
        private async Task<bool> GetLocationPermission() {
            try {
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                if (status != PermissionStatus.Granted) {
                    status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                }

                if (status == PermissionStatus.Granted) {
                    return true;
                }
            } catch (Exception e) {
                _logger.LogError(e, "Failed to get Location Permission");
            }

            return false;
        }
        

        /// <summary>
        /// A missing WifiManager returns false silently. Disabled WiFi shows an alert, waits for
        /// the user to dismiss it, then returns false.
        /// </summary>
        private async Task<bool> CheckWifiEnabled(Context context) {
            var wifiManager = WifiManager.FromContext(context);

            if (wifiManager == null) {
                return false;
            }

            if (!wifiManager.IsWifiEnabled) {
                await _userInteraction.AlertAsync(Resources.Strings.WifiIssueDisabledWarningMessage, okText:"OK");
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Hands the credentials to WifiSettingsTask and waits for either
        /// OnAvailableNetworksChanged or the task's result callback to finish
        /// _wifiConnectTaskCompletionSource.
        /// </summary>
        private async Task<bool> ConnectToWifiAndroid11(string ssid, string password)
        {
            if (!await CheckWifiEnabled(Android.App.Application.Context))
            {
                return false;
            }

            var task = new WifiSettingsTask();
            // The completion source and the event subscription are set up before AddWifiSettings
            // is called, so both the callback and the handler have something to complete.
            _wifiConnectTaskCompletionSource = new TaskCompletionSource<bool>();
            _connectivityHelper.AvailableNetworksChanged += OnAvailableNetworksChanged;
            // On ok the wait stays open for the delay below. If no network finishes it first,
            // TrySetCanceled makes the await throw a cancellation; after a success that call does
            // nothing. A refusal completes with false at once.
            task.ResultCallback = (ok) => {
                if (ok)
                {
                    Task.Delay(TimeSpan.FromSeconds(15)) //Give the user 15 seconds to connect
                        .ContinueWith(t => {
                            _connectivityHelper.AvailableNetworksChanged -= OnAvailableNetworksChanged;
                            _wifiConnectTaskCompletionSource?.TrySetCanceled();
                        });
                }
                else {
                    //requestNetwork(specifier) does not throw an error when user denies the connection, just waits forever :D
                    _connectivityHelper.AvailableNetworksChanged -= OnAvailableNetworksChanged;
                    _wifiConnectTaskCompletionSource.TrySetResult(false);
                }
            };
            task.AddWifiSettings(ssid, password);
            
            // The cancellationToken passed to ConnectToRangeWifi is not used on this path; the
            // only limits are the timer and the refusal.
            return await _wifiConnectTaskCompletionSource.Task;            
        }

        /// <summary>
        /// Uses a WifiNetworkSpecifier request. It returns false on airplane mode, disabled WiFi or
        /// a missing system service, and throws WifiLocationPermissionException when permission is
        /// refused. Otherwise it resolves through the NetworkCallback or through cancellation.
        /// </summary>
        private async Task<bool> ConnectToWifiQ(string ssid, string password, CancellationToken cancellationToken = default) {
            string method = nameof(ConnectToWifiQ);
            var context = Android.App.Application.Context;
            if (GetAirplaneMode(context)) {
                _logger.LogWarning($"{method} Cannot connect to WiFi. Airplane Mode is turned ON!");
                return false;
            }

            if (!await CheckWifiEnabled(Android.App.Application.Context))
            {
                return false;
            }

            // The permission check and request run on the main thread because a request may show a
            // system dialog.
            if (!await MainThread.InvokeOnMainThreadAsync(GetLocationPermission)) {
                _logger.LogError($"{method} Cannot connect to WiFi. We didn't get location permission.");
                throw new WifiLocationPermissionException("Didn't get location permission");
            }

            cancellationToken.ThrowIfCancellationRequested();

            StringBuilder miniLog = new StringBuilder();
            miniLog.AppendLine($"{method} connecting to WiFi started. We are on Android Q or newer...");
            
            var tcs = new TaskCompletionSource<bool>();
            var connectivityManager = ConnectivityManager.FromContext(context);
            var wifiManager = WifiManager.FromContext(context);
            if (connectivityManager == null || wifiManager == null) {
                return false;
            }

            // Cancelling the token after this point completes tcs as canceled, so the await at the
            // end throws instead of returning.
            cancellationToken.Register(() => tcs.TrySetCanceled());
            
            try {
                miniLog.AppendLine(($"{method} first disconnect any WiFi..."));
                // Drops any earlier callback, WiFi lock and process binding before registering a
                // new callback, which replaces _networkCallback.
                DisconnectRangeWifiQ();

                miniLog.AppendLine($"{method} set up NetworkCallback...");
                // Each outcome waits 200 ms before completing tcs; the existing comments give the
                // reasons.
                _networkCallback = new NetworkCallback {
                    NetworkAvailable = (network) => {
                        miniLog.AppendLine($"{method} WiFi we requested is available. Create WiFi lock and bind process to network...");
                        _wifiLock = wifiManager.CreateWifiLock(WifiMode.FullHighPerf, "Range");
                        _wifiLock?.Acquire();

                        EnsurePrivateDnsNotActive(connectivityManager, network);
                        connectivityManager.BindProcessToNetwork(network);

                        // Check for race condition when connecting to a network.
                        // We need to give Android some time to wrap everything up.
                        // Otherwise requests towards our site test IP will fail.
                        Task.Delay(200).ContinueWith(_ => tcs.TrySetResult(true));
                    },
                    NetworkUnavailable = () => {
                        miniLog.AppendLine($"{method} WiFi we requested is unavailable. :(");
                        
                        // Check for race condition when connecting to a network.
                        // We need to give Android some time to wrap everything up
                        // otherwise Android might not show the correct error.
                        Task.Delay(200).ContinueWith(_ => tcs.TrySetResult(false));
                    },
                };

                // The specifier and request are disposed once RequestNetwork returns. The callback
                // stays registered until DisconnectRangeWifiQ unregisters it.
                using (var specifier = new WifiNetworkSpecifier.Builder()
                            .SetSsid(ssid)
                            .SetWpa2Passphrase(password)
                            .Build()) {

                    using (var networkRequest = new NetworkRequest.Builder()
                                .AddTransportType(TransportType.Wifi)
                                .SetNetworkSpecifier(specifier)
                                .Build()) {

                        cancellationToken.ThrowIfCancellationRequested();

                        miniLog.AppendLine($"{method} Requesting WiFi {ssid}... sending network request and spec");
                        connectivityManager.RequestNetwork(networkRequest, _networkCallback);
                    }
                }
            }
            catch (Exception e) {
                // The steps gathered so far are logged as an error before the exception is
                // rethrown to ConnectToRangeWifi.
                _logger.LogError(e,miniLog.ToString());
                throw;
            }

            // The log is written only when tcs completes with a value; a cancellation throws here
            // and skips it.
            bool connected = await tcs.Task.ConfigureAwait(false);
            
            _logger.LogInformation(miniLog.ToString());

            return connected;
        }

        /// <summary>
        /// Does nothing below Android 10, where the legacy flow holds no callback, lock or binding.
        /// </summary>
        public void DisconnectRangeWifi() {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q) {
                DisconnectRangeWifiQ();
            }
        }

        /// <summary>
        /// Clears the process binding first, then unregisters and disposes the callback and
        /// releases the lock. The fields are set to null, so a repeated call only clears the
        /// binding again.
        /// </summary>
        private void DisconnectRangeWifiQ() {
            var connectivityManager = ConnectivityManager.FromContext(Android.App.Application.Context);
            connectivityManager?.BindProcessToNetwork(null);

            if (_networkCallback != null) {
                connectivityManager?.UnregisterNetworkCallback(_networkCallback);
                _networkCallback.Dispose();
                _networkCallback = null;
            }
            
            if (_wifiLock != null) {
                _wifiLock.Release();
                _wifiLock.Dispose();
                _wifiLock = null;
            }
        }

        /// <summary>
        /// Legacy flow: it adds a WifiConfiguration and reconnects, then waits up to 10 seconds for
        /// a network-change event whose site server check succeeds. On timeout it returns false.
        /// </summary>
        [Obsolete("Obsolete from Android 10")]
        private async Task<bool> ConnectToWifi(string ssid, string password) {
            string method = nameof(ConnectToWifi);
            var context = Android.App.Application.Context;
            if (GetAirplaneMode(context)) {
                _logger.LogWarning($"{method} Cannot connect to WiFi. Airplane Mode is turned ON!");
                return false;
            }

            var wifiManager = WifiManager.FromContext(context);
            if (wifiManager == null) {
                return false;
            }

            // Unlike the newer flows, this one turns WiFi on itself instead of alerting the user.
            if (!wifiManager.IsWifiEnabled) {
                _logger.LogWarning($"{method} WiFi is not enabled. Enabling...");
                wifiManager.SetWifiEnabled(true);
            }

            if (Build.VERSION.SdkInt >= BuildVersionCodes.O) {
                // ConcurrentModificationException: probably caused by Mono.Android.NET.dll being updated from 5.9.x to 5.12.0 in 2.2.0. See workaround in https://stackoverflow.com/a/62651065.
                if (!await MainThread.InvokeOnMainThreadAsync(GetLocationPermission)) {
                    _logger.LogError($"{method} Cannot connect to WiFi. We didn't get location permission.");
                    throw new WifiLocationPermissionException("Didn't get location permission");
                }
            }

            StringBuilder miniLog = new StringBuilder();
            miniLog.AppendLine($"{method} starting...");

            var tcs = new TaskCompletionSource<bool>();

            // Setting a timeout for 10 seconds is a fairly
            // robust method to ensure this code doesn't stick around
            // forever.
            var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            CancellationToken cancellationToken = cts.Token;
            // When the 10-second token fires, tcs completes with false, so a missing or failing
            // site check ends in false and not in an exception.
            cancellationToken.Register(() => {
                tcs.TrySetResult(false);
            }, useSynchronizationContext: false);
            
            EventService.TacSubscriptionToken token = null;
            // Only a successful FastCheckSiteServerConnection completes the task. A faulted,
            // canceled or false check is ignored, and the next event or the timeout decides.
            token = _eventService.GetEvent<Models.Events.AvailableNetworksChangedEvent>().Subscribe((args) => {

                // Try to contact test site only if we have WiFi and Internet connection
                // this saves the app from trying to evaluate the state of the site and
                // updating the state in a potential race condition.
                if (args.IsWiFiAvailable && args.IsInternetAvailable) {
                    _siteService.Value.FastCheckSiteServerConnection().ContinueWith(t => {
                        if (t.IsFaulted || t.IsCanceled) {
                            return;
                        }

                        if (t.Result) {
                            token?.Dispose();   // sometimes this event can happen twice during a single transition. If we dispose twice the app crashes.
                            tcs.TrySetResult(true);
                        }
                    });
                }

            }, ThreadOption.BackgroundThread); // WifiService might be called on the background thread, so respond on background thread

            // For example, SSID Range becomes "\"Range\"", and passphrase abc becomes "\"abc\"".
            WifiConfiguration wifiConfig = new WifiConfiguration {
                // You might think that you have to escape the strings before you send them to the hotspot, 
                // but the double quotation marks that surround the SSID actually tell Android
                // to treat the string like it's a regular string.
                Ssid = "\"" + ssid + "\"",
                PreSharedKey = "\"" + password + "\""
            };

            miniLog.AppendLine($"{method} waiting until WiFi is enabled...");
            // Spins on a background task for at most 2 seconds until the SetWifiEnabled call above
            // takes effect. The loop cancels its own token so it is marked as finished.
            CancellationTokenSource blockUntilWifiIsEnabledCancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(2));
            await Task.Run(() => {
                    do {
                    } while (!wifiManager.IsWifiEnabled && !blockUntilWifiIsEnabledCancellationTokenSource.IsCancellationRequested);
                    blockUntilWifiIsEnabledCancellationTokenSource.Cancel();
                },
                blockUntilWifiIsEnabledCancellationTokenSource.Token).ConfigureAwait(false);
            
            // If WiFi is still off, no network is configured and the method waits out the
            // 10-second timeout, returning false.
            if (wifiManager.IsWifiEnabled) {
                miniLog.AppendLine($"{method} WiFi is enabled...");
                var configuredNetworks = wifiManager.ConfiguredNetworks?.ToArray() ?? Array.Empty<WifiConfiguration>();
                // The comparison uses the quoted SSID, so it matches only saved entries stored
                // with the same quotes. An existing entry is removed so the new passphrase is the
                // one used.
                var foundConfig =
                    configuredNetworks.FirstOrDefault(item => item.Ssid == wifiConfig.Ssid);
                if (foundConfig != null) {
                    miniLog.AppendLine($"{method} already found configuration for {ssid}, removing it...");
                    wifiManager.RemoveNetwork(foundConfig.NetworkId);
                }

                miniLog.AppendLine($"{method} adding configuration for {ssid} and toggling WiFi disconnect/reconnect.");
                // Disconnect, then EnableNetwork with true, then Reconnect makes Android switch to
                // the newly added entry. The site check above detects when that switch has taken
                // effect.
                int networkId = wifiManager.AddNetwork(wifiConfig);

                wifiManager.Disconnect();
                wifiManager.EnableNetwork(networkId, true);
                wifiManager.Reconnect();
            }

            return await tcs.Task.ConfigureAwait(false);
        }

        /// <summary>
        /// Returns null whenever there is nothing useful to report: airplane mode, no WifiManager,
        /// WiFi off, or no connection info.
        /// </summary>
        public WifiInfo GetWifiInfo() {
            var context = Android.App.Application.Context;
            if (GetAirplaneMode(context)) { 
                return null;
            }

            var wifiManager = WifiManager.FromContext(context);

            if (wifiManager == null) {
                return null;
            }

            if (!wifiManager.IsWifiEnabled) {
                return null;
            }

            if (wifiManager.ConnectionInfo == null) {
                return null;
            }

            var wifiInfo = new WifiInfo {
                Ssid = wifiManager.ConnectionInfo.SSID,
                Bssid = wifiManager.ConnectionInfo.BSSID,
                Rssi = wifiManager.ConnectionInfo.Rssi,
            };

            // An empty or blank BSSID is treated as not connected, so null is returned even though
            // an SSID may be present.
            if (string.IsNullOrWhiteSpace(wifiInfo.Bssid)) {
                return null;
            }

            return wifiInfo;
        }
    }
}
