/*
 * A debug screen for editing the server URLs, file upload, Wi-Fi, version and championship
 * settings. Initialize copies the stored values from the settings, debug settings and site
 * services into bindable properties. The user then edits them, picks a server from
 * EnvironmentViewModel (the choice comes back through EnvironmentSelectedEvent), or applies a
 * whole stage preset. SaveCommand checks every URL and the end date before it writes anything. It
 * then stores the values, logs out a temporary account, disconnects from the site server and
 * announces the change. Both saving and cancelling finish by closing back to the main screen.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using SyvaTro.DrivingRangeApp.Debugging.Models.Events;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Models.Events.Debug;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.Debugging.ViewModels
{
    public class ApiSettingsViewModel : BaseViewModel
    {
        private readonly ILogger<ApiSettingsViewModel> _logger;
        private readonly ISettingsService _settingsService;
        private readonly IDebugSettingsService _debugSettingsService;
        private readonly IUserInteraction _userInteraction;
        private readonly ISiteService _siteService;
        private readonly ILoginService _loginService;
        /// <summary>
        /// Used only to clear the remembered bay when settings are saved.
        /// </summary>
        private readonly INavigationFlowService _navigationFlowService;

        #region Properties

        /// <summary>
        /// Backing fields for the bound properties. Each property is assigned through SetProperty,
        /// and nothing here is persisted until DoSaveCommand runs.
        /// </summary>
        private bool _useActivities;
        private string _siteServerUrl;
        private string _cloudApiUrl;
        private string _cloudLoginUrl;
        private string _renderServerUrl;
        private string _golfPortalUrl;
        private string _debugRenderServerUrl;
        private string _fileUploadUrl;
        private string _fileUploadApiKey;
        private string _wifiSsid;
        private string _wifiPassphrase;
        private bool _useDebugWifi;
        private bool _useDebugVersion;
        private bool _isFriendsFeatureEnabled;
        private string _debugVersion;
        private bool _bullseyeChampionshipEnabled;
        private bool _bullseyeChampionshipAvailable;
        /// <summary>
        /// The end date is kept as text so it can be edited. It holds the "u" pattern written by
        /// Initialize (yyyy-MM-dd HH:mm:ssZ).
        /// </summary>
        private string _bullseyeChampionshipEndDate;

        public bool UseActivities
        {
            get => _useActivities;
            set => SetProperty(ref _useActivities, value);
        }

        public string SiteServerUrl
        {
            get => _siteServerUrl;
            set => SetProperty(ref _siteServerUrl, value);
        }

        public string CloudApiUrl
        {
            get => _cloudApiUrl;
            set => SetProperty(ref _cloudApiUrl, value);
        }

        public string CloudLoginUrl
        {
            get => _cloudLoginUrl;
            set => SetProperty(ref _cloudLoginUrl, value);
        }

        /// <summary>
        /// Shown for display only. DoSaveCommand never writes it back; the render URL that gets
        /// stored is DebugRenderServerUrl.
        /// </summary>
        public string RenderServerUrl
        {
            get => _renderServerUrl;
            set => SetProperty(ref _renderServerUrl, value);
        }

        public string GolfPortalUrl
        {
            get => _golfPortalUrl;
            set => SetProperty(ref _golfPortalUrl, value);
        }

        public string DebugRenderServerUrl
        {
            get => _debugRenderServerUrl;
            set => SetProperty(ref _debugRenderServerUrl, value);
        }

        public string FileUploadUrl
        {
            get => _fileUploadUrl;
            set => SetProperty(ref _fileUploadUrl, value);
        }

        /// <summary>
        /// On save the upload key and URL are written to both the debug settings service and the
        /// settings service.
        /// </summary>
        public string FileUploadApiKey
        {
            get => _fileUploadApiKey;
            set => SetProperty(ref _fileUploadApiKey, value);
        }

        public string WifiSsid
        {
            get => _wifiSsid;
            set => SetProperty(ref _wifiSsid, value);
        }

        public string WifiPassphrase
        {
            get => _wifiPassphrase;
            set => SetProperty(ref _wifiPassphrase, value);
        }

        public bool UseDebugWifi
        {
            get => _useDebugWifi;
            set => SetProperty(ref _useDebugWifi, value);
        }

        public bool UseDebugVersion
        {
            get => _useDebugVersion;
            set => SetProperty(ref _useDebugVersion, value);
        }

        public bool IsFriendsFeatureEnabled
        {
            get => _isFriendsFeatureEnabled;
            set => SetProperty(ref _isFriendsFeatureEnabled, value);
        }

        public string DebugVersion
        {
            get => _debugVersion;
            set => SetProperty(ref _debugVersion, value);
        }
        
        public bool BullseyeChampionshipEnabled
        {
            get => _bullseyeChampionshipEnabled;
            set => SetProperty(ref _bullseyeChampionshipEnabled, value);
        }

        public bool BullseyeChampionshipAvailable
        {
            get => _bullseyeChampionshipAvailable;
            set => SetProperty(ref _bullseyeChampionshipAvailable, value);
        }

        public string BullseyeChampionshipEndDate
        {
            get => _bullseyeChampionshipEndDate;
            set => SetProperty(ref _bullseyeChampionshipEndDate, value);
        }

        #endregion

        public ApiSettingsViewModel(IMvxNavigationService navigationService, IQuavitoEventService eventService,
           ISettingsService settingsService, IDebugSettingsService debugSettingsService,
           IUserInteraction userInteraction, ISiteService siteService, ILoginService loginService,
           ILogger<ApiSettingsViewModel> logger, INavigationFlowService navigationFlowService) : base(eventService, navigationService)
        {
            _settingsService = settingsService;
            _debugSettingsService = debugSettingsService;
            _userInteraction = userInteraction;
            _siteService = siteService;
            _loginService = loginService;
            _logger = logger;
            _navigationFlowService = navigationFlowService;

            // Selections published by EnvironmentViewModel are handled on the main thread, so the
            // property setters in OnEnvironmentSelected run there.
            eventService.GetEvent<EnvironmentSelectedEvent>().Subscribe(OnEnvironmentSelected, ThreadOption.Main);

            // The string is an environment type such as "API" or "SITE". EnvironmentViewModel gets
            // it in Prepare and sends it back in the event, and that value chooses which field
            // OnEnvironmentSelected fills.
            SelectEnvironmentCommand = new MvxAsyncCommand<string>(s => NavigationService.Navigate<EnvironmentViewModel, string>(s));

            SaveCommand = new MvxAsyncCommand(DoSaveCommand);

            // Writes nothing; it only closes and shows the main screen. DoSaveCommand also calls
            // it as its last step.
            CancelCommand = new MvxCommand(() =>
            {
                NavigationService.ChangePresentation(new MvxCloseAndShowMainScreenPresentationHint());
            });
            
            // Takes a stage label such as "Stage" and fills the API, login and golf portal fields
            // with that stage's defaults.
            ChangeAllEnvironment = new MvxCommand<string>(DoChangeAllEnvironment);
        }

        /// <summary>
        /// Copies the chosen server's link into the field that matches the environment type. Any
        /// type not listed is ignored.
        /// </summary>
        private void OnEnvironmentSelected(EnvironmentSelectedEventArgs args)
        {
            switch (args.EnvironmentType)
            {
                case "API":
                    CloudApiUrl = args.Environment.ServerDetail.Link;
                    break;
                case "SITE":
                    SiteServerUrl = args.Environment.ServerDetail.Link;
                    // A site choice also resets the API, login and golf portal URLs to the
                    // defaults for the site's stage, which overwrites any server picked for them
                    // earlier. Picking a staging site, for example, loads Defaults[Staging] into
                    // those three fields.
                    ChangeEnvironment(args.Environment.StageType);
                    break;
                case "LOGIN":
                    CloudLoginUrl = args.Environment.ServerDetail.Link;
                    break;
                case "RENDERSERVER":
                    RenderServerUrl = args.Environment.ServerDetail.Link;
                    // Both fields are set so the chosen render server is the one saved, because
                    // only DebugRenderServerUrl is written back.
                    DebugRenderServerUrl = args.Environment.ServerDetail.Link;
                    break;
                case "GOLFPORTAL":
                    GolfPortalUrl = args.Environment.ServerDetail.Link;
                    break;
            }
        }

        public override Task Initialize()
        {
            // AbsoluteUri gives a root address with a trailing slash, and TrimEnd removes it so
            // the field shows the bare address. DoSaveCommand parses the edited text back into a
            // Uri.
            SiteServerUrl = _settingsService.SiteBaseUrl.AbsoluteUri.TrimEnd('/');
            CloudApiUrl = _settingsService.CloudAPIBaseUrl.AbsoluteUri.TrimEnd('/');
            CloudLoginUrl = _settingsService.CloudLoginBaseUrl.AbsoluteUri.TrimEnd('/');
            // When the site service has no render server URL, placeholder text is shown instead.
            RenderServerUrl = _siteService.RenderServerUrl ?? "Render Server URL";
            DebugRenderServerUrl = _debugSettingsService.RenderServerUrl;
            FileUploadUrl = _debugSettingsService.FileUploadUrl;
            FileUploadApiKey = _debugSettingsService.FileUploadApiKey;
            WifiSsid = _debugSettingsService.WifiSsid;
            WifiPassphrase = _debugSettingsService.WifiPassphrase;
            UseDebugWifi = _debugSettingsService.UseDebugWifi;
            UseDebugVersion = _debugSettingsService.UseDebugVersion;
            DebugVersion = _debugSettingsService.DebugVersion;
            IsFriendsFeatureEnabled = _debugSettingsService.IsFriendsFeatureEnabled;
            GolfPortalUrl = _settingsService.GolfPortalBaseUrl.AbsoluteUri.TrimEnd('/');
            BullseyeChampionshipEnabled = _debugSettingsService.DebugBullseyeChampionshipEnabled;
            BullseyeChampionshipAvailable = _debugSettingsService.DebugBullseyeChampionshipAvailable;
            // The stored date is converted to UTC and written with "u", which ends in Z.
            // DoSaveCommand parses it with AssumeUniversal, so an unedited value saves back as the
            // same instant.
            BullseyeChampionshipEndDate = _debugSettingsService.DebugBullseyeChampionshipEndDate.ToUniversalTime().ToString("u");
            return base.Initialize();
        }

        public IMvxAsyncCommand SaveCommand { get; }
        public IMvxCommand CancelCommand { get; }
        public IMvxAsyncCommand<string> SelectEnvironmentCommand { get; }
        public IMvxCommand<string> ChangeAllEnvironment { get; }

        #region Commands

        /// <summary>
        /// Checks run in a fixed order: site, cloud API, login, debug render server, golf portal,
        /// end date. The first failure shows an alert and returns before any setting is written, so
        /// a rejected save leaves all stored values as they were.
        /// </summary>
        private async Task DoSaveCommand()
        {
            if (!Uri.TryCreate(SiteServerUrl, UriKind.Absolute, out var siteServerUri))
            {
                _userInteraction.Alert($"'{SiteServerUrl}' is not a valid site server URL.", null, Strings.Error, "OK");
                return;
            }

            if (!Uri.TryCreate(CloudApiUrl, UriKind.Absolute, out var apiServerUri))
            {
                _userInteraction.Alert($"'{CloudApiUrl}' is not a valid cloud API URL.", null, Strings.Error, "OK");
                return;
            }

            if (!Uri.TryCreate(CloudLoginUrl, UriKind.Absolute, out var loginServerUri))
            {
                _userInteraction.Alert($"'{CloudLoginUrl}' is not a valid cloud API URL.", null, Strings.Error, "OK");
                return;
            }

            // An empty or null debug render URL passes and is stored as is. Only non-empty text
            // must be an absolute URI.
            if (string.IsNullOrEmpty(DebugRenderServerUrl) == false && !Uri.TryCreate(DebugRenderServerUrl, UriKind.Absolute, out _))
            {
                _userInteraction.Alert($"'{DebugRenderServerUrl}' is not a valid render server URL.", null, Strings.Error, "OK");
                return;
            }

            if (!Uri.TryCreate(GolfPortalUrl, UriKind.Absolute, out var golfPortalServerUri))
            {
                _userInteraction.Alert($"'{GolfPortalUrl}' is not a golf portal server URL.", null, Strings.Error, "OK");
                return;
            }

            // The null provider means the current culture is used for parsing. AssumeUniversal
            // reads text with no zone as UTC, and text ending in Z keeps its stated zone.
            if (!DateTime.TryParse(BullseyeChampionshipEndDate, null, System.Globalization.DateTimeStyles.AssumeUniversal, out var parsedEndDate))
            {
                _userInteraction.Alert($"'{BullseyeChampionshipEndDate}' is not a valid end date.", null, Strings.Error, "OK");
                return;
            }

            // The site and golf portal URLs are always written. The API and login URLs are
            // compared with the stored value first, so their flags are true only when the value
            // really changes. Both flags go out in DebugApiChangedEvent.
            _settingsService.SiteBaseUrl = siteServerUri;

            var apiUrlChanged = false;
            if (_settingsService.CloudAPIBaseUrl != apiServerUri)
            {
                _settingsService.CloudAPIBaseUrl = apiServerUri;
                apiUrlChanged = true;
            }

            var loginUrlChanged = false;
            if (_settingsService.CloudLoginBaseUrl != loginServerUri)
            {
                _settingsService.CloudLoginBaseUrl = loginServerUri;
                loginUrlChanged = true;
            }

            _settingsService.GolfPortalBaseUrl = golfPortalServerUri;
            _debugSettingsService.RenderServerUrl = DebugRenderServerUrl;
            _debugSettingsService.WifiSsid = WifiSsid;
            _debugSettingsService.WifiPassphrase = WifiPassphrase;
            _debugSettingsService.UseDebugWifi = UseDebugWifi;
            _debugSettingsService.FileUploadApiKey = FileUploadApiKey;
            _debugSettingsService.FileUploadUrl = FileUploadUrl;
            // The same upload values go to the settings service as well as the debug settings
            // service.
            _settingsService.FileUploadApiKey = FileUploadApiKey;
            _settingsService.FileUploadUrl = FileUploadUrl;
            _debugSettingsService.UseDebugVersion = UseDebugVersion;
            _debugSettingsService.DebugVersion = DebugVersion;
            _debugSettingsService.IsFriendsFeatureEnabled = IsFriendsFeatureEnabled;
            _debugSettingsService.DebugBullseyeChampionshipEnabled = BullseyeChampionshipEnabled;
            _debugSettingsService.DebugBullseyeChampionshipAvailable = BullseyeChampionshipAvailable;
            // The end date text was parsed during validation above. Text without a zone is read
            // as UTC.
            var endDate = parsedEndDate.ToUniversalTime();
            _debugSettingsService.DebugBullseyeChampionshipEndDate = endDate;

            // The remembered bay is cleared on every save, whether or not the site URL changed.
            _navigationFlowService.LastSelectedBay = null;
            
            // Only temporary accounts are logged out here.
            if (_settingsService.TemporaryAccount)
            {
                _loginService.Logout(true);
            }

            try
            {
                // The disconnect gets a 10-second token. If it throws, including when the token
                // cancels it, DebugApiChangedEvent is not published and the error is logged. The
                // settings stay saved and the screen still closes.
                var cancellationTokenSource = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(10));
                await _siteService.DisconnectAsync(true, null, cancellationTokenSource.Token, true);
                EventService.GetEvent<DebugApiChangedEvent>().Publish(new DebugApiChangedEventArgs(apiUrlChanged, loginUrlChanged));
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Exception while disconnecting from the site server when changing apis");
            }

            // Runs after both success and a caught failure, closing back to the main screen.
            CancelCommand.Execute();
        }

        /// <summary>
        /// Turns the label into a stage and applies that stage's defaults. The site and render URLs
        /// are left unchanged.
        /// </summary>
        private void DoChangeAllEnvironment(string environment)
        {
            // Get StageType based on string input environment
            var stageType = GetStageType(environment);
            ChangeEnvironment(stageType);
        }

        /// <summary>
        /// The stage's default list is read by position: index 0 is the cloud API URL, 1 the login
        /// URL and 2 the golf portal URL.
        /// </summary>
        private void ChangeEnvironment(StageType stageType)
        {
            var stageDefaultUrls = EnvironmentDataHelper.Defaults[stageType];
            CloudApiUrl = stageDefaultUrls[0];
            CloudLoginUrl = stageDefaultUrls[1];
            GolfPortalUrl = stageDefaultUrls[2];
        }

        /// <summary>
        /// Matching is exact and case-sensitive. Any other value, such as "prod" or null, falls
        /// back to Production.
        /// </summary>
        private static StageType GetStageType(string environment)
        {
            return environment switch
            {
                "Prod" => StageType.Production,
                "Stage" => StageType.Staging,
                "Test" => StageType.Test,
                "Dev" => StageType.Development,
                "GraphQl" => StageType.GraphQl,
                _ => StageType.Production
            };
        }

        #endregion
    }
}
