/*
 * Turns app events into named analytics events with string-valued property dictionaries. The
 * constructor stores its services and, only when the app center is configured, subscribes handlers
 * for site, session, bay, stroke and game events on the UI thread. Each handler reads the current
 * state of the session, site, settings, navigation and Wi-Fi services at the moment the event
 * arrives, builds the properties and calls TrackEvent. TrackEvent drops events in demo mode unless
 * told otherwise, logs them, and forwards them to the analytics client only when the app center is
 * configured.
 */
using System;
using System.Collections.Generic;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Abstraction;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Events.Analytics;
using SyvaTro.DrivingRangeApp.Models.Events.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Session;
using SyvaTro.DrivingRangeApp.Models.Events.Site;
using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Microsoft.Extensions.Logging;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class AnalyticsService : IAnalyticsService
    {
        private readonly ISessionService _sessionService;
        private readonly ISiteService _siteService;
        private readonly ISettingsService _settingsService;
        private readonly ISystemInfoService _systemInfoService;
        private readonly ILogger<AnalyticsService> _logger;
        private readonly IDemoService _demoService;
        private readonly INavigationFlowService _navigationFlowService;
        private readonly IWifiService _wifiService;

        /// <summary>
        /// Expression-bodied, so the helper is fetched from the Wi-Fi service on every use; it is
        /// null when either the service or its helper is null.
        /// </summary>
        private WiFiLoggingHelper _wiFiLoggingHelper => _wifiService?.WiFiLoggingHelper;
        
        private readonly IAppCenter _appCenter;
        private readonly IAnalytics _analytics;

        public AnalyticsService(IQuavitoEventService eventService,
                                ISessionService sessionService,
                                ISiteService siteService,
                                ISettingsService settingsService,
                                ISystemInfoService systemInfoService,
                                ILogger<AnalyticsService> logger,
                                IDemoService demoService,
                                INavigationFlowService navigationFlowService,
                                IWifiService wifiService,
                                IAppCenter appCenter,
                                IAnalytics analytics)
        {
            _sessionService = sessionService;
            _siteService = siteService;
            _settingsService = settingsService;
            _systemInfoService = systemInfoService;
            _logger = logger;
            _demoService = demoService;
            _navigationFlowService = navigationFlowService;
            _wifiService = wifiService;
            _appCenter = appCenter;
            _analytics = analytics;

            // Without configuration no handler is registered, so none of the private handlers
            // below ever run; the public TrackEvent can still be called and will log without
            // forwarding.
            if (!_appCenter.Configured) { return; }

            eventService.GetEvent<SiteConnectedEvent>()
                .Subscribe(OnSiteConnected, ThreadOption.UIThread, true);
            eventService.GetEvent<SessionInitializedEvent>()
                .Subscribe(OnSessionInitialized, ThreadOption.UIThread, true);
            eventService.GetEvent<BayChangedEvent>()
                .Subscribe(OnBayChanged, ThreadOption.UIThread, true);
            
            
            eventService.GetEvent<StrokeFinalEvent>().Subscribe(OnStrokeFinal, ThreadOption.UIThread, true);
            
            eventService.GetEvent<GameSelectedAnalyticsEvent>().Subscribe(OnGameSelected, ThreadOption.UIThread, true);
            eventService.GetEvent<GameStartedAnalyticsEvent>().Subscribe(OnGameStarted, ThreadOption.UIThread, true);
            eventService.GetEvent<GameShareResultsClickedAnalyticsEvent>().Subscribe(OnShareGameResults, ThreadOption.UIThread, true);
            eventService.GetEvent<GameQuitAnalyticsEvent>().Subscribe(OnQuitGame, ThreadOption.UIThread, true);
        }

        /// <summary>
        /// Strokes that arrive while there is no current activity kind are not tracked at all;
        /// otherwise one "Strokes" event is sent, and a "Bay Type" event may follow.
        /// </summary>
        private void OnStrokeFinal(StrokeWrapper stroke)
        {
            var sessionType = _sessionService.CurrentActivity?.Kind;
            if (string.IsNullOrEmpty(sessionType))
            {
                return;
            }

            // All property values are strings: a missing club becomes "None Selected", and
            // booleans are written as "True" or "False".
            var clubString = _sessionService.Club != null ? _sessionService.Club.Name : "None Selected";
            var targetString = _sessionService.Target != null ? "True" : "False";
            var propBallString = _settingsService.Normalized ? "True" : "False";

            TrackEvent("Strokes", new Dictionary<string, string>()
            {
                { "Site", _siteService.SiteInfo?.DisplayName },
                { "Session Type", sessionType },
                { "Club", clubString },
                { "Target Selected", targetString },
                { "Pro Ball Selected", propBallString },
            });
            
            // track bay type as a seperat event
            if (_siteService.IsConnected 
                && _navigationFlowService.LastSelectedBay != null 
                && !_navigationFlowService.LastSelectedBay.IsExpired)
            {
                // Reached only while the site is connected and the last selected bay exists and
                // has not expired.
                var bayTypeString = _navigationFlowService.LastSelectedBay.Bay.IsDynamic ? "Dynamic" : "Fixed";
                TrackEvent("Bay Type", new Dictionary<string, string>()
                {
                    { "Site", _siteService.SiteInfo?.DisplayName },
                    { "Session Type", sessionType },
                    { "Bay Type", bayTypeString },
                });
            }
        }

        private void OnGameSelected(GameSelectedAnalyticsEventArgs args)
        {
            // The mapped display name and the raw game type are both sent, so an unmapped type can
            // still be identified.
            var gameName = GameTypeToAnalyticsGameName(args.GameType);

            TrackEvent("Game Selected", new Dictionary<string, string>()
            {
                { "Site", _siteService.SiteInfo?.DisplayName },
                { "Game", gameName },
                { "Game Type", args.GameType },
            });
        }

        private void OnGameStarted(GameStartedAnalyticsEventArgs args)
        {
            var gameName = GameTypeToAnalyticsGameName(args.GameType);

            TrackEvent("Game Started", new Dictionary<string, string>()
            {
                { "Site", _siteService.SiteInfo?.DisplayName },
                { "Game", gameName },
                { "No. Players", args.PlayerNumberString },
                { "Distance Type", args.DistanceTypeString },
                { "Rounds", args.RoundNumberString }
            });
        }

        /// <summary>
        /// This event carries only the game type string, not an args object.
        /// </summary>
        private void OnShareGameResults(string gameType)
        {
            var gameName = GameTypeToAnalyticsGameName(gameType);
            TrackEvent("Share Results Clicked", new Dictionary<string, string>()
            {
                { "Site", _siteService.SiteInfo?.DisplayName },
                { "Game", gameName },
            });
        }

        private void OnQuitGame(GameQuitAnalyticsEventArgs args)
        {
            var gameName = GameTypeToAnalyticsGameName(args.GameType);

            TrackEvent("Game Quit", new Dictionary<string, string>()
            {
                { "Site", _siteService.SiteInfo?.DisplayName },
                { "Game", gameName },
                { "No. Players", args.PlayerNumberString },
                { "Round no. when quitting", args.QuitRoundNumberString },
                { "Replay Game", args.ReplayGameString }
            });
        }

        private void OnSiteConnected()
        {
            // Reports the configured base URLs in their absolute form together with the kiosk mode
            // flag.
            TrackEvent("Connected", new Dictionary<string, string>()
            {
                { "Site", _siteService.SiteInfo?.DisplayName },
                { "Site URL", _settingsService.SiteBaseUrl.AbsoluteUri },
                { "Cloud Login URL", _settingsService.CloudLoginBaseUrl.AbsoluteUri },
                { "Cloud API URL", _settingsService.CloudAPIBaseUrl.AbsoluteUri },
                { "Kiosk Mode", _settingsService.KioskMode.ToString() }
            });
        }

        private void OnSessionInitialized()
        {
            TrackEvent("Session Initialized", new Dictionary<string, string>
            {
                { "Player Id", _sessionService.CurrentSession?.PlayerId ?? "N/A" },
                { "Temporary Account", _settingsService.TemporaryAccount.ToString() },
                { "Device Name", _systemInfoService.DeviceName }
            });
        }

        private void OnBayChanged(Bay bay)
        {
            // With a null helper the lifted comparison is false, so nothing is sent; an event is
            // sent only once some connection time has been recorded.
            if (_wiFiLoggingHelper?.ConnectionTimeTotalMiliseconds > 0)
            {
                string bayType = bay.IsDynamic ? "Dynamic" : "Fixed";
                // Dynamic bays are named by their world location; fixed bays use their name.
                string bayName = bay.IsDynamic ? bay.WorldLocation.ToString() : bay.Name;
                string eventName = "Range WiFi Connection";
                TrackEvent(eventName, new Dictionary<string, string>()
                {
                    { "Site", _siteService.SiteInfo?.DisplayName },
                    { "Connection Attempts", _wiFiLoggingHelper.ConnectionAttempts.ToString() },
                    { "Connection Milliseconds", _wiFiLoggingHelper.ConnectionTimeTotalMiliseconds.ToString() },
                    { "Bay Type", bayType },
                    { "Bay Name", bayName }
                });
                // The helper is reset right after its figures have been sent, not before.
                _wiFiLoggingHelper.Reset();
            }
        }

        /// <summary>
        /// Order matters: the demo check comes first, then logging, then forwarding only if
        /// configured. For example, with demo mode on and override false, only the "skipped" line
        /// is logged; with override true the event is logged and, when configured, sent.
        /// </summary>
        public void TrackEvent(string eventName, IDictionary<string, string> eventProperties, bool overrideDemoModeCheck = false)
        {
            if (_demoService.Enabled && !overrideDemoModeCheck)
            {
                _logger.LogInformation("TrackEvent {EventName} skipped, because demo mode is enabled", eventName);
                return;
            }
            // The @ in {@Properties} asks the structured logger to record the dictionary as an
            // object rather than as its ToString text.
            _logger.LogInformation("TrackEvent {EventName} with properties {@Properties}", eventName, eventProperties);

            if (_appCenter.Configured)
            {
                _analytics.TrackEvent(eventName, eventProperties); 
            }
        }

        /// <summary>
        /// Checks a fixed list of game-type prefixes by substring, in order, and the first match
        /// wins; any other type maps to "unknown game type".
        /// </summary>
        private static string GameTypeToAnalyticsGameName(string type)
        {
            if (type.Contains("urn:syvatro:dr:bulls-eye:"))          { return "BULLSEYE"; }
            if (type.Contains("urn:syvatro:dr:capture-the-flag:"))   { return "CAPTURE THE FLAG"; }
            if (type.Contains("urn:syvatro:dr:hit-it:"))             { return "HIT IT!"; }
            if (type.Contains("urn:syvatro:vg:play:"))               { return "Virtual Golf Course Play"; }

            return "unknown game type";
        }
    }
}
