/*
 * Gets the device onto the range network and connected to the range server during onboarding. On
 * first appearance it runs the connect command, which first skips ahead for an uninitialised demo
 * or a failed site initialisation. It then checks whether the server is already reachable, joins
 * the range WiFi if not, and connects under a retry and timeout policy. On success it preloads
 * sponsor and partner images and continues the flow; failures become alerts, a logout, a return to
 * the root or a WiFi disconnect. Two linked cancellation sources let closing or reappearing abort
 * the work, and each run's steps are gathered in a mini log written once.
 */
using System;
using System.IO;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Humanizer;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Polly;
using Polly.Timeout;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.Models;
using SyvaTro.AppCore.Services.Interfaces;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Exceptions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Models.Events;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Shared.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using System.Text;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding
{
    /// <summary>
    /// Exposes Connecting for the spinner, diagnostic strings for the kiosk screen, and the two
    /// commands the view binds to.
    /// </summary>
    public class ConnectViewModel : BaseActivityFlowViewModel
    {
        private readonly ILogger<ConnectViewModel> _logger;
        private readonly IWifiService _wifiService;
        private readonly IDebugSettingsService _debugSettingsService;
        private readonly INavigationFlowService _navigationFlowService;
        private readonly ISiteService _siteService;
        private readonly IDemoService _demoService;
        private readonly ILoginService _loginService;
        private readonly IUserInteraction _userInteraction;
        private readonly ISystemInfoService _systemInfoService;
        private readonly INetworkInformation _networkInformation;
        private readonly IQuavitoImageLoader _imageLoader;
        private readonly IPlatformHelperService _platformHelperService;
        private readonly IsKioskAndroidUseCase _isKioskAndroidUseCase;
        private readonly IsTabletUseCase _isTabletUseCase;
        /// <summary>
        /// Counts connect runs that got past the demo and site-init checks. It is raised in the
        /// finally block, so a run that ends early or fails still counts, and its value only
        /// appears in the mini log.
        /// </summary>
        private int _tryCount;
        /// <summary>
        /// Parent source for a whole connect run. Its token reaches the server connect directly and
        /// the WiFi join through the linked source below, so cancelling it stops both.
        /// </summary>
        private CancellationTokenSource _connectionCancellationTokenSource;
        /// <summary>
        /// Linked to the connection source, so it can be cancelled on its own when a kiosk returns
        /// to this screen, without cancelling the server connection.
        /// </summary>
        private CancellationTokenSource _wifiConnectionCancellationTokenSource;
        /// <summary>
        /// Kiosk only: false until the first appearance, so only later appearances cancel the WiFi
        /// join.
        /// </summary>
        private bool _hasAppeared;
        /// <summary>
        /// Set by the close command. From then on ViewDisappeared leaves the connection source
        /// alone, and the failure handlers stop resetting Connecting.
        /// </summary>
        private bool _isClosing;
        private bool _connecting;
        private string _actionButtonText;
        /// <summary>
        /// Recreated on each appearance and disposed on disappearance, so at most one handler stays
        /// subscribed.
        /// </summary>
        private AppCore.Models.EventService.TacSubscriptionToken _networkChangedEventSubscription;

        public ConnectViewModel(ILogger<ConnectViewModel> logger,
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            IWifiService wifiService,
            IDebugSettingsService debugSettingsService,
            INavigationFlowService navigationFlowService,
            ISiteService siteService,
            IDemoService demoService,
            ILoginService loginService,
            IUserInteraction userInteraction,
            ISystemInfoService systemInfoService,
            INetworkInformation networkInformation,
            IQuavitoImageLoader imageLoader,
            IPlatformHelperService platformHelperService,
            IsKioskAndroidUseCase isKioskAndroidUseCase,
            IsTabletUseCase isTabletUseCase) : base(eventService, navigationService, navigationFlowService)
        {
            _logger = logger;
            _wifiService = wifiService;
            _demoService = demoService;
            _userInteraction = userInteraction;
            _systemInfoService = systemInfoService;
            _networkInformation = networkInformation;
            _imageLoader = imageLoader;
            _platformHelperService = platformHelperService;
            _isKioskAndroidUseCase = isKioskAndroidUseCase;
            _isTabletUseCase = isTabletUseCase;
            _debugSettingsService = debugSettingsService;
            _navigationFlowService = navigationFlowService;
            _siteService = siteService;
            _loginService = loginService;
            ConnectToRangeWifi = new MvxAsyncCommand<bool>(DoConnectToRangeWifi);
            OpenSettingsCommand = new MvxCommand(DoOpenSettingsCommand);
        }

        /// <summary>
        /// Raises change notifications for the two diagnostic labels so the view re-reads the
        /// current network information; the event arguments are not read.
        /// </summary>
        private void OnAvailableNetworksChanged(AvailableNetworksChangedEventArgs args)
        {
            RaisePropertyChanged(() => IpAddress);
            RaisePropertyChanged(() => NetworkState);
        }

        private void DoOpenSettingsCommand()
        {
            _platformHelperService.OpenWiFiSettings();
        }

        /// <summary>
        /// When site initialisation failed, no automatic attempt is made and the spinner stays off.
        /// A later run of ConnectToRangeWifi then continues the flow through CheckIfSiteInitFailed.
        /// </summary>
        protected override void ViewAppearingInitially()
        {
            base.ViewAppearingInitially();
            // Skip connecting if we failed to init site data
            if (OnboardingParameters?.SiteInitializationFailed == true)
            {
                Connecting = false;
                return;
            }

            ConnectToRangeWifi.Execute(false);
        }

        public override async void ViewAppeared()
        {
            _logger.LogTrace("Showing ConnectViewModel");
            base.ViewAppeared();

            // Disposing the old token first keeps repeated appearances from stacking handlers.
            _networkChangedEventSubscription?.Dispose();
            _networkChangedEventSubscription = EventService.GetEvent<AvailableNetworksChangedEvent>()
                .Subscribe(OnAvailableNetworksChanged);

            // On kiosk devices, every appearance after the first cancels and drops the WiFi join
            // source; the next connect run creates a fresh one linked to the connection source.
            if (_isKioskAndroidUseCase.Run())
            {
                if (_hasAppeared)
                {
                    // Wait a bit to avoid double tapping of back button closes the app
                    await Task.Delay(500);
                    _wifiConnectionCancellationTokenSource?.Cancel();
                    _wifiConnectionCancellationTokenSource?.Dispose();
                    _wifiConnectionCancellationTokenSource = null;
                }

                _hasAppeared = true;
                return;
            }
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            _networkChangedEventSubscription?.Dispose();

            // When closing, DoCloseCommand has already cancelled and cleared both sources.
            if (_isClosing)
                return;

            // Otherwise the connection source is dropped, so the next run starts with a new,
            // uncancelled one.
            _connectionCancellationTokenSource?.Dispose();
            _connectionCancellationTokenSource = null;
        }

        /// <summary>
        /// Decides HasSponsorLogo: it is true only when the loader returns a stream other than
        /// Stream.Null. Any exception, for example from a missing or malformed URL, sets it to
        /// false instead of failing onboarding.
        /// </summary>
        private async Task PreloadSponsorImage()
        {
            try
            {
                _logger.LogInformation("Preloading sponsor image");

                var urlBuilder = new UriBuilder(_siteService.SiteInfo.SponsorImageUrl);

                // Adds or replaces a v query parameter holding the site Id and keeps the other
                // parameters. A query of a=1 becomes a=1&v= followed by the Id, so each site gets
                // its own image URL.
                var queryParams = HttpUtility.ParseQueryString(urlBuilder.Query);
                queryParams["v"] = _siteService.SiteInfo.Id;
                urlBuilder.Query = queryParams.ToString();

                // The stream is only compared with Stream.Null and then disposed.
                await using (var stream = await _imageLoader.LoadImage(urlBuilder.ToString()))
                {
                    _siteService.HasSponsorLogo = stream != Stream.Null;
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "{SiteName} doesn't have sponsor logo", _siteService.SiteInfo.DisplayName);
                _siteService.HasSponsorLogo = false;
            }
        }

        /// <summary>
        /// Prefetches one image, for the first partner only. It uses the phone URL, which is
        /// replaced by the tablet URL on tablets; if that replacement is empty, nothing is fetched.
        /// The prefetch is started but not awaited.
        /// </summary>
        private async Task PreloadPartnerImages()
        {
            _logger.LogInformation("Preloading partner image");

            if (!_siteService.HasPartners)
            {
                _logger.LogInformation("{SiteName} doesn't have partner, skipping...", _siteService.SiteInfo.DisplayName);
                return;
            }

            try
            {
                var firstPartner = _siteService.Partners.FirstOrDefault();
                var url = firstPartner?.InfoImagePhoneUrl;
                if (_isTabletUseCase.Run())
                {
                    url = firstPartner?.InfoImageTabletUrl;
                }

                if (!string.IsNullOrEmpty(url))
                {
                    _imageLoader.Prefetch(url);
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "{SiteName} doesn't have partner image?", _siteService.SiteInfo?.DisplayName);
            }
        }

        /// <summary>
        /// Runs both preloads concurrently and continues the navigation flow only after both
        /// finish. An exception escaping here reaches the general catch in DoConnectToRangeWifi.
        /// </summary>
        private async Task OnRangeInitialized()
        {
            var preloadTasks = new[]
            {
                PreloadSponsorImage(),
                PreloadPartnerImages(),
            };

            await Task.WhenAll(preloadTasks).ConfigureAwait(false);

            _logger.LogInformation("Preloaded images, continuing onboarding");

            await NavigationFlowService.Continue(OnboardingParameters).ConfigureAwait(false);
        }

        /// <summary>
        /// Sets _isClosing before cancelling, so the failure handlers triggered by the cancellation
        /// leave Connecting unchanged. Cancelling both sources stops a running WiFi join and server
        /// connect, and clearing them makes any later run create new ones.
        /// </summary>
        protected override Task DoCloseCommand()
        {
            if (OnboardingParameters != null)
            {
                OnboardingParameters.ShowAnimated = true;
            }

            _isClosing = true;
            _wifiConnectionCancellationTokenSource?.Cancel();
            _wifiConnectionCancellationTokenSource = null;

            _connectionCancellationTokenSource?.Cancel();
            _connectionCancellationTokenSource = null;

            return base.DoCloseCommand();
        }

        /// <summary>
        /// True while a run is in progress. It is not reset after success, because the flow moves
        /// on.
        /// </summary>
        public bool Connecting
        {
            get => _connecting;
            private set => SetProperty(ref _connecting, value);
        }
        public string UnableToConnectKioskTitle => Strings.UnableToConnectKioskTitle;
        public string UnableToConnectKioskDescription => Strings.UnableToConnectKioskDescription;
        public string AppVersion => Strings.PlayerSettingsVersion.TranslateFormat("version", _systemInfoService.AppVersionFull);
        public string Bay => _navigationFlowService.LastSelectedBay?.Bay.Name ?? Strings.Kiosk_NoBaySelected;
        /// <summary>
        /// Shows NO IP when the address is null or empty.
        /// </summary>
        public string IpAddress => !string.IsNullOrEmpty(_networkInformation.IpAddress) ? "IP: " + _networkInformation.IpAddress : "NO IP";
        public string NetworkState => "Inet: " + _networkInformation.InternetStatus +
                                      " Eth: " + _networkInformation.NetworkStatus;

        public IMvxAsyncCommand<bool> ConnectToRangeWifi { get; }
        public IMvxCommand OpenSettingsCommand { get; }

        /// <summary>
        /// Performs one connect run. The demo and site-init checks return before the try, so they
        /// neither create cancellation sources nor raise _tryCount.
        /// </summary>
        async Task DoConnectToRangeWifi(bool retrying)
        {
            if (await CheckIfDemo())
                return;

            if (await CheckIfSiteInitFailed())
                return;

            var miniLog = new StringBuilder();
        
            Exception exception = null;
            try
            {
                // Existing sources are reused, so a repeat run after a failure shares any source
                // that was not cancelled or dropped in between.
                _connectionCancellationTokenSource ??= new CancellationTokenSource();
            
                var connectionCancellationToken = _connectionCancellationTokenSource.Token;
                _wifiConnectionCancellationTokenSource ??= CancellationTokenSource.CreateLinkedTokenSource(connectionCancellationToken);
                
                Connecting = true;

                miniLog.AppendLine($"ConnectToRangeWifi, connecting to Range WiFi. Try count {_tryCount}");

                // When the server is already reachable, the run skips the WiFi join entirely.
                var isOrCanBeConnected = await EnsureConnection(miniLog, _wifiConnectionCancellationTokenSource.Token);
                // A false result means no server reachability and no WiFi join. The screen stops
                // spinning; EnsureConnection has handled a missing permission or a cancelled join.
                if (isOrCanBeConnected == false)
                {
                    Connecting = false;
                    return;
                }

                try
                {
                    // The policy is built per run, so its retry callback writes into this run's
                    // mini log.
                    var policy = CreateRetryPolicy(miniLog);

                    miniLog.AppendLine("ConnectToRangeWifi, Connect to Range Server...");

                    // The connection token, not the WiFi token, is used here, so a kiosk
                    // reappearance that cancels the WiFi join does not stop the server connect.
                    await policy.ExecuteAsync(ct => _siteService.ConnectAsync(ct), connectionCancellationToken)
                        .ConfigureAwait(false);

                    miniLog.AppendLine("ConnectToRangeWifi, success! We connected to Range Server... Now preload images...");
                    
                    await OnRangeInitialized().ConfigureAwait(false);
                }
                catch (VpnActiveException e)
                {
                    // An active VPN gets its own alert and skips HandleConnectionExceptions, so
                    // the WiFi stays joined.
                    exception = e;

                    if (_isClosing == false)
                    {
                        Connecting = false;
                    }

                    await _userInteraction.AlertAsync(Strings.ConnectionProblems_VPN, Strings.Error);
                    return;
                }
                catch (Exception e)
                {
                    exception = e;

                    if (_isClosing == false)
                    {
                        Connecting = false;
                    }

                    // All other failures, including a timed-out attempt that ended the retries, go
                    // to HandleConnectionExceptions.
                    await HandleConnectionExceptions(e, miniLog).ConfigureAwait(false);
                    return;
                }
            }
            finally
            {
                // Failures swallowed inside EnsureConnection leave exception null. Those runs are
                // logged at information level, with the exception text inside the mini log.
                if (exception != null)
                    _logger.LogError(exception, miniLog.ToString());
                else
                    _logger.LogInformation(miniLog.ToString());
                
                ++_tryCount;
            }
        }

        /// <summary>
        /// Returns true when the server passes the fast check or the WiFi join succeeds. It returns
        /// false otherwise, including after any exception.
        /// </summary>
        private async Task<bool> EnsureConnection(StringBuilder miniLog, CancellationToken cancellationToken)
        {
            try
            {
                miniLog.AppendLine("ConnectToRangeWifi, checking if we are already able to connect to Range Server...");
                
                var fastCheckSiteServerConnection = await _siteService.FastCheckSiteServerConnection(false, cancellationToken).ConfigureAwait(false);

                if (fastCheckSiteServerConnection)
                {
                    return true;
                }

                return await ConnectToRangeWiFi(miniLog, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Swallowed, so WiFi or reachability errors end in a false result with the
                // exception recorded in the mini log. A missing permission or a cancelled join is
                // also handled here.
                miniLog.AppendFormat("Exception occured connecting to WiFi:\n{0}", e);

                if (e is WifiLocationPermissionException || (e is WifiConnectException conErr && conErr.CancelledByUser))
                {
                    await HandleConnectionExceptions(e, miniLog).ConfigureAwait(false);
                }
            }

            return false;
        }

        /// <summary>
        /// Maps a failure to the user-facing reaction. The permission branch does not return, so
        /// the later checks still apply to that exception. A user cancel or an auth error returns
        /// before the final step. Any other exception disconnects the range WiFi unless it is a
        /// cancellation or a Polly timeout, which leave the WiFi joined.
        /// </summary>
        private async Task HandleConnectionExceptions(Exception e, StringBuilder miniLog)
        {
            if (e is WifiLocationPermissionException)
            {
                miniLog.AppendLine("ConnectToRangeWifi, failed to connect to WiFi. Seems like we don't have location permission! Alert user...");

                await _userInteraction.AlertAsync(Strings.WifiPermissionDescription, Strings.WifiPermissionTitle);
            }

            if (e is WifiConnectException conErr && conErr.CancelledByUser)
            {
                miniLog.AppendLine("ConnectToRangeWifi, failed to connect to WiFi. User cancelled connection...");

                await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint());
                return;
            }

            // An expired login clears the session, drops the WiFi and, after the alert, sends the
            // user back to the root.
            if (e is AuthErrorException)
            {
                _loginService.Logout(true);
                _wifiService.DisconnectRangeWifi();

                await _userInteraction.AlertAsync(Strings.LoginExpired, Strings.Error);

                await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint());
                return;
            }

            if (e is not TaskCanceledException && e is not OperationCanceledException && e is not TimeoutRejectedException)
            {
                _wifiService.DisconnectRangeWifi();
            }
        }

        /// <summary>
        /// Retries up to five times after the first attempt on API timeouts, web and HTTP errors,
        /// and Java.Net.UnknownHostException, matched by full type name. Each wait is 1.5 raised to
        /// the attempt number: 1.5, 2.25, about 3.4, about 5.1 and about 7.6 seconds.
        /// </summary>
        private static Polly.Wrap.AsyncPolicyWrap CreateRetryPolicy(StringBuilder miniLog)
        {
            // Polly's default optimistic timeout: each single attempt is limited to 30 seconds.
            var timeoutPolicy = Policy.TimeoutAsync(
                30);

            var retryPolicy = Policy
                .Handle<ApiTimeoutException>()
                .Or<System.Net.WebException>()
                .Or<HttpRequestException>()
                .Or<Exception>(ex => ex.GetType().FullName == "Java.Net.UnknownHostException")
                .WaitAndRetryAsync(5,
                    retryAttempt => TimeSpan.FromSeconds(Math.Pow(1.5, retryAttempt)),
                    (ex, time, count, _) => { miniLog.AppendLine($"ConnectToRangeWifi, retrying connection to Range Server...({count})"); });

            // The retry policy wraps the timeout, so the limit applies to each attempt. A
            // TimeoutRejectedException matches none of the handled types, so a timed-out attempt
            // ends the retries.
            return Policy.WrapAsync(retryPolicy, timeoutPolicy);
        }

        /// <summary>
        /// Joins the range WiFi only where the platform allows it, passing the debug flag to the
        /// WiFi service. Otherwise it returns false, so the run stops spinning.
        /// </summary>
        private async Task<bool> ConnectToRangeWiFi(StringBuilder miniLog, CancellationToken cancellationToken)
        {
            if (_platformHelperService.CanConnectToWifi)
            {
                miniLog.AppendLine("ConnectToRangeWifi, could not connect to Range Server. Trying to connect to Range WiFi!");

                var isConnected = await _wifiService.ConnectToRangeWifi(_debugSettingsService.IsDebugEnabled, cancellationToken)
                    .ConfigureAwait(false);

                miniLog.AppendLine($"ConnectToRangeWifi, connected to WiFi: {isConnected}");

                return isConnected;
            }
            
            miniLog.AppendLine("ConnectToRangeWifi, could not connect to Range Server. Platform does not have WiFi available");
            
            return false;
        }

        /// <summary>
        /// Consumes the failure flag: clearing it lets a later run connect normally, and the flow
        /// continues without animation.
        /// </summary>
        private async Task<bool> CheckIfSiteInitFailed()
        {
            if (OnboardingParameters?.SiteInitializationFailed == true)
            {
                OnboardingParameters.SiteInitializationFailed = false;
                OnboardingParameters.ShowAnimated = false;

                await NavigationFlowService.Continue(OnboardingParameters).ConfigureAwait(false);

                return true;
            }

            return false;
        }

        /// <summary>
        /// An enabled demo that is not yet initialised skips the connection and continues the flow;
        /// once it is initialised, runs connect normally.
        /// </summary>
        private async Task<bool> CheckIfDemo()
        {
            if (_demoService.Enabled && _demoService.Initialized == false)
            {
                _logger.LogInformation("ConnectToRangeWifi, demo enabled, continuing onboarding without connecting");
                await NavigationFlowService.Continue(OnboardingParameters).ConfigureAwait(false);
                return true;
            }

            return false;
        }
    }
}
