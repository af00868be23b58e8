/*
 * Watches cellular and Wi-Fi networks through a callback that is registered in the constructor.
 * Each availability, loss or capability change goes through one handler. The handler looks up the
 * network's capabilities, on Android 10 and below may bind the process to a matching Wi-Fi network
 * or unbind it on loss, logs the state, and raises AvailableNetworksChanged. Dispose unregisters
 * the callback and releases the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Microsoft.Extensions.Logging;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Models.Events;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Helpers
{
    /// <summary>
    /// Adds the affected network to the base availability arguments.
    /// </summary>
    public class NetworkChangedEventArgs : AvailableNetworksChangedEventArgs
    {
        public Network Network { get; }

        public NetworkChangedEventArgs(Network network, bool isWiFiAvailable, bool isInternetAvailable) : base(isWiFiAvailable, isInternetAvailable)
        {
            Network = network;
        }
    }
    
    public class ConnectivityHelper : ConnectivityManager.NetworkCallback, IConnectivityHelper
    {
        private readonly ILogger<ConnectivityHelper> _logger;
        private readonly IDebugSettingsService _debugSettingsService;
        /// <summary>
        /// Both system services are resolved from the application context on first use; the
        /// constructor triggers this for the connectivity manager when it registers.
        /// </summary>
        private readonly Lazy<ConnectivityManager> _connectivityManager = new Lazy<ConnectivityManager>(() => ConnectivityManager.FromContext(Application.Context));
        private readonly Lazy<WifiManager> _wifiManager = new Lazy<WifiManager>(() => WifiManager.FromContext(Application.Context));
        private readonly NetworkRequest _request;

        public event EventHandler<NetworkChangedEventArgs> AvailableNetworksChanged;

        public ConnectivityHelper(ILogger<ConnectivityHelper> logger, IDebugSettingsService debugSettingsService)
        {
            // The builder is disposed when the constructor ends, but the built request is kept so
            // Dispose can release it.
            using var builder = new NetworkRequest.Builder();

            // A request with several transport types matches a network that has any of them.
            _request = builder
                .AddTransportType(TransportType.Cellular)
                .AddTransportType(TransportType.Wifi)
                .Build();

            _connectivityManager.Value.RegisterNetworkCallback(_request, this);
            _logger = logger;
            _debugSettingsService = debugSettingsService;
        }

        public override void OnAvailable(Network network)
        {
            base.OnAvailable(network);

            HandleChange(network);
        }

        public override void OnLost(Network network)
        {
            base.OnLost(network);

            // Only a lost network is marked unavailable; this is what leads to the unbinding
            // below.
            HandleChange(network, available: false);
        }

        public override void OnCapabilitiesChanged(Network network, NetworkCapabilities networkCapabilities)
        {
            base.OnCapabilitiesChanged(network, networkCapabilities);

            // The capabilities passed here are not forwarded, so HandleChange queries them again.
            HandleChange(network);
        }

        private void HandleChange(Network network, NetworkCapabilities networkCapabilities = null, bool available = true)
        {
            // For a lost network the query can return null, and then internet and Wi-Fi transport
            // both read as false.
            networkCapabilities ??= _connectivityManager.Value.GetNetworkCapabilities(network);

            var isInternetAvailable = networkCapabilities?.HasCapability(NetCapability.Internet) ?? false;

            // This is whether the Wi-Fi radio is on, not whether this network is Wi-Fi; it is the
            // value sent as Wi-Fi availability.
            var wifiEnabled = _wifiManager.Value.IsWifiEnabled;

            var hasWifiTransport = networkCapabilities?.HasTransport(TransportType.Wifi) ?? false;

            var wifiInfo = _wifiManager.Value.ConnectionInfo;

            // This combined string is used for logging, and also as the match text whenever
            // ExtractSsid is not reached.
            var ssid = $"{wifiInfo?.SSID} {wifiInfo?.BSSID} ({wifiInfo?.MacAddress})";
            
            var (ssidValue, wasBound) = GetSsidAndBindNetwork(ssid, network, available, hasWifiTransport, wifiInfo);
#pragma warning disable IDE1005
            _logger?.LogDebug($"Connectivity Helper. IsWifiAvailable: {wifiEnabled}, IsInternetAvailable: {isInternetAvailable}, Available {available}, SSID: {ssidValue}, IsBound: {wasBound}");
#pragma warning restore IDE1005
            // The event is raised for every callback, including losses and unchanged states.
            AvailableNetworksChanged?.Invoke(this, new NetworkChangedEventArgs(network, wifiEnabled, isInternetAvailable));
        }

        private (string, bool) GetSsidAndBindNetwork(string ssid, Network network, bool available, bool hasWifiTransport, WifiInfo wifiInfo)
        {
            var wasBound = false;

            // Above Q (API 29) the method neither binds nor unbinds, and the combined string is
            // returned as it is.
            if (Build.VERSION.SdkInt > BuildVersionCodes.Q)
            {
                // Do not bind to the wifi network connection above Android 10 
                // because then exception occurs when there is no network access and you try to access the internet
                // presumably something with the binding to the wifi network for the official sites
                return (ssid, wasBound);
            }

            if (available && hasWifiTransport)
            {
                if (wifiInfo != null)
                {
                    // With no matching configured network this gives an empty string, so the
                    // checks below do not match and nothing is bound.
                    ssid = ExtractSsid(wifiInfo);
                }

                // && binds tighter than ||, so any SyvaTro SSID is accepted only when debug is
                // enabled, while SyvaTroRange is always accepted.
                if (ssid.Contains("SyvaTroRange") || _debugSettingsService.IsDebugEnabled && ssid.Contains("SyvaTro"))
                {
                    // The returned value is only logged by the caller.
                    wasBound = _connectivityManager.Value.BindProcessToNetwork(network);
                }
            }
            else if (!available)
            {
                // Passing null clears any process binding, whichever network was lost.
                _connectivityManager.Value.BindProcessToNetwork(null);
            }

            return (ssid, wasBound);
        }

        private string ExtractSsid(WifiInfo wifiInfo)
        {
            var ssid = string.Empty;
            
            // A null list of configured networks is treated as empty, which leaves the result
            // empty.
            var configuredNetworks = _wifiManager.Value.ConfiguredNetworks ?? new List<WifiConfiguration>();
            
            foreach (var networkConfiguration in configuredNetworks)
            {
                // A configured entry is matched to the current connection by its network id; the
                // first match wins.
                if (networkConfiguration.NetworkId != wifiInfo.NetworkId)
                {
                    continue;
                }

                ssid = $"{networkConfiguration.Ssid} {networkConfiguration.Bssid}";
                break;
            }

            return ssid;
        }

        private bool _isDisposed;

        /// <summary>
        /// The flag makes repeated Dispose calls no-ops; the callback is unregistered and the
        /// request released only on explicit disposal, before the base class releases the Java
        /// peer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                _connectivityManager.Value.UnregisterNetworkCallback(this);
                _request.Dispose();
            }

            _isDisposed = true;
            base.Dispose(disposing);
        }
    }
}
