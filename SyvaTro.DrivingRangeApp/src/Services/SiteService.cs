/*
 * Keeps the app's connection to a driving range site server. ConnectAsync builds an IRangeClient
 * (a DemoRangeClient in demo mode), syncs server time, gets a temporary token when nobody is
 * logged in, creates the course service and loads facility partners. InitializeAsync then fetches
 * bays, clubs, targets, launch areas and top views in parallel while reporting progress. The
 * IsConnecting, IsConnected, IsDisconnecting and IsInitialized flags and the cached site data
 * change together, and Teardown resets them after failures and disconnects. Subscribed events
 * react to login changes, app closing and network changes; a network change runs a fast
 * reachability check that can end the connection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Core;
using Newtonsoft.Json;
using Polly;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Facility;
using SyvaTro.Api.Range.Abstractions.Models.Membership;
using SyvaTro.Api.Range.Abstractions.Models.Session;
using SyvaTro.Api.Range.Abstractions.Models.Simulator;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Exceptions;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Demo.Api;
using SyvaTro.DrivingRangeApp.Models.Events;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Helper;
using SyvaTro.DrivingRangeApp.UseCases;
using IRangeClient = SyvaTro.Api.Range.Abstractions.Interfaces.IRangeClient;
using IQuavitoEventService = SyvaTro.AppCore.Services.Interfaces.IQuavitoEventService;
using SimulateShotRequest = SyvaTro.Api.Range.Abstractions.Models.Simulator.SimulateShotRequest;

namespace SyvaTro.DrivingRangeApp.Services
{
    /// <summary>
    /// Most server calls below go through DefaultRetryPolicy. The fast reachability check uses its
    /// own retry policy, built in the constructor, because it needs short, bounded waits.
    /// </summary>
    public class SiteService : BaseService, ISiteService
    {
        /// <summary>
        /// Raised from IncreaseProgressValue with the running progress cast to int, so 37.5 is
        /// reported as 37 and the fraction is dropped.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        /// <summary>
        /// Copied from RangeClient.Site once the client has initialized, and cleared by Teardown.
        /// Several methods below dereference it without a null check, so they rely on a completed
        /// connect.
        /// </summary>
        public Site SiteInfo { get; private set; }
        public bool IsConnecting { get; private set; }
        public bool IsConnected { get; private set; }
        public bool IsDisconnecting { get; private set; }
        /// <summary>
        /// Set to true only at the end of a successful InitializeAsync. ConnectAsync alone leaves
        /// it false, and DisconnectAsync and Teardown reset it.
        /// </summary>
        public bool IsInitialized { get; set; }
        public bool HasSponsorLogo { get; set; }
        public IRangeClient RangeClient { get; private set; }
        public ICourseService CourseService { get; private set; }
        
        /// <summary>
        /// Holds the tokens returned by the three subscriptions made in the constructor.
        /// </summary>
        private readonly List<TacSubscriptionToken> _eventTokens = new List<TacSubscriptionToken>();

        private readonly ILogger<SiteService> _logger;
        private readonly IQuavitoEventService _eventService;
        private readonly ISettingsService _settingsService;
        private readonly IUserInteraction _userInteraction;
        private readonly ISessionService _sessionService;
        private readonly ILoginService _loginService;
        private readonly IErrorHandlingService _errorHandlingService;
        private readonly IDemoService _demoService;
        private readonly IWifiService _wifiService;
        private readonly ITokenService _tokenService;
        /// <summary>
        /// Factory delegate that ConnectAsync calls with the current login and the site base URL
        /// (trailing slash removed) to build a real range client.
        /// </summary>
        private readonly Api.Range.Abstractions.Factories.RangeClientFactory.Create _rangeClientFactory;
        /// <summary>
        /// Used once per connect by SetCourseService; the resulting CourseService downloads models
        /// through DownloadModelByType.
        /// </summary>
        private readonly CourseService.Factory _courseServiceFactory;
        /// <summary>
        /// Resolved from the MvvmCross container on first use, not at construction. It is first
        /// needed when FindPartnersForSite runs during ConnectAsync.
        /// </summary>
        private readonly Lazy<IProfileService> _profileService;
        /// <summary>
        /// Progress&lt;float&gt; posts each Report to the SynchronizationContext captured when the
        /// constructor ran (or to the thread pool if there was none), where IncreaseProgressValue
        /// runs. Reports therefore arrive asynchronously and can trail the step that sent them.
        /// </summary>
        private readonly IProgress<float> _progress;
        /// <summary>
        /// Running progress percentage. InitializeAsync resets it to 0 and the demo Delay loop
        /// overwrites it directly.
        /// </summary>
        private float _currentProgress;
        /// <summary>
        /// Size of one non-demo progress step. It is 0 until the first InitializeAsync sets it to
        /// 100/8 = 12.5, so a GetSiteServerTime report during the first connect adds nothing.
        /// </summary>
        private float _increaseValue;
        /// <summary>
        /// True only when a client exists and ConnectAsync has finished. Session, simulation and
        /// shot-viewer calls check this before using RangeClient.
        /// </summary>
        private bool IsReady => RangeClient != null && IsConnected;
        /// <summary>
        /// Unlike the other cached lists, Teardown keeps Bays on Android kiosk devices, so the last
        /// bay list outlives a disconnect there.
        /// </summary>
        [UsedImplicitly] public List<Bay> Bays { get; private set; }
        [UsedImplicitly] public List<Club> Clubs { get; private set; }
        /// <summary>
        /// Replaced wholesale by GetTargets. In the dynamic demo range it holds a fixed
        /// five-element subset.
        /// </summary>
        [UsedImplicitly] public ImmutableList<Target> Targets { get; private set; }
        [UsedImplicitly] public List<LaunchArea> LaunchAreas { get; private set; }

        /// <summary>
        /// Set only when the launch-area response is not null. A null response leaves the previous
        /// value in place.
        /// </summary>
        [UsedImplicitly] public bool HasMultipleLaunchAreas { get; private set; }
        [UsedImplicitly] public string SiteConfigurationId { get; private set; }
        /// <summary>
        /// Only assigned in this class by the fallback in InitializeAsync, which fills it when it
        /// is still blank.
        /// </summary>
        [UsedImplicitly] public string RenderServerUrl { get; private set; }
        [UsedImplicitly] public bool HasPartners { get; private set; }
        /// <summary>
        /// Filled by FindPartnersForSite when the facility has at least one partner.
        /// </summary>
        [UsedImplicitly] public List<Partner> Partners { get; private set; }

        /// <summary>
        /// Created lazily by EnsureFastCheckHttpClient and reused for every fast check afterwards.
        /// </summary>
        private HttpClient _fastCheckHttpClient;
        /// <summary>
        /// Up to 5 retries (6 attempts in all), waiting 1.3^n seconds before retry n: about 1.3,
        /// 1.69, 2.2, 2.86 and 3.71 seconds, roughly 11.8 seconds of waiting. Each attempt can take
        /// up to the 3-second HttpClient timeout on top of that.
        /// </summary>
        private readonly Polly.AsyncPolicy _fastCheckRetryPolicy;

        /// <summary>
        /// Evaluated once at construction, so it does not change for the life of the service.
        /// </summary>
        private readonly bool _isKioskModeAndroid;
        
        /// <summary>
        /// Cancels the background connection check started by OnAvailableNetworksChanged. A newer
        /// network change or a new ConnectAsync cancels the old check.
        /// </summary>
        private CancellationTokenSource _checkConnectionCts;
        /// <summary>
        /// SSID and BSSID captured right after a successful connect.
        /// CheckConnectionDetectServerChange compares against them, and the BSSID is moved forward
        /// after each check.
        /// </summary>
        private string _lastConnectedSsid;
        private string _lastConnectedBssid;
        /// <summary>
        /// Tracks whether ToggleShotViewer last enabled the measurement stream. It flips at once,
        /// before the background enable or disable work finishes.
        /// </summary>
        private bool _isShotViewerEnabled;

        public SiteService([NotNull] ILogger<SiteService> logger,
                           [NotNull] IQuavitoEventService eventService,
                           [NotNull] ISettingsService settingsService,
                           [NotNull] IUserInteraction userInteraction,
                           [NotNull] ISessionService sessionService,
                           [NotNull] ILoginService loginService,
                           [NotNull] IPlatformHelperService platformHelperService,
                           [NotNull] IErrorHandlingService errorHandlingService,
                           [NotNull] IDemoService demoService,
                           [NotNull] IWifiService wifiService,
                           [NotNull] ITokenService tokenService,
                           [NotNull] Api.Range.Abstractions.Factories.RangeClientFactory.Create rangeClientFactory,
                           [NotNull] CourseService.Factory courseServiceFactory,
                           [NotNull] IsKioskAndroidUseCase isKioskAndroidUseCase)
        {
            _logger = logger;
            _eventService = eventService;
            _settingsService = settingsService;
            _userInteraction = userInteraction;
            _sessionService = sessionService;
            _loginService = loginService;
            _errorHandlingService = errorHandlingService;
            _demoService = demoService;
            _wifiService = wifiService;
            _rangeClientFactory = rangeClientFactory;
            _courseServiceFactory = courseServiceFactory;
            _tokenService = tokenService;

            // Resolving lazily means the container is not asked for IProfileService while this
            // service is being built.
            _profileService = new Lazy<IProfileService>(() => Mvx.IoCProvider.Resolve<IProfileService>());

            // Network changes are handled on a background thread because
            // OnAvailableNetworksChanged only starts a Task.Run and returns.
            _eventTokens.Add(_eventService.GetEvent<AvailableNetworksChangedEvent>().Subscribe(OnAvailableNetworksChanged, ThreadOption.BackgroundThread));
            // The Task returned by OnLoginChanged is discarded, so the publisher does not wait for
            // the disconnect or re-initialization it may start.
            _eventTokens.Add(_eventService.GetEvent<LoginChangingEvent>().Subscribe(() => { OnLoginChanged(); }, ThreadOption.PublisherThread));
            // App lifetime changes are handled on a background thread so a closing app can try to
            // disconnect without blocking the publisher.
            _eventTokens.Add(_eventService.GetEvent<ApplicationLifetimeChangedEvent>().Subscribe(async (args) => { await OnApplicationLifetimeChanged(args); }, ThreadOption.BackgroundThread));

            // Every _progress.Report in this class ends up in IncreaseProgressValue.
            _progress = new Progress<float>(IncreaseProgressValue);
            _currentProgress = 0F;
            _increaseValue = 0F;

            // Any exception, including a SiteIdChangedException from the fast check, is retried,
            // and each failed attempt is logged as a warning with its message.
            _fastCheckRetryPolicy = Policy
                                    .Handle<Exception>()
                                    .WaitAndRetryAsync(5,
                                                       retryAttempt => TimeSpan.FromSeconds(Math.Pow(1.3, retryAttempt)),
                                                       (exception, _, _) =>
                                                       {
                                                           logger.LogWarning(exception, "Fast Check Site Server Connection failed because: {Message}", exception.Message);
                                                       });

            // The kiosk check runs once here and decides whether Teardown keeps Bays.
            _isKioskModeAndroid = isKioskAndroidUseCase.Run();
        }

        private void IncreaseProgressValue(float increaseValue)
        {
            // In demo mode the reported value replaces the progress, because the demo Delay sends
            // absolute eased values. Otherwise it is added: seven 12.5 steps during
            // InitializeAsync give 87.5.
            _currentProgress = _demoService.Enabled ? increaseValue : (_currentProgress + increaseValue);
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs((int) _currentProgress, null));
        }

        #region Site
        /// <summary>
        /// Idempotent entry point. If already connected it only re-runs InitializeAsync, if a
        /// connect is in progress it returns. A fresh connect only sets IsConnected, so callers
        /// must call InitializeAsync afterwards (or call ConnectAsync again) to load bays, targets
        /// and the rest.
        /// </summary>
        public async Task ConnectAsync(CancellationToken cancellationToken = default)
        {
            // Both flags are checked so that a second caller neither builds a second client nor
            // waits for the first connect to finish.
            if (IsConnected || IsConnecting)
            {
                if (!IsConnecting)
                {
                    await InitializeAsync(cancellationToken).ConfigureAwait(false);
                }

                return;
            }

            // A client that exists while neither flag is set (for example during DisconnectAsync,
            // which clears IsConnected before it tears down) makes this call return without doing
            // anything.
            if (RangeClient != null)
            {
                _logger.LogWarning($"<{nameof(ConnectAsync)}> called, with a {nameof(RangeClient)} not null. Bailing out...");
                return;
            }

            // Stops any pending network-change check so that it cannot disconnect the client being
            // built.
            AbortCheckConnection();
            // Every step appends to miniLog, and the finally block writes the whole trace as a
            // single log entry: Error if the connect failed, Information otherwise.
            var miniLog = new StringBuilder();
            Exception exception = null;
            miniLog.AppendLine($"<{nameof(ConnectAsync)}> Connecting to Range...");
            IsConnecting = true;

            // The client is assigned inside the try block, so a failing factory also reaches
            // Teardown in the catch.
            try
            {
                RangeClient = GetRangeClient(miniLog, $"<{nameof(ConnectAsync)}>");

                miniLog.AppendLine($"<{nameof(ConnectAsync)}> Initialize {nameof(RangeClient)}");

                // SiteInfo is only available after the client has initialized, so it is read right
                // after.
                await RangeClient.InitializeAsync(cancellationToken).ConfigureAwait(false);
                SiteInfo = RangeClient.Site;

                
                // Cancellation is checked here, after the client is up, so a cancelled connect
                // still reaches the catch and Teardown disposes the new client.
                cancellationToken.ThrowIfCancellationRequested();
                // The order matters. The temporary token must be on the client before later calls.
                // SetCourseService must run before DownloadInitialCourseScreens and before
                // InitializeAsync's DownloadTopViews, which both use CourseService.
                await GetSiteServerTime(cancellationToken).ConfigureAwait(false);

                await SetupTemporaryToken(miniLog, cancellationToken).ConfigureAwait(false);
                await SetCourseService(miniLog).ConfigureAwait(false);
                await DownloadInitialCourseScreens(miniLog).ConfigureAwait(false);
                await FindPartnersForSite(miniLog, cancellationToken).ConfigureAwait(false);

                // The flags switch only after every step has succeeded, so a failure in any step
                // leaves the service fully torn down instead of half connected.
                IsConnecting = false;
                IsConnected = true;

                _eventService.GetEvent<Models.Events.Site.RangeInitializedEvent>().Publish();

                // WiFi details only feed later BSSID-change checks and analytics, so a failure
                // here is logged and the connect still succeeds.
                try
                {
                    var wifiInfo = _wifiService.GetWifiInfo();

                    _lastConnectedSsid = wifiInfo?.Ssid;
                    _lastConnectedBssid = wifiInfo?.Bssid;
                }
                catch (Exception e)
                {
                    _logger.LogWarning(e, "Exception while getting WiFi info after successfully connecting");
                }
            }
            catch (Exception e)
            {
                ApiExceptionLoggingHandler.HandleApiExceptions($"<{nameof(ConnectAsync)}>", miniLog, e, "rangeinfo");
                // IsDisconnecting is cleared before Teardown so the service ends in a plain
                // disconnected state whatever was going on before.
                IsDisconnecting = false;
                Teardown();
                _logger.LogWarning(e, "Could not connect to the site server");
                _eventService.GetEvent<Models.Events.Site.SiteConnectionAttemptFailedEvent>().Publish();

                // The user is told and the error is tracked unless the failure is an HTTP 404 from
                // a host in Apis.IgnoreDomainsOnNotFound. A 404 from an ignored host stays silent;
                // a 404 from any other host, or a 500 from any host, is reported. Cancellations
                // land here too and are reported.
                if (e is not ApiRequestException { StatusCode: HttpStatusCode.NotFound } 
                    || !Apis.IgnoreDomainsOnNotFound.Contains(((ApiRequestException)e).RequestUri?.Host))
                {
                    _errorHandlingService.NotifyUser(e, GetType(), false);
                    _errorHandlingService.TrackHandledException(new Exception("Could not connect to the site server", e), new Dictionary<string, string>
                    {
                        {"Site", SiteInfo?.DisplayName},
                        {"Site Server Url", _settingsService.SiteBaseUrl.ToString()}
                    });
                }

                // Saved so the finally block can choose the log level; the bare throw keeps the
                // original stack trace for the caller.
                exception = e;
                throw;
            }
            finally
            {
                if (exception != null)
                {
                    _logger.LogError(exception, miniLog.ToString());
                }
                else
                {
                    _logger.LogInformation(miniLog.ToString());
                }
            }
        }

        /// <summary>
        /// Demo mode takes priority over the login and site settings. Otherwise the factory gets
        /// the current login, which may be null before a temporary token exists, and the site URL
        /// with any trailing slash removed.
        /// </summary>
        private IRangeClient GetRangeClient(StringBuilder miniLog, string methodName)
        {
            IRangeClient result;
            if (_demoService.Enabled)
            {
                miniLog.AppendLine($"{methodName} Creating {nameof(DemoRangeClient)}");
                result = new DemoRangeClient(_demoService);
            }
            else
            {
                miniLog.AppendLine($"{methodName} Creating {nameof(RangeClient)} with login type: {_loginService.Login?.GetType().Name} and siteUrl: {_settingsService.SiteBaseUrl.AbsoluteUri.TrimEnd('/')}");
                result = _rangeClientFactory(_loginService.Login, _settingsService.SiteBaseUrl.AbsoluteUri.TrimEnd('/'));
            }

            return result;
        }

        /// <summary>
        /// Returns null when there is no client, no membership API, or the site requires neither a
        /// regular nor a virtual golf membership. Only in those other cases is the server asked,
        /// with retries.
        /// </summary>
        public async Task<SiteMemberships> GetSiteMembership(CancellationToken cancellationToken = default)
        {
            var membershipApi = RangeClient?.SiteMembershipApi;
            if (membershipApi == null || (!membershipApi.MembershipRequired && !membershipApi.VirtualGolfMembershipRequired)) return null;

            return await DefaultRetryPolicy.ExecuteAsync(ct => membershipApi.GetSiteMembershipAsync(ct: ct), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Looks up the facility's partners through the cloud API of the profile service, not the
        /// range client. Every exception is caught and logged into miniLog, so a partner lookup
        /// failure never fails the connect.
        /// </summary>
        private async Task FindPartnersForSite(StringBuilder miniLog, CancellationToken cancellationToken)
        {
            var method = $"\t{nameof(FindPartnersForSite)}";
            miniLog.AppendLine($"{method} started.");

            // SiteInfo comes from the range client, so this only bails out if the client reported
            // no site.
            if (SiteInfo == null)
            {
                miniLog.AppendLine($"{method} {nameof(SiteInfo)} is null, cannot find partners... Bailing out...");
                return;
            }

            try
            {
                var siteId = SiteInfo.FacilityId;

                var partners = await DefaultRetryPolicy.ExecuteAsync(ct => _profileService.Value.CloudApi.FacilityPartnerApi.GetFacilityPartners(siteId, ct), cancellationToken).ConfigureAwait(false);
                // The first call returns a paged result. Only when Total is positive are all pages
                // fetched, with retries, before the coaches are processed.
                if (partners.Total > 0)
                {
                    miniLog.AppendLine($"{method} found {partners.Total} partners...");
                    var paginatedPartners = await DefaultRetryPolicy.ExecuteAsync(() => partners.GetAllItemsAsync()).ConfigureAwait(false);
                    HasPartners = true;
                    Partners = paginatedPartners;
                    await ProcessCoaches(paginatedPartners, _profileService.Value, miniLog).ConfigureAwait(false);
                }
                else
                {
                    miniLog.AppendLine($"{method} didn't find any partners...");
                    // Partners is not cleared here, so a list from an earlier connect remains when
                    // the site now has none.
                    HasPartners = false;
                }
            }
            catch (Exception e)
            {
                ApiExceptionLoggingHandler.HandleApiExceptions(method, miniLog, e);
            }

            miniLog.AppendLine($"{method} finished.");
        }

        /// <summary>
        /// For each "Coach" partner carrying a "CoachDataSharing" consent whose key is not yet in
        /// the user's partner consents, records that consent on the profile with Accepted set to
        /// false and the coach's consent version. Nothing happens without a logged-in profile or
        /// with a null partner list.
        /// </summary>
        internal static async Task ProcessCoaches(IEnumerable<Partner> partners, IProfileService profileService, StringBuilder miniLog)
        {
            if (profileService.Profile == null)
            {
                miniLog.AppendLine($"{nameof(ProcessCoaches)} - user is not logged in. Ignore coaches this time...");
                return;
            }

            if (partners == null)
            {
                miniLog.AppendLine($"{nameof(ProcessCoaches)} - {nameof(partners)} is empty. Skipping...");
                return;
            }

            miniLog.AppendLine($"{nameof(ProcessCoaches)} - processing coaches...");
            var siteCoaches = partners.Where(p => p.Kind == "Coach").ToArray();

            // Account partners are fetched once and flattened into one consent array, which is not
            // updated inside the loop. So two coaches with the same consent key each lead to an
            // AcceptConsent call.
            var accountPartners = await profileService.GetAccountPartners(default, false).ConfigureAwait(false);
            var profileConsents = accountPartners.SelectMany(pp => pp.Consents).ToArray();
            
            miniLog.AppendLine($"{nameof(ProcessCoaches)} - found {siteCoaches.Length} coaches");

            foreach (var coach in siteCoaches)
            {
                miniLog.AppendLine($"{nameof(ProcessCoaches)} - checking if Coach ({coach.Id}) has CoachDataSharing consent");
                // Only the first matching consent per coach is used; a coach with none is skipped.
                var dataSharingConsent = coach.Consents.FirstOrDefault(c => c.Kind == "CoachDataSharing");
                if (dataSharingConsent == null)
                {
                    miniLog.AppendLine($"{nameof(ProcessCoaches)} - nope... continuing to next...");
                    continue;
                }
                
                miniLog.AppendLine($"{nameof(ProcessCoaches)} - checking if profile already has this consent");
                if (profileConsents.Any(pc => pc.Key == dataSharingConsent.Key))
                {
                    miniLog.AppendLine($"{nameof(ProcessCoaches)} - it does. Don't add it to profile... NEXT!");
                    continue;
                }

                // Accepted is false: the consent is only added to the profile, with the coach's
                // version attached, not agreed to.
                var accountConsent = new AccountConsent
                {
                    Key = dataSharingConsent.Key,
                    Accepted = false,
                    AcceptedVersion = dataSharingConsent.Version
                };

                miniLog.AppendLine($"{nameof(ProcessCoaches)} - accepting consent where {nameof(accountConsent.Accepted)} = {accountConsent.Accepted}");

                await profileService.AcceptConsent(accountConsent, default).ConfigureAwait(false);

                miniLog.AppendLine($"{nameof(ProcessCoaches)} - done accepting Coach ({coach.Id})...");
            }

            miniLog.AppendLine($"{nameof(ProcessCoaches)} - finished processing coaches...");
        }

        /// <summary>
        /// Does nothing unless IsConnected, so it cannot interrupt a connect in progress. The state
        /// flags drop before the optional delay, so other callers already see the service as
        /// disconnected while it waits.
        /// </summary>
        public async Task DisconnectAsync(bool endSession,
                                          TimeSpan? delayDisconnecting = null,
                                          CancellationToken cancellationToken = default,
                                          bool publishEvents = true)
        {
            if (!IsConnected)
            {
                return;
            }

            if (publishEvents)
            {
                _eventService.GetEvent<Models.Events.Site.SiteDisconnectingEvent>().Publish();
            }

            // IsDisconnecting stays true until Teardown has run. OnAvailableNetworksChanged and
            // CheckConnectionDisconnect check it to avoid a second disconnect.
            IsDisconnecting = true;
            IsConnected = false;
            IsConnecting = false;
            IsInitialized = false;

            // A null, zero or negative delay skips waiting; for example, 2 seconds waits before
            // the session and client are closed.
            if (delayDisconnecting != null && delayDisconnecting.Value.TotalMilliseconds > 0)
            {
                await Task.Delay(delayDisconnecting.Value).ConfigureAwait(false);
            }

            try
            {
                // The session is closed before the client. If the session disconnect throws, the
                // client's own DisconnectAsync is skipped, but Teardown still disposes the client.
                await _sessionService.Disconnect(endSession).ConfigureAwait(false);
                await RangeClient.DisconnectAsync().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Exception to disconnect the session (websocket) while disconnecting from the site");
            }

            // Runs whether or not the disconnects succeeded, so the cached state is always reset.
            Teardown();
            _logger.LogInformation("Disconnected from range");

            IsDisconnecting = false;

            if (publishEvents)
            {
                _eventService.GetEvent<Models.Events.Site.SiteDisconnectedEvent>().Publish();
            }
        }

        /// <summary>
        /// Resets every connection flag, disposes and drops the client, and clears the cached site
        /// data. ConnectAsync, DisconnectAsync and InitializeAsync all end up here on failure, and
        /// it also lets a later ConnectAsync pass its RangeClient null check.
        /// </summary>
        private void Teardown()
        {
            IsConnected = false;
            IsConnecting = false;
            IsInitialized = false;

            RangeClient?.Dispose();
            RangeClient = null;
            CourseService = null;
            SiteInfo = null;

            // On Android kiosk devices the bay list is kept across teardown; all other cached
            // lists are cleared.
            if (!_isKioskModeAndroid)
            {
                Bays = null;
            }

            Clubs = null;
            Targets = null;
            LaunchAreas = null;
            SiteConfigurationId = null;
        }

        /// <summary>
        /// Callers need a live RangeClient, meaning between a successful connect and the next
        /// teardown.
        /// </summary>
        public Task<TemporaryToken> CreateTemporaryTokenAsync(string nickName = null, CancellationToken cancellationToken = default)
        {
            return RangeClient.CreateTemporaryTokenAsync(nickName, cancellationToken);
        }

        /// <summary>
        /// Loads the site configuration after ConnectAsync. While not connected it returns quietly.
        /// Any failure notifies the user, tears everything down, publishes
        /// SiteInitializationFailedEvent and rethrows, so the caller must connect again.
        /// </summary>
        public async Task InitializeAsync(CancellationToken cancellationToken = default)
        {
            if (!IsConnected)
            {
                return;
            }

            try
            {
                cancellationToken.ThrowIfCancellationRequested();

                // Progress restarts here. 100/8 gives 12.5 per step; the seven reporting tasks
                // below add at most 87.5 outside demo mode.
                _currentProgress = 0F;
                _increaseValue = 100F / 8.0F;

                // All seven tasks run at once and WhenAll waits for all of them, rethrowing the
                // first failure. The Delay task means initialization takes at least about 3
                // seconds. The token passed to Task.Run only stops GetConfigurationLinks from
                // starting, not while it runs.
                await Task.WhenAll(
                    Task.Run(GetConfigurationLinks, cancellationToken),
                    GetAndCheckBaysAsync(cancellationToken),
                    GetClubs(cancellationToken),
                    GetAndCheckTargetsAsync(cancellationToken),
                    GetLaunchAreas(cancellationToken),
                    DownloadTopViews(),
                    Delay(cancellationToken)).ConfigureAwait(false);

                _logger.LogInformation("Connected to range with name: {SiteName} and id: {SiteId} and active state: {IsActive}, bay type: {BayType}, number of bays: {BayCount}", SiteInfo?.DisplayName, SiteInfo?.Id, SiteInfo?.IsSiteActive, SiteInfo?.BayType, Bays?.Count);

                // Virtual golf is recorded as unavailable when SiteInfo or its flag is null.
                _settingsService.IsVirtualGolfAvailable = SiteInfo?.IsVirtualGolfEnabled ?? false;

                // A blank render server URL gets a fixed fallback address so later users of
                // RenderServerUrl always get a value.
                if (string.IsNullOrWhiteSpace(RenderServerUrl))
                {
                    RenderServerUrl = "https://localrenderserver.example/api";
                }

                // SiteConnectedEvent is published only after IsInitialized is true, so subscribers
                // can read the loaded data.
                IsInitialized = true;
                _eventService.GetEvent<Models.Events.Site.SiteConnectedEvent>().Publish();
            }
            catch (Exception e)
            {
                _logger.LogCritical(e, "Could not get initial data from the site server");

                _errorHandlingService.NotifyUser(e, GetType(), false);
                _errorHandlingService.TrackHandledException(new Exception("Could not get initial data from the site server", e), new Dictionary<string, string>
                {
                    {"Site", SiteInfo?.DisplayName},
                    {"Site Server Url", _settingsService.SiteBaseUrl.ToString()}
                });

                // CheckBays and CheckTargets may already have disconnected; running Teardown again
                // is harmless because it only resets state and the client is already null.
                Teardown();
                _eventService.GetEvent<Models.Events.Site.SiteInitializationFailedEvent>().Publish();

                throw;
            }
        }

        /// <summary>
        /// Outside demo mode it waits 3 seconds and reports one 12.5 step. In demo mode it drives
        /// the whole bar: 100 eased values, 30 ms apart, for about 3 seconds.
        /// </summary>
        private async Task Delay(CancellationToken cancellationToken)
        {
            if (!_demoService.Enabled)
            {
                await Task.Delay(3000, cancellationToken);
                _progress.Report(_increaseValue);
            }
            else
            {
                // Math.Abs(99) is just 99, used as the change passed to EaseHelper.
                var diff = Math.Abs(99);
                for (var i = 1; i <= 100; i++)
                {
                    // Each absolute eased value is written here and reported below;
                    // IncreaseProgressValue stores it again as-is because demo mode replaces
                    // instead of adding.
                    _currentProgress = EaseHelper.CalcWithEase(i, 1, diff, 100, EaseHelper.EaseType.InOut);

                    _logger.LogDebug($"Ease: {_currentProgress}");

                    _progress.Report(_currentProgress);
                    await Task.Delay(30, cancellationToken);
                }
            }
        }

        /// <summary>
        /// Requires CourseService from SetCourseService during ConnectAsync. A null CourseService
        /// would fail InitializeAsync.
        /// </summary>
        private async Task DownloadTopViews()
        {
            var method = MethodBase.GetCurrentMethod();

            _logger.LogDebug(method?.ReflectedType?.Name + " started.");

            await CourseService.DownloadTopViews().ConfigureAwait(false);

            if (!_demoService.Enabled)
            {
                _progress.Report(_increaseValue);
            }

            _logger.LogDebug(method?.ReflectedType?.Name + " finished.");
        }

        /// <summary>
        /// Runs during ConnectAsync, right after SetCourseService, so the course splash screen is
        /// ready before initialization starts.
        /// </summary>
        private async Task DownloadInitialCourseScreens(StringBuilder miniLog)
        {
            var method = $"\t{nameof(DownloadInitialCourseScreens)}";
            miniLog.AppendLine($"{method} started.");
            await CourseService.DownloadCourseSplashScreen().ConfigureAwait(false);
            miniLog.AppendLine($"{method} finished.");
        }

        /// <summary>
        /// Builds the course service for the current site, giving it DownloadModelByType as its
        /// model downloader, and loads the course metadata.
        /// </summary>
        private async Task SetCourseService(StringBuilder miniLog)
        {
            var method = $"\t{nameof(SetCourseService)}";
            miniLog.AppendLine($"{method} started.");
            CourseService = _courseServiceFactory(DownloadModelByType, SiteInfo.Id, true, true);
            await CourseService.SetCourseMetaData().ConfigureAwait(false);

            // A missing ground height (exactly 0) is replaced only when metadata and a non-empty
            // Targets list exist. Teardown clears Targets, so during a fresh connect the list is
            // still null and this branch is skipped.
            if (CourseService.CourseMetaData != null && CourseService.CourseMetaData.GroundHeight == 0 && Targets != null && Targets.Any())
            {
                miniLog.AppendLine("No ground height for course defined, using height of first target instead.");
                // Sorting by descending distance to the first bay and taking First selects the
                // target farthest from that bay; its Y coordinate becomes the ground height.
                var targets = Targets.OrderByDescending(t => t.SiteLocation.DistanceToBay(Bays.FirstOrDefault())).ToList();
                CourseService.CourseMetaData.GroundHeight = Convert.ToSingle(targets.First().SiteLocation.Y);
            }
            else
            {
                miniLog.AppendLine("No ground height for course defined AND no targets to fall back to!");
            }

            miniLog.AppendLine($"{method} finished.");
        }

        /// <summary>
        /// An empty or missing target list is fatal: the user is alerted, the site is disconnected
        /// with the session ended, the problem is tracked and an exception is thrown. That
        /// exception fails InitializeAsync's WhenAll. With targets present it only reports one
        /// progress step.
        /// </summary>
        private async Task CheckTargets(CancellationToken cancellationToken)
        {
            _logger.LogDebug($"<{nameof(CheckTargets)}> started.");

            if (Targets == null || Targets.Count == 0)
            {
                // The alert is awaited before disconnecting, so the user sees the reason before
                // the connection drops.
                await _userInteraction.AlertAsync(Strings.SiteService_ThereIsNoTargetError, Strings.SiteService_NoTargetErrorTitle, "OK").ConfigureAwait(false);
                await DisconnectAsync(true, null, cancellationToken).ConfigureAwait(false);

                var exception = new Exception("There is no targets specified for this course!");
                _errorHandlingService.TrackHandledException(exception, new Dictionary<string, string>
                {
                    {"Site", SiteInfo?.DisplayName},
                    {"Site Server Url", _settingsService.SiteBaseUrl.ToString()},
                    {"Targets", JsonConvert.SerializeObject(Targets)}
                });
                _logger.LogDebug($"<{nameof(CheckTargets)}> finished with exception.");

                throw exception;
            }

            if (!_demoService.Enabled)
            {
                _progress.Report(_increaseValue);
            }

            _logger.LogDebug($"<{nameof(CheckTargets)}> finished.");
        }

        /// <summary>
        /// Sites whose BayType is "Dynamic" don't need bays. Any other bay type with no bays gets
        /// the same alert, disconnect, tracking and throw as CheckTargets. SiteInfo must be set,
        /// since BayType is read without a null check.
        /// </summary>
        private async Task CheckBays(CancellationToken cancellationToken)
        {
            _logger.LogDebug($"<{nameof(CheckBays)}> started.");

            if (SiteInfo.BayType != "Dynamic")
            {
                if (Bays == null || Bays.Count == 0)
                {
                    await _userInteraction.AlertAsync(Strings.SiteService_ThereIsNoBayError, Strings.SiteService_NoBayErrorTitle, "OK").ConfigureAwait(false);
                    await DisconnectAsync(true, null, cancellationToken).ConfigureAwait(false);

                    var exception = new Exception("There is no bay specified for this course!");
                    _errorHandlingService.TrackHandledException(exception, new Dictionary<string, string>
                    {
                        {"Site", SiteInfo?.DisplayName},
                        {"Site Server Url", _settingsService.SiteBaseUrl.ToString()},
                        {"Bays", JsonConvert.SerializeObject(Bays)}
                    });
                    _logger.LogDebug($"<{nameof(CheckBays)}> finished with exception.");

                    throw exception;
                }
            }

            _logger.LogDebug($"<{nameof(CheckBays)}> finished.");

            // The progress step is reported for dynamic sites too, so the step count is the same
            // for both bay types.
            if (!_demoService.Enabled)
            {
                _progress.Report(_increaseValue);
            }
        }

        /// <summary>
        /// Fetches launch areas with retries and keeps only the valid, active ones. The outcome is
        /// logged as one miniLog entry, at Error if the call failed; the exception is rethrown to
        /// InitializeAsync.
        /// </summary>
        private async Task GetLaunchAreas(CancellationToken cancellationToken)
        {
            var methodName = nameof(GetLaunchAreas);
            var miniLog = new StringBuilder();
            Exception exception = null;
            miniLog.AppendLine($"{methodName} started.");

            try
            {
                var launchAreas = await DefaultRetryPolicy.ExecuteAsync(ct => RangeClient.ConfigurationApi.GetLaunchAreasAsync(ct), cancellationToken).ConfigureAwait(false);

                LaunchAreas = launchAreas?.Where(l => l.IsValid && l.IsActive).ToList();
                if (LaunchAreas != null)
                {
                    // Counts distinct ids after filtering: areas with ids A, A, B give two groups
                    // and true; A, A gives one group and false.
                    HasMultipleLaunchAreas = LaunchAreas.GroupBy(la => la.Id).Select(la => la.First()).Count() > 1;
                }

                if (!_demoService.Enabled)
                {
                    _progress.Report(_increaseValue);
                }
            }
            catch (Exception e)
            {
                exception = e;

                ApiExceptionLoggingHandler.HandleApiExceptions(methodName, miniLog, e);
                throw;
            }
            finally
            {
                miniLog.AppendLine($"{methodName} finished...");

                if (exception != null)
                {
                    _logger.LogError(exception, miniLog.ToString());
                }
                else
                {
                    _logger.LogInformation(miniLog.ToString());
                }
            }
        }

        /// <summary>
        /// Fetches targets with retries. CheckTargets validates the result right after, through
        /// GetAndCheckTargetsAsync.
        /// </summary>
        private async Task GetTargets(CancellationToken cancellationToken)
        {
            var methodName = nameof(GetTargets);
            var miniLog = new StringBuilder();
            Exception exception = null;
            miniLog.AppendLine($"{methodName} started.");

            try
            {
                var targets = await DefaultRetryPolicy.ExecuteAsync(ct => RangeClient.ConfigurationApi.GetTargetsAsync(ct), cancellationToken).ConfigureAwait(false);

                // The response is copied into an ImmutableList, so later changes to the returned
                // collection don't affect Targets.
                Targets = targets.ToImmutableList();
                if (_demoService.Enabled && _demoService.DemoRangeType == DemoRangeType.Dynamic)
                {
                    // The dynamic demo range keeps the targets at indexes 1, 4, 6, 8 and 16, so it
                    // needs at least 17 targets; with fewer, ElementAt throws
                    // ArgumentOutOfRangeException.
                    Targets = new List<Target>
                    {
                        Targets.ElementAt(1),
                        Targets.ElementAt(4),
                        Targets.ElementAt(6),
                        Targets.ElementAt(8),
                        Targets.ElementAt(16)
                    }.ToImmutableList();
                }
            }
            catch (Exception e)
            {
                exception = e;

                ApiExceptionLoggingHandler.HandleApiExceptions(methodName, miniLog, e);
                throw;
            }
            finally
            {
                miniLog.AppendLine($"{methodName} finished.");

                if (exception != null)
                {
                    _logger.LogError(exception, miniLog.ToString());
                }
                else
                {
                    _logger.LogInformation(miniLog.ToString());
                }
            }
        }

        /// <summary>
        /// Stores the clubs list as returned, with no filtering, and reports one progress step.
        /// </summary>
        private async Task GetClubs(CancellationToken cancellationToken)
        {
            var methodName = nameof(GetClubs);
            var miniLog = new StringBuilder();
            Exception exception = null;
            miniLog.AppendLine($"{methodName} started.");

            try
            {
                var clubs = await DefaultRetryPolicy.ExecuteAsync(ct => RangeClient.ConfigurationApi.GetClubsAsync(ct), cancellationToken).ConfigureAwait(false);

                Clubs = clubs;

                if (!_demoService.Enabled)
                {
                    _progress.Report(_increaseValue);
                }
            }
            catch (Exception e)
            {
                exception = e;

                ApiExceptionLoggingHandler.HandleApiExceptions(methodName, miniLog, e);
                throw;
            }
            finally
            {
                miniLog.AppendLine($"{methodName} finished.");

                if (exception != null)
                {
                    _logger.LogError(exception, miniLog.ToString());
                }
                else
                {
                    _logger.LogInformation(miniLog.ToString());
                }
            }
        }

        /// <summary>
        /// Fetches bays with retries. The demo renaming after the finally block runs only when the
        /// fetch succeeded, since any failure is rethrown.
        /// </summary>
        private async Task GetBays(CancellationToken cancellationToken)
        {
            var methodName = nameof(GetBays);
            var miniLog = new StringBuilder();
            Exception exception = null;
            miniLog.AppendLine($"{methodName} started.");

            try
            {
                    var baysResult = await DefaultRetryPolicy.ExecuteAsync(ct => RangeClient.BayApi.GetBaysAsync(ct), cancellationToken).ConfigureAwait(false);
                    
                Bays = baysResult;
            }
            catch (Exception e)
            {
                exception = e;

                ApiExceptionLoggingHandler.HandleApiExceptions(methodName, miniLog, e);
                throw;
            }
            finally
            {
                miniLog.AppendLine($"{methodName} finished.");

                if (exception != null)
                {
                    _logger.LogError(exception, miniLog.ToString());
                }
                else
                {
                    _logger.LogInformation(miniLog.ToString());
                }
            }

            if (_demoService.Enabled)
            {
                // Demo fixed bays keep only the digits of their name, so "Bay 12" becomes "12";
                // dynamic bays keep their names.
                Bays.Where(bay => !bay.IsDynamic).ForEach(bay => bay.Name = Regex.Replace(bay.Name, @"[^\d]", ""));
            }
        }

        /// <summary>
        /// Fetch and check must run in order because CheckBays reads Bays. The pair still runs in
        /// parallel with the other InitializeAsync tasks.
        /// </summary>
        private async Task GetAndCheckBaysAsync(CancellationToken cancellationToken)
        {
            await GetBays(cancellationToken).ConfigureAwait(false);
            await CheckBays(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same pattern as bays: CheckTargets reads the Targets that GetTargets has just stored.
        /// </summary>
        private async Task GetAndCheckTargetsAsync(CancellationToken cancellationToken)
        {
            await GetTargets(cancellationToken).ConfigureAwait(false);
            await CheckTargets(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs synchronously on a pool thread from InitializeAsync. It reads the "configuration"
        /// link from the API info and keeps its last path segment as SiteConfigurationId; for a
        /// href ending in "/configurations/42" that is "42".
        /// </summary>
        private void GetConfigurationLinks()
        {
            _logger.LogDebug("{MethodName} started", $"<{nameof(GetConfigurationLinks)}>");

            // Without a "configuration" link, MissingConfigurationKeyException fails the whole
            // InitializeAsync.
            if (RangeClient.ApiInfo.Links.TryGetValue("configuration", out var link))
            {
                try
                {
                    SiteConfigurationId = new Uri(link.Href).Segments.LastOrDefault();

                    if (!_demoService.Enabled)
                    {
                        _progress.Report(_increaseValue);
                    }
                }
                catch (Exception e)
                {
                    _logger.LogCritical(e, "Could not get the SiteConfigurationId from the configuration link: {Href}", link.Href);
                    throw;
                }
            }
            else
            {
                _logger.LogDebug("{MethodName} finished with exception", $"<{nameof(GetConfigurationLinks)}>");
                throw new MissingConfigurationKeyException("There is no configuration key inside of configuration links");
            }

            _logger.LogDebug("{MethodName} finished", $"<{nameof(GetConfigurationLinks)}>");
        }

        /// <summary>
        /// Public wrapper with its own miniLog, written at Information level even when the inner
        /// call throws; the exception still reaches the caller.
        /// </summary>
        public async Task SetupTemporaryToken(CancellationToken cancellationToken)
        {
            var miniLog = new StringBuilder();
            try
            {
                await SetupTemporaryToken(miniLog, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                _logger.LogInformation(miniLog.ToString());
            }
        }

        /// <summary>
        /// Acts only when there is no login. It asks the range server for a temporary token, hands
        /// it to the login service, then puts the resulting login on RangeClient. A failing request
        /// is rethrown, which fails ConnectAsync.
        /// </summary>
        private async Task SetupTemporaryToken(StringBuilder miniLog, CancellationToken cancellationToken)
        {
            var method = $"\t{nameof(SetupTemporaryToken)}";
            miniLog.AppendLine($"{method} started.");
            if (_loginService.Login == null)
            {
                miniLog.AppendLine($"{method} No login found... Trying to set up Temporary token...");
                TemporaryToken temporaryToken;
                try
                {
                    temporaryToken = await RangeClient.CreateTemporaryTokenAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    ApiExceptionLoggingHandler.HandleApiExceptions(method, miniLog, e);
                    throw;
                }

                // A null token is not an error: the login simply stays null and the client is left
                // without one.
                if (temporaryToken != null)
                {
                    miniLog.AppendLine($"{method} Has Temporary Token! Setting up in login service...");
                    await _loginService.SetupTemporaryToken(temporaryToken).ConfigureAwait(false);
                    miniLog.AppendLine($"{method} Setting temporary login on {nameof(RangeClient)}...");
                    // The client takes the login object that the login service built from the
                    // token, so the later requests use the same login the rest of the app sees.
                    RangeClient.Login = _loginService.Login;
                }
            }

            miniLog.AppendLine($"{method} finished.");
        }
        #endregion

        #region Session
        /// <summary>
        /// Returns null instead of throwing when not ready. No retry policy is used here, unlike
        /// GetSessionAsync.
        /// </summary>
        public async Task<Session> CreateSessionAsync(ClientInfo clientInfo, ILogin login = null, CancellationToken cancellationToken = default)
        {
            var method = $"{nameof(CreateSessionAsync)}";
            if (!IsReady)
            {
                _logger.LogWarning($"{nameof(CreateSessionAsync)}" + " we are not ready. Was initialized called?");
                return null;
            }

            var miniLog = new StringBuilder();
            Exception exception = null;
            miniLog.AppendLine($"{method} started...");

            try
            {
                var session = await RangeClient.SessionApi.CreateSessionAsync(clientInfo, login, cancellationToken).ConfigureAwait(false);
                return session;
            }
            catch (Exception e)
            {
                exception = e;
                // HTTP 400 and 503 are rethrown at once: they skip the API exception handler and
                // the user notification. They are still logged at Error level in the finally
                // block.
                if (e is ApiRequestException requestException)
                {
                    if (requestException.StatusCode == HttpStatusCode.BadRequest)
                    {
                        miniLog.AppendLine($"{method} request was BAD!");
                        throw;
                    }

                    if (requestException.StatusCode == HttpStatusCode.ServiceUnavailable)
                    {
                        miniLog.AppendLine($"Service Unavailable\n, {requestException}");
                        throw;
                    }
                }

                ApiExceptionLoggingHandler.HandleApiExceptions(method, miniLog, e);

                miniLog.AppendLine($"{method} Could not create a session");
                // Every other failure, including non-API exceptions, notifies the user before it
                // is rethrown.
                _errorHandlingService.NotifyUser(e, GetType(), true, nameof(CreateSessionAsync));
                throw;
            }
            finally
            {
                miniLog.AppendLine($"{method} finished...");

                if (exception != null)
                {
                    _logger.LogError(exception, miniLog.ToString());
                }
                else
                {
                    _logger.LogInformation(miniLog.ToString());
                }
            }
        }

        /// <summary>
        /// Fetches the current session with retries. An HTTP 404 means there is no session and
        /// returns null without notifying anyone; other failures are logged, notified and rethrown.
        /// </summary>
        public async Task<Session> GetSessionAsync(ILogin login = null, CancellationToken cancellationToken = default)
        {
            var method = $"{nameof(GetSessionAsync)}";
            if (!IsReady)
            {
                _logger.LogWarning($"{nameof(GetSessionAsync)} is not ready... Was initialize called?");
                return null;
            }

            if (RangeClient == null)
            {
                _logger.LogWarning($"{nameof(GetSessionAsync)} Range Client is null... Are we connected to Range Server?");
                return null;
            }

            _logger.LogInformation($"{nameof(GetSessionAsync)} starting...");

            try
            {
                var session = await DefaultRetryPolicy.ExecuteAsync(ct => RangeClient.SessionApi.GetSessionAsync(login, ct), cancellationToken).ConfigureAwait(false);

                _logger.LogInformation($"{nameof(GetSessionAsync)} finished...");
                return session;
            }
            catch (Exception e)
            {
                if (e is ApiRequestException { StatusCode: HttpStatusCode.NotFound })
                {
                    return null;
                }

                ApiExceptionLoggingHandler.HandleApiExceptions(method, _logger, e);

                _logger.LogError(e, $"{nameof(GetSessionAsync)} Could not get a session...");
                _errorHandlingService.NotifyUser(e, GetType(), true, nameof(GetSessionAsync));
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Checks run in this order: readiness, demo mode (simulated locally), bay, target,
        /// temporary account, then the token's scopes. Each failed check alerts or returns quietly
        /// without throwing, and a failing server call is only logged as a warning.
        /// </summary>
        public async Task SimulateShot(SimulateShotRequest request, CancellationToken cancellationToken = default)
        {
            if (!IsReady)
            {
                return;
            }

            if (RangeClient is DemoRangeClient)
            {
                _demoService.SimulateShot();
                return;
            }

            // A bay is required unless the request is explicitly marked as dynamic; DynamicBay
            // null counts as not dynamic.
            if (request.DynamicBay != true)
            {
                if (_sessionService.Bay == null|| string.IsNullOrWhiteSpace(_sessionService.Bay.Id))
                {
                    _logger.LogInformation($"{nameof(SimulateShot)} - no bay selected");
                    _userInteraction.Alert("No bay selected", null, Strings.Error, "OK");
                    return;
                }

                request.BayId = _sessionService.Bay.Id;
            }


            // A target is optional. When one is selected it must have a non-blank id, which is
            // copied into the request.
            if (_sessionService.Target != null)
            {
                if (string.IsNullOrWhiteSpace(_sessionService.Target.Id))
                {
                    _userInteraction.Alert("Invalid target (" + _sessionService.Target.Id, null, Strings.Error, "OK");
                    return;
                }

                request.TargetId = _sessionService.Target.Id;
            }

            if (_settingsService.TemporaryAccount)
            {
                _userInteraction.Alert("Please login with an user that has permission to simulate shots.", null, Strings.Error, "OK");
                return;
            }

            var tokens = await _settingsService.GetAccessTokens().ConfigureAwait(false);
            var scopes = _tokenService.GetScopes(tokens.accessToken);
            // Either of the two listed scope values grants permission; scopes must match exactly.
            if (!scopes.Any(s => s == "dr:simulator" || s == "https://auth.syvatro.com/dr/simulate"))
            {
                _userInteraction.Alert("Your user does not have permissions to simulate shots on the server.", null, Strings.Error, "OK");
                return;
            }

            try
            {
                if (RangeClient == null)
                {
                    return;
                }

                await RangeClient.SimulatorApi.SimulateShotAsync(request, cancellationToken: cancellationToken);
                _logger.LogTrace($"{nameof(SimulateShot)} on bay: {{BayName}} (id: {{BayId}}, dynamic: {{BayIsDynamic}})", _sessionService.Bay.Name, _sessionService.Bay.Id, _sessionService.Bay.IsDynamic);
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, $"{nameof(SimulateShot)} got exception");
            }
        }
        /// <summary>
        /// Passed to the course service as its model downloader. Each retry attempt is limited by
        /// its own 30-second timeout, because the retry policy wraps the timeout. A non-empty site
        /// id from the server that differs from SiteInfo.Id throws SiteIdChangedException.
        /// </summary>
        private async Task<Stream> DownloadModelByType(string type, CancellationToken cancellationToken)
        {
            var (stream, siteId) = await Policy.WrapAsync(DefaultRetryPolicy, Policy.TimeoutAsync(30)).ExecuteAsync(ct => RangeClient.AssetApi.DownloadModelAsync(type, ct), cancellationToken).ConfigureAwait(false);

            if (!string.IsNullOrEmpty(siteId) && siteId != SiteInfo.Id)
            {
                throw new SiteIdChangedException(SiteInfo.Id, siteId);
            }

            return stream;
        }

        /// <summary>
        /// Reuses one HttpClient with a 3-second timeout for all fast checks.
        /// </summary>
        private HttpClient EnsureFastCheckHttpClient()
        {
            if (_fastCheckHttpClient == null)
            {
                _fastCheckHttpClient = new HttpClient
                {
                    Timeout = TimeSpan.FromSeconds(3)
                };
            }

            return _fastCheckHttpClient;
        }

        /// <summary>
        /// Reports whether the site server answers. Demo clients always count as reachable. Without
        /// retry it makes one attempt; with retry the fast-check policy allows up to six. Every
        /// exception, including cancellation, ends as false.
        /// </summary>
        public async Task<bool> FastCheckSiteServerConnection(bool shouldRetry = false, CancellationToken cancellationToken = default)
        {
            if (RangeClient is DemoRangeClient)
            {
                return true;
            }

            try
            {
                if (!shouldRetry)
                {
                    try
                    {
                        return await InternalFastCheckSiteServerConnection(cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception exception)
                    {
                        _logger.LogDebug(exception, $"Exception in {nameof(InternalFastCheckSiteServerConnection)}");
                    }

                    return false;
                }

                // A SiteIdChangedException is retried by this policy like any other failure before
                // the outer catch turns it into false.
                return await _fastCheckRetryPolicy.ExecuteAsync(cancellationToken => InternalFastCheckSiteServerConnection(cancellationToken), cancellationToken).ConfigureAwait(false);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Only the response headers are awaited, so no body is downloaded. The site id header is
        /// checked before the status, so a changed site is reported even on an error response.
        /// </summary>
        private async Task<bool> InternalFastCheckSiteServerConnection(CancellationToken cancellationToken)
        {
            var httpClient = EnsureFastCheckHttpClient();

            var response = await httpClient.GetAsync(_settingsService.SiteBaseUrl, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);

            if (response.Headers.TryGetValues("TM-DR-SITE-ID", out var siteIdHeaderValues))
            {
                var siteId = siteIdHeaderValues.FirstOrDefault();
                // A changed site id throws a SiteIdChangedException, distinct from the failures
                // thrown for an unreachable server.
                // In FastCheckSiteServerConnection the outer catch still turns it into false.
                if (!string.IsNullOrEmpty(siteId) && SiteInfo != null && SiteInfo.Id != siteId)
                {
                    throw new SiteIdChangedException(SiteInfo.Id, siteId);
                }
            }

            // A non-2xx status throws HttpRequestException, which the callers count as
            // unreachable.
            response.EnsureSuccessStatusCode();
            return true;
        }


        /// <summary>
        /// Refreshes Bays with retries, with none of the checks or demo renaming that
        /// initialization applies.
        /// </summary>
        public async Task UpdateBays(CancellationToken cancellationToken = default)
        {
            var baysResult = await DefaultRetryPolicy.ExecuteAsync(ct => RangeClient.BayApi.GetBaysAsync(ct), cancellationToken).ConfigureAwait(false);

            Bays = baysResult;
        }

        /// <summary>
        /// Failures are logged as warnings only, so a missing server time never stops ConnectAsync.
        /// A null result leaves the server time offset as it was.
        /// </summary>
        private async Task GetSiteServerTime(CancellationToken cancellationToken = default)
        {
            _logger.LogDebug($"{nameof(GetSiteServerTime)} started");

            try
            {
                var siteTime = await DefaultRetryPolicy.ExecuteAsync(ct => RangeClient.GetRangeInfoTimeAsync(ct), cancellationToken).ConfigureAwait(false);

                if (siteTime != null)
                {
                    TMDateTime.SetSiteServerDifference(siteTime.UtcTime);
                }

                if (!_demoService.Enabled)
                {
                    _progress.Report(_increaseValue);
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Failed to get Range Time");
            }

            _logger.LogDebug($"{nameof(GetSiteServerTime)} finished");
        }

        /// <summary>
        /// Fetches fresh range info (retries, 10-second timeout per attempt) and compares its id
        /// with the cached SiteInfo. It returns true only when the id differs; the disconnect and
        /// warning then run under the same 10-second timeout. A null response or cancellation
        /// returns false.
        /// </summary>
        private async Task<bool> CheckConnectionDisconnectIfSiteChanged(bool alwaysShowWarning,
                                                                        string analyticsEventName,
                                                                        CancellationToken cancellationToken = default,
                                                                        Dictionary<string, string> extraAnalyticsParameters = null)
        {
            var oldRangeInfo = SiteInfo;

            var timeout = Policy.TimeoutAsync(10);
            var newRangeInfo = await Policy.WrapAsync(DefaultRetryPolicy, timeout).ExecuteAsync(ct => RangeClient.GetRangeInfoAsync(ct), cancellationToken).ConfigureAwait(false);

            if (newRangeInfo is null)
            {
                _logger.LogWarning($"{nameof(CheckConnectionDisconnectIfSiteChanged)} - GetRangeInfo - the API did return null");
                return false;
            }

            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            // Only the id is compared, so a renamed site with the same id still counts as
            // unchanged.
            var changed = newRangeInfo.Id != oldRangeInfo.Id;
            if (!changed)
            {
                return false;
            }

            _logger.LogWarning("The connected site {OldDisplayName} ({OldId}) has changed since connecting, fresh range info: {NewDisplayName} ({NewId})",
                               oldRangeInfo.DisplayName,
                               oldRangeInfo.Id,
                               newRangeInfo.DisplayName,
                               newRangeInfo.Id);

            var parameters = new Dictionary<string, string>
            {
                {"Site URL", _settingsService.SiteBaseUrl.AbsoluteUri},
                {"Old Site", oldRangeInfo.DisplayName + " (" + oldRangeInfo.Id + ")"},
                {"New Site", newRangeInfo.DisplayName + " (" + newRangeInfo.Id + ")"},
            };

            if (extraAnalyticsParameters != null)
            {
                // ToDictionary throws ArgumentException on a repeated key, so extra parameters
                // must not use "Site URL", "Old Site" or "New Site".
                parameters = parameters
                             .Concat(extraAnalyticsParameters)
                             .ToDictionary(a => a.Key, a => a.Value);
            }

            // The same timeout policy applies a new 10-second limit to this execution. Hitting it
            // throws TimeoutRejectedException to the caller.
            await timeout.ExecuteAsync(ct => CheckConnectionDisconnect(alwaysShowWarning, analyticsEventName, parameters, ct), cancellationToken).ConfigureAwait(false);
            return true;
        }

        /// <summary>
        /// Acts only while connected and not already disconnecting. It records analytics,
        /// disconnects without ending the session, and shows the WiFi warning when asked to always
        /// show it or when an activity was running.
        /// </summary>
        private async Task CheckConnectionDisconnect(bool alwaysShowWarning, string analyticsEventName, [CanBeNull] Dictionary<string, string> extraAnalyticsParameters = default, CancellationToken cancellationToken = default)
        {
            var hadActivity = false;

            if (IsConnected && !IsDisconnecting)
            {
                // Read before disconnecting, since the warning decision below depends on the state
                // before the connection was dropped.
                hadActivity = _sessionService.CurrentActivity != null;

                // Analytics is optional: when the service isn't registered, the event is skipped
                // and the disconnect still happens.
                if (Mvx.IoCProvider.TryResolve<IAnalyticsService>(out var analyticsService))
                {
                    var parameters = new Dictionary<string, string>
                                     {
                                         { "Did Have Activity", $"{hadActivity}" }
                                     };

                    if (extraAnalyticsParameters != null)
                    {
                        // A caller key "Did Have Activity" would collide here and make
                        // ToDictionary throw.
                        parameters = parameters
                                     .Concat(extraAnalyticsParameters)
                                     .ToDictionary(a => a.Key, a => a.Value);
                    }

                    analyticsService.TrackEvent(analyticsEventName, parameters, false);
                }

                try
                {
                    await DisconnectAsync(false, null, cancellationToken, true).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Exception while disconnecting");
                }


                if (alwaysShowWarning || hadActivity)
                {
                    // Existing dialogs are cleared so that the WiFi warning is the one the user
                    // sees.
                    _userInteraction.ClearAll();
                    _userInteraction.Alert(Strings.WifiIssueWarningMessage,
                                           null,
                                           Strings.WifiIssueWarningTitle,
                                           Strings.OK,
                                           false);
                }
            }
        }

        /// <summary>
        /// Public site-change check that attaches the WiFi captured at connect to the analytics
        /// event. Any exception is logged and reported as false (not changed).
        /// </summary>
        public async Task<bool> DisconnectIfSiteChanged(bool alwaysShowWarning, CancellationToken cancellationToken = default)
        {
            try
            {
                return await CheckConnectionDisconnectIfSiteChanged(alwaysShowWarning, "Server Changed", cancellationToken, new Dictionary<string, string> { { "WiFi", $"{_lastConnectedSsid} ({_lastConnectedBssid})" } });
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Exception while detecting if site changed since last connect");
            }

            return false;
        }

        /// <summary>
        /// Always asks the server and does not update the cached SiteInfo; it returns null without
        /// a client.
        /// </summary>
        public async Task<Site> GetSiteInfo(CancellationToken cancellationToken = default)
        {
            if (RangeClient == null)
            {
                return null;
            }

            return await RangeClient.GetRangeInfoAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// With no connection nothing happens. Before initialization it only swaps the client's
        /// login. After initialization, a logout disconnects and ends the session, while a new
        /// login is put on the client and InitializeAsync runs again. Each of these gets a
        /// 10-second token.
        /// </summary>
        private async Task OnLoginChanged()
        {
            if (!IsConnected)
            {
                return;
            }

            if (!IsInitialized)
            {
                RangeClient.Login = _loginService.Login;
                return;
            }
            
            if (RangeClient == null)
            {
                return;
            }
            
            if (_loginService.Login == null)
            {
                // Losing the login ends the session as well; a disconnect caused by a network
                // change keeps it.
                await DisconnectAsync(true, null, new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token).ConfigureAwait(false);
                return;
            }

            RangeClient.Login = _loginService.Login;

            try
            {
                // Re-initializing reloads the site data for the new login. Failures are only
                // logged here, but InitializeAsync will already have torn the connection down.
                await InitializeAsync(new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Exception while InitializeAsync after LoginChanged");
            }
        }

        /// <summary>
        /// Only Closing triggers a disconnect, which keeps the session, is limited to 10 seconds,
        /// and has its errors logged, not thrown.
        /// </summary>
        private async Task OnApplicationLifetimeChanged(MvxLifetimeEvent args)
        {
            if (args == MvxLifetimeEvent.Closing)
            {
                _logger.LogInformation("Will disconnect from the site server because of the app lifetime change: {Argument}", args);

                try
                {
                    await DisconnectAsync(false, null, new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Exception while disconnecting because of the app is closing");
                }
            }
        }

        /// <summary>
        /// Ignored unless connected and not disconnecting. Each call cancels the previous check and
        /// starts a new background one, so only the latest network change is acted on.
        /// </summary>
        private void OnAvailableNetworksChanged(AvailableNetworksChangedEventArgs args)
        {
            if (!IsConnected || IsDisconnecting)
            {
                return;
            }

            AbortCheckConnection();
            
            _checkConnectionCts = new CancellationTokenSource();
            var ct = _checkConnectionCts.Token;

            // The task is not awaited; the method returns at once and its outcome is only visible
            // through logs, events and alerts.
            Task.Run(async () =>
            {
                // With retries this can take well over ten seconds, so the token is checked
                // afterwards to drop results that a newer network change or a connect has made
                // stale.
                var canReachSiteServer = await FastCheckSiteServerConnection(true, ct).ConfigureAwait(false);
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                if (canReachSiteServer)
                {
                    await CheckConnectionDetectServerChange(ct);
                }
                else
                {
                    await CheckConnectionLostConnection(ct);
                }
            }, ct);
        }

        /// <summary>
        /// Looks for a move to another access point on the same network. It continues only when an
        /// SSID was recorded at connect, the current SSID equals it and the BSSID differs: a BSSID
        /// change on the same SSID checks the site, while a different SSID or the same BSSID
        /// returns.
        /// </summary>
        private async Task CheckConnectionDetectServerChange(CancellationToken cancellationToken)
        {
            try
            {
                var currentWifiInfo = _wifiService.GetWifiInfo();
                var currentSsid = currentWifiInfo?.Ssid;
                var currentBssid = currentWifiInfo?.Bssid;

                if (string.IsNullOrWhiteSpace(_lastConnectedSsid) || _lastConnectedSsid != currentSsid || _lastConnectedBssid == currentBssid)
                    return;

                _logger.LogWarning("The WiFi SSID is still " + _lastConnectedSsid + " but the BSSID changed from: " + _lastConnectedBssid + " to " + currentBssid);

                var didDisconnect = await CheckConnectionDisconnectIfSiteChanged(false, "Server Changed (WiFi)", cancellationToken, new Dictionary<string, string> { { "WiFi", _lastConnectedSsid + " (" + _lastConnectedBssid + ") -> " + currentWifiInfo?.Ssid + " (" + currentWifiInfo?.Bssid + ")" } }).ConfigureAwait(false);

                if (!didDisconnect)
                {
                    _logger.LogDebug("Everything is OK after checking the connection - carry on!");
                }

                // The BSSID is moved forward even when nothing was disconnected, so the next
                // change is compared against the current access point.
                _lastConnectedBssid = currentBssid;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Exception while checking if the BSSID did change");
            }
        }

        /// <summary>
        /// Called when the fast check with retries failed. It disconnects without ending the
        /// session and attaches site, kiosk and WiFi details to analytics; the warning is shown
        /// only if an activity was running.
        /// </summary>
        private async Task CheckConnectionLostConnection(CancellationToken cancellationToken)
        {
            try
            {
                _logger.LogWarning("We did have a connection to the site server, but lost it. Will now disconnect.");
                // The disconnect stops when the caller's token is cancelled or after 10 seconds,
                // whichever comes first.
                var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);

                try
                {
                    // Current WiFi values are preferred, falling back to those saved at connect;
                    // RSSI shows "N/A" when unknown.
                    var wifiInfo = _wifiService.GetWifiInfo();

                    await CheckConnectionDisconnect(false,
                                                    "Lost Connection",
                                                    new Dictionary<string, string>
                                                    {
                                                        {"Site", SiteInfo?.DisplayName},
                                                        {"Site URL", _settingsService.SiteBaseUrl.AbsoluteUri},
                                                        {"Kiosk Mode", _settingsService.KioskMode.ToString()},
                                                        {"WiFi Info", $"{wifiInfo?.Ssid ?? _lastConnectedSsid} ({wifiInfo?.Bssid ?? _lastConnectedBssid}), RSSI: {wifiInfo?.Rssi?.ToString() ?? "N/A"}"}
                                                    },
                                                    cancellationTokenSource.Token)
                          .ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Exception while trying to disconnect after losing the site server connection");
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Exception while checking if it's possible to connect to site server after network change");
            }
        }

        /// <summary>
        /// Cancels the current check only once; the source stays in the field until
        /// OnAvailableNetworksChanged replaces it.
        /// </summary>
        private void AbortCheckConnection()
        {
            if (_checkConnectionCts is null || _checkConnectionCts.IsCancellationRequested)
            {
                return;
            }

            _checkConnectionCts.Cancel();
            _logger.LogDebug("_checkConnectionCancellationTokenSource was cancelled");
        }

        /// <summary>
        /// Switches the live measurement stream. It requires readiness and either a scope
        /// containing "dr:site_admin" or the exact measurements scope. The work runs in an
        /// unawaited Task.Run behind a progress HUD, so this returns before it finishes; failures
        /// dismiss the HUD and notify without an alert.
        /// </summary>
        public async Task ToggleShotViewer()
        {
            if (!IsReady)
            {
                return;
            }

            var tokens = await _settingsService.GetAccessTokens();
            var scopes = _tokenService.GetScopes(tokens.accessToken);
            if (!scopes.Any(s => s.Contains("dr:site_admin")))
            {
                if (!scopes.Any(s => s == "https://auth.syvatro.com/dr/measurements.all"))
                {
                    _userInteraction.Alert("Your user does not have admin permissions on the site server.", null, Strings.Error, "OK");
                    return;
                }
            }

            // Disabling disconnects the client's connection before removing the handlers; enabling
            // subscribes only after the websocket is up.
            if (_isShotViewerEnabled)
            {
                Task.Run(async () =>
                {
                    var hud = Mvx.IoCProvider.Resolve<IProgressHudService>();
                    hud.Show("Disabling");
                    try
                    {
                        await RangeClient.DisconnectAsync();
                        RangeClient.Measurement -= OnRangeClientMeasurement;
                        RangeClient.LiveTrajectory -= OnRangeClientLiveTrajectory;
                        await hud.ShowSuccessWithStatus("Disabled", 500);
                    }
                    catch (Exception e)
                    {
                        hud.Dismiss();
                        _errorHandlingService.NotifyUser(e, GetType(), showAlert: false);
                    }
                });
                // The flag flips immediately, so a second call toggles back even if the background
                // work has not finished or has failed.
                _isShotViewerEnabled = false;
            }
            else
            {
                _isShotViewerEnabled = true;
                Task.Run(async () =>
                {
                    var hud = Mvx.IoCProvider.Resolve<IProgressHudService>();
                    hud.Show("Enabling");
                    try
                    {
                        await RangeClient.InitializeWebSocketAsync(true).ConfigureAwait(false);
                        RangeClient.Measurement += OnRangeClientMeasurement;
                        RangeClient.LiveTrajectory += OnRangeClientLiveTrajectory;
                        await hud.ShowSuccessWithStatus("Enabled", 500);
                    }
                    catch (Exception e)
                    {
                        hud.Dismiss();
                        _errorHandlingService.NotifyUser(e, GetType(), showAlert: false);
                    }
                });
            }
        }

        /// <summary>
        /// Forwards each server measurement to the app as a StrokeIncomingEvent carrying the whole
        /// message.
        /// </summary>
        private void OnRangeClientMeasurement(object sender, StrokeMessage message)
        {
            _logger.LogTrace("Got a site measurement: {MessageKind} on bay {BayName} ({BayId})", message.Kind, message.Stroke?.BayName, message.Stroke?.BayId);
            _eventService.GetEvent<Models.Events.Strokes.StrokeIncomingEvent>().Publish(message);
        }

        /// <summary>
        /// Only the LiveTrajectory payload is published, not the surrounding message.
        /// </summary>
        private void OnRangeClientLiveTrajectory(object sender, LiveTrajectoryMessage message)
        {
            _eventService.GetEvent<Models.Events.Strokes.LiveTrajectoryEvent>().Publish(message.LiveTrajectory);
        }
    }
}
