/*
 * Runs the client's range session and the activities inside it: getting or creating a server
 * session, starting and ending activities, tying the player to a bay, setting club and target, and
 * keeping guest sessions for multiplayer activities. Every public operation goes through
 * CurrentSession and CurrentActivity, the mutable state shared by all methods, and most server
 * calls run under DefaultRetryPolicy. SetupSessionAndTryResume (or CreateActivity, which calls it
 * when no session exists) must run before activity, bay, club or target calls; without a session
 * those calls return early or fail. Events from the aggregator, subscribed in the constructor,
 * reset bay, club and target when activities or sessions end. They also run a background kill
 * timer that disconnects after inactivity.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Core;
using Microsoft.Extensions.Logging;
using Polly;
using Polly.Timeout;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Factories;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;
using SyvaTro.Api.Range.Abstractions.Models.Membership;
using SyvaTro.Api.Range.Abstractions.Models.Session;
using SyvaTro.Api.Range.Abstractions.Models.Session.Events;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.CorrelationGuid.Abstractions;
using Humanizer;
using Newtonsoft.Json.Linq;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Exceptions;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Events;
using SyvaTro.DrivingRangeApp.Models.Events.Activity;
using SyvaTro.DrivingRangeApp.Models.Events.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Clubs;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using SyvaTro.DrivingRangeApp.Models.Events.Session;
using SyvaTro.DrivingRangeApp.Models.Events.Site;
using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
using SyvaTro.DrivingRangeApp.Models.Events.Targets;
using SyvaTro.DrivingRangeApp.Models.MessageHandlers;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using ITimer = SyvaTro.DrivingRangeApp.Services.Interfaces.ITimer;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class SessionService : BaseService, ISessionService
    {
        #region Private Lazy Properties

        /// <summary>
        /// Used as minutes by the background kill timer (TimeSpan.FromMinutes). Wherever it goes to
        /// Polly's Policy.TimeoutAsync(int), that overload reads the integer as seconds, so those
        /// calls allow 10 seconds per attempt.
        /// </summary>
        private const int KillTimerTimeoutInMinutes = 10;

        /// <summary>
        /// Captures the first character when it is a letter and the first run of digits after it,
        /// skipping anything between as little as possible; "Target 12" gives "T" and "12", which
        /// ShortenName joins as "T12".
        /// </summary>
        public static readonly Regex ShortTitleExtractor4K = new Regex(@"^([a-zA-Z]).*?(\d+)");

        /// <summary>
        /// These services are resolved from the MvvmCross IoC container on first use of .Value
        /// rather than injected, so they are not needed while this service is being built.
        /// </summary>
        private Lazy<ISiteService> SiteService { get; } = new Lazy<ISiteService>(() => Mvx.IoCProvider.Resolve<ISiteService>());
        private Lazy<ILoginService> LoginService { get; } = new Lazy<ILoginService>(() => Mvx.IoCProvider.Resolve<ILoginService>());
        private Lazy<IProfileService> ProfileService { get; } = new Lazy<IProfileService>(() => Mvx.IoCProvider.Resolve<IProfileService>());
        private Lazy<INavigationFlowService> NavigationFlowService { get; } = new Lazy<INavigationFlowService>(() => Mvx.IoCProvider.Resolve<INavigationFlowService>());
        private Lazy<IDemoService> DemoService { get; } = new Lazy<IDemoService>(() => Mvx.IoCProvider.Resolve<IDemoService>());

        private readonly ILoggerFactory _loggerFactory;

        #endregion Private Lazy Properties

        #region Dependencies

        private ILogger<SessionService> Logger { get; }
        private IQuavitoEventService EventAggregator { get; }
        private ISettingsService SettingsService { get; }
        private IDebugSettingsService DebugSettingsService { get; }
        private ISystemInfoService SystemInfoService { get; }
        private IUserInteraction UserInteraction { get; }
        private IProgressHudService ProgressHudService { get; }
        private IErrorHandlingService ErrorHandlingService { get; }
        private ICorrelationGuidService CorrelationGuidService { get; }
        private IPlatformHelperService PlatformHelperService { get; }
        private IMembershipValidationTimerService MembershipValidationTimerService { get; }

        // Factories
        private SessionContainerFactory.Create SessionContainerFactory { get; }
        private ActivityMessageHandler.Factory ActivityMessageHandlerFactory { get; }
        private GuestActivityMessageHandler.Factory GuestActivityMessageHandlerFactory { get; }
        private TempAuthenticationLoginFactory.Create TempAuthTokenLoginFactory { get; }

        #endregion Dependencies

        #region Public Read-only Properties

        /// <summary>
        /// Filled by CreateGuestSessionAsync and ResumeGuestSessions, and emptied by EndActivity,
        /// DisconnectGuests and CleanUpSessions, each of which disposes the containers before
        /// clearing the list.
        /// </summary>
        public List<ISessionContainer> GuestSessions { get; } = new List<ISessionContainer>();

        public SessionType CurrentSessionType { get; set; } = SessionType.Range;

        #endregion Public Read-only Properties

        #region Private Properties

        /// <summary>
        /// Club and Target change only after the server accepts the change (TrySetClub, SetTarget),
        /// and are set back to null by ResetCurrentBayClubAndTargetAndNormalized.
        /// </summary>
        public Club Club { get; private set; }
        public Target Target { get; private set; }

        /// <summary>
        /// Read through SiteService on every access, so it follows whatever course service the site
        /// service exposes at that moment.
        /// </summary>
        private ICourseService CourseService => SiteService.Value.CourseService;

        #endregion Private Properties

        #region Public Properties

        private Bay _bay;

        /// <summary>
        /// Written only from inside this class: by SetCurrentBay after the course service has set
        /// up the bay, by OnBayChanged, and set to null when an activity ends or the session
        /// disconnects. Every write is logged.
        /// </summary>
        public Bay Bay
        {
            get => _bay;
            private set
            {
                _bay = value;
                Logger.LogInformation("Setting Bay. BayName: {BayName}, BayId: {BayId}", _bay?.Name, _bay?.Id);
            }
        }

        public string HitAreaId { get; set; }

        /// <summary>
        /// True from the moment the app is deactivated until it comes back to the foreground,
        /// because only OnApplicationLifetimeChanged creates or clears the timer.
        /// </summary>
        public bool IsAppRunningInTheBackground => _appRunningInTheBackgroundKillTimer != null;

        #endregion Public Properties

        #region Members

        /// <summary>
        /// Created when the app goes into the background, pushed back by ResetKillTimer on each
        /// stroke launch, and disposed when the app returns to the foreground.
        /// </summary>
        private ITimer _appRunningInTheBackgroundKillTimer;

        private ISessionContainer _currentSession;
        public ISessionContainer CurrentSession => _currentSession;

        /// <summary>
        /// The only writer of _currentSession, so every session change or clear is logged.
        /// </summary>
        private void SetCurrentSession(ISessionContainer session)
        {
            _currentSession = session;
            Logger.LogDebug("Set session to {Session}", session);
        }

        private Activity _currentActivity;

        /// <summary>
        /// Setting an activity asks the platform to hold the wake lock, and setting null releases
        /// it. Every path that clears the activity therefore also lets the device sleep.
        /// </summary>
        public Activity CurrentActivity
        {
            get => _currentActivity;
            set
            {
                _currentActivity = value;
                PlatformHelperService.WakeLock(_currentActivity != null);
            }
        }

        private ClientInfo _clientInfo;

        /// <summary>
        /// Built once on first access and cached. Later changes to KioskMode or system info are not
        /// reflected in the value sent with new sessions.
        /// </summary>
        public ClientInfo ClientInfo
        {
            get
            {
                if (_clientInfo != null)
                {
                    return _clientInfo;
                }

                var appName = SystemInfoService.AppName;

                // Kiosk devices are marked in the app name, so "AppName" is sent as "AppName
                // (kiosk)".
                if (SettingsService.KioskMode)
                {
                    appName += " (kiosk)";
                }

                _clientInfo = new ClientInfo
                {
                    AppName = appName,
                    AppVersion = SystemInfoService.AppVersionFull,
                    DeviceId = SystemInfoService.DeviceId,
                    DeviceModel = SystemInfoService.DeviceModel,
                    OsVersion = SystemInfoService.OsVersion,
                    Platform = SystemInfoService.Platform.ToString(),
                };

                return _clientInfo;
            }
        }

        #endregion Members

        #region Constructor

        /// <summary>
        /// Constructed through the IoC container. Only the listed dependencies are injected; site,
        /// login, profile, navigation and demo services come later through the lazy properties.
        /// </summary>
        public SessionService(
            ILogger<SessionService> logger,
            IQuavitoEventService eventAggregator,
            ISettingsService settingsService,
            IDebugSettingsService debugSettingsService,
            ISystemInfoService systemInfoService,
            IUserInteraction userInteraction,
            IProgressHudService progressHudService,
            IErrorHandlingService errorHandlingService,
            IPlatformHelperService platformHelperService,
            ICorrelationGuidService correlationGuidService,
            IMembershipValidationTimerService membershipValidationTimerService,
            SessionContainerFactory.Create sessionContainerFactory,
            ActivityMessageHandler.Factory activityMessageHandlerFactory,
            GuestActivityMessageHandler.Factory guestActivityMessageHandlerFactory,
            TempAuthenticationLoginFactory.Create tempAuthTokenLoginFactory,
            ILoggerFactory loggerFactory)
        {
            Logger = logger;
            EventAggregator = eventAggregator;
            SettingsService = settingsService;
            DebugSettingsService = debugSettingsService;
            SystemInfoService = systemInfoService;
            UserInteraction = userInteraction;
            ProgressHudService = progressHudService;
            ErrorHandlingService = errorHandlingService;
            CorrelationGuidService = correlationGuidService;
            PlatformHelperService = platformHelperService;
            MembershipValidationTimerService = membershipValidationTimerService;

            SessionContainerFactory = sessionContainerFactory;
            ActivityMessageHandlerFactory = activityMessageHandlerFactory;
            GuestActivityMessageHandlerFactory = guestActivityMessageHandlerFactory;
            TempAuthTokenLoginFactory = tempAuthTokenLoginFactory;
            _loggerFactory = loggerFactory;

            // Subscriptions are made after all dependencies are assigned, because the handlers use
            // Logger, SettingsService and the timer service as soon as an event arrives.
            SetupEvents();
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Creates a server session for a guest player under a temporary token, then lets the
        /// caller decide through action(activityId, guestPlayerId) whether the guest is kept. On
        /// false the new session is disconnected, ended and disposed, and null is returned. On true
        /// the guest gets an activity handler, joins GuestSessions, and its token is stored per
        /// activity so ResumeGuestSessions can rebuild it later.
        /// </summary>
        public async Task<ISessionContainer> CreateGuestSessionAsync(string activityId, string nickName, Func<string, string, bool> action)
        {
            // The temporary token both authenticates the guest session now and is what gets saved
            // under the activity id at the end, so a guest can be restored without any other
            // credentials.
            var temporaryToken = await SiteService.Value.CreateTemporaryTokenAsync(nickName, CancellationToken.None).ConfigureAwait(false);
            var login = TempAuthTokenLoginFactory(temporaryToken);

            // The create call is bounded by a 10-second token, separate from any caller
            // cancellation, because this method takes none.
            var session = await SiteService.Value
                .CreateSessionAsync(ClientInfo, login, new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token)
                .ConfigureAwait(false);

            var guestSessionContainer = CreateSessionContainer(session, login);
            // The true argument builds the handler in guest mode, unlike the handler for the main
            // session in SetupSessionAndTryResume, which passes false.
            guestSessionContainer.SessionMessageHandler = new SessionMessageHandler(_loggerFactory, this, EventAggregator, SettingsService, UserInteraction,
                ProgressHudService, SiteService.Value, ErrorHandlingService, guestSessionContainer, LoginService.Value, NavigationFlowService.Value, true,
                default(CancellationToken));

            // The callback gets the player id of the new guest session. Rejecting it undoes
            // everything done so far, so no orphan guest session is left open on the server.
            if (!action(activityId, guestSessionContainer.PlayerId))
            {
                await DefaultRetryPolicy.ExecuteAsync(() => guestSessionContainer.DisconnectAsync()).ConfigureAwait(false);
                UnhookMessageHandlers(guestSessionContainer);
                // DefaultRetryPolicy is the outer policy and the timeout the inner one, so each
                // retry attempt at ending the session gets its own 10-second limit.
                var endSessionTimeoutPolicy = Policy.TimeoutAsync(KillTimerTimeoutInMinutes);
                await Policy
                    .WrapAsync(DefaultRetryPolicy, endSessionTimeoutPolicy)
                    .ExecuteAsync((ct) => guestSessionContainer.EndSessionAsync(ct),
                        CancellationToken.None).ConfigureAwait(false);
                CleanUpSession(guestSessionContainer);
                return null;
            }

            // The activity handler is attached only to accepted guests; a rejected guest never had
            // one, so cleanup above only unhooks the session handler.
            guestSessionContainer.ActivityRawMessageHandler = GuestActivityMessageHandlerFactory(guestSessionContainer,
                SiteService.Value.RangeClient.InvitationApi,
                SiteService.Value.RangeClient.BayApi);
            GuestSessions.Add(guestSessionContainer);

            // Now, store the session token in the device.
            var gameGuestSessionTokens = SettingsService.GameGuestSessionTokens;

            // Tokens are kept as a list per activity id. Example: a second guest joining activity
            // "a1" appends to the existing "a1" list instead of replacing it.
            if (!gameGuestSessionTokens.TryGetValue(activityId, out var guestTokens))
            {
                guestTokens = new List<TemporaryToken>();
                gameGuestSessionTokens[activityId] = guestTokens;
            }

            guestTokens.Add(temporaryToken);
            // The changed dictionary is assigned back to the setting so the added token is stored.
            SettingsService.GameGuestSessionTokens = gameGuestSessionTokens;

            return guestSessionContainer;
        }

        /// <summary>
        /// Rebuilds guest sessions from the tokens stored for activityId, in the order they were
        /// saved. An activity with no stored tokens does nothing. A failing fetch or keep-alive
        /// throws out of the loop; guests resumed before it stay in GuestSessions.
        /// </summary>
        public async Task ResumeGuestSessions(string activityId)
        {
            if (SettingsService.GameGuestSessionTokens.TryGetValue(activityId, out var tokens))
            {
                foreach (var temporaryToken in tokens)
                {
                    // Unlike CreateGuestSessionAsync, this fetches the session that already exists
                    // on the server for the stored token instead of creating one.
                    var login = TempAuthTokenLoginFactory(temporaryToken);
                    var session = await SiteService.Value
                        .GetSessionAsync(login, new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token)
                        .ConfigureAwait(false);

                    var guestSessionContainer = CreateSessionContainer(session, login);
                    guestSessionContainer.SessionMessageHandler = new SessionMessageHandler(_loggerFactory, this, EventAggregator, SettingsService, UserInteraction,
                        ProgressHudService, SiteService.Value, ErrorHandlingService, guestSessionContainer, LoginService.Value, NavigationFlowService.Value, true,
                        default(CancellationToken));
                    guestSessionContainer.ActivityRawMessageHandler = GuestActivityMessageHandlerFactory(guestSessionContainer,
                        SiteService.Value.RangeClient.InvitationApi,
                        SiteService.Value.RangeClient.BayApi);

                    Logger.LogDebug("Will send session keep alive on the guest session");

                    // Each keep-alive attempt is limited to 5 seconds, with the retry policy
                    // wrapped around it.
                    var timeoutPolicy = Policy.TimeoutAsync(5);
                    await Policy
                        .WrapAsync(DefaultRetryPolicy, timeoutPolicy)
                        .ExecuteAsync((ct) => guestSessionContainer.KeepAliveAsync(ct),
                            CancellationToken.None).ConfigureAwait(false);

                    // A guest is added only after its keep-alive succeeded, so GuestSessions holds
                    // only sessions the server answered for.
                    GuestSessions.Add(guestSessionContainer);
                }
            }
        }

        /// <summary>
        /// Makes sure a session exists, ends any running activity, then creates the new one on the
        /// server and makes it current. The new activity is recorded on the session, its id is
        /// stored in settings, ActivityStartedEvent is published, and the membership countdown
        /// starts if the site requires one.
        /// </summary>
        public async Task<Activity> CreateActivity(string activityKind, string activityType, CancellationToken cancellationToken = default)
        {
            Logger.LogInformation("CreateActivity. Kind {ActivityKind}, ActivityType {ActivityType}", activityKind, activityType);

            // Without a session the full setup runs first, which may ask the user about a session
            // on another device and can throw.
            if (CurrentSession == null)
            {
                Logger.LogDebug("CreateActivity - no session, lets make a new one");
                await SetupSessionAndTryResume(SiteService.Value, cancellationToken).ConfigureAwait(false);
            }

            // Ending the previous activity first also nulls Bay, clears guest sessions and
            // publishes ActivityEndedEvent. A fresh activity therefore never inherits bay, club or
            // target from the last one.
            await EndActivity(cancellationToken).ConfigureAwait(false);

            Logger.LogInformation("CreateActivity on Current Session. SessionId {SessionId}", CurrentSession.Session.SessionId);

            var activity = await CurrentSession
                .CreateActivityAsync(activityKind, activityType, string.Empty, cancellationToken)
                .ConfigureAwait(false);

            // Setting CurrentActivity also takes the wake lock through its setter.
            CurrentActivity = activity;
            CurrentSession.Activities ??= new List<Activity>();
            CurrentSession.Activities.Add(activity);
            // The id stored in settings lets the app find this activity again after it restarts.
            SettingsService.CurrentActivityId = activity.Id;

            Logger.LogInformation("Created {ActivityType} ({ActivityKind}) activity with id: {ActivityId}", activityType, activityKind, activity.Id);
            
            EventAggregator.GetEvent<ActivityStartedEvent>().Publish(activity);

            // Runs after the event is published; a failure here throws to the caller even though
            // the activity already exists on the server.
            await StartMembershipValidationTimer(activityType, cancellationToken).ConfigureAwait(false);
            return activity;
        }

        /// <summary>
        /// Looks up the bay by id in the site's bay list. A bay the site doesn't know ends the call
        /// with no activity started; only debug builds show an alert.
        /// </summary>
        public async Task StartDynamicBayActivity(string bayId, string activityKind, string activityType, Target target = null, CancellationToken cancellationToken = default)
        {
            ValidateArguments(bayId, target);
            var bay = SiteService.Value.Bays.FirstOrDefault(b => b.Id == bayId);
            if (bay == null)
            {
                if (DebugSettingsService.IsDebugEnabled)
                {
                    UserInteraction.Alert("The dynamic bay does not exist on the server, are you simulating shots?");
                }

                // Returns without an exception, so callers can't tell a missing bay from a started
                // activity.
                return;
            }

            await StartActivity("dynamic", bay, activityKind, activityType, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Checks the arguments synchronously, so a null bay or a blank bay or target id throws
        /// before any server call is made.
        /// </summary>
        public Task StartFixedBayActivity(Bay bay, string activityKind, string activityType, Target target = null, CancellationToken cancellationToken = default)
        {
            if (bay == null)
            {
                throw new ArgumentNullException(nameof(bay));
            }

            if (string.IsNullOrWhiteSpace(bay.Id))
            {
                throw new ArgumentException("Bay ID can't be an empty guid.");
            }

            if (target != null && string.IsNullOrWhiteSpace(target.Id))
            {
                throw new ArgumentException("Target ID can't be an empty guid.");
            }
            
            // "fixed" and "dynamic" only label the log lines in StartActivity; both kinds go
            // through the same steps.
            return StartActivity("fixed", bay, activityKind, activityType, cancellationToken);
        }

        /// <summary>
        /// Sets a new current bay and resets activity on server
        /// Start activity and then starts listening to activity messages on the new activity
        /// </summary>
        /// <param name="type"></param>
        /// <param name="bay"></param>
        /// <param name="activityKind"></param>
        /// <param name="activityType"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private async Task StartActivity(string type, Bay bay, string activityKind, string activityType, CancellationToken cancellationToken)
        {
            Logger.LogInformation("StartActivity. Type {Type}, Bay {Bay}, Kind {ActivityKind}, ActivityType {ActivityType}", type, Bay, activityKind,
                activityType);

            // The activity must exist before association, since its id is passed to the bay API
            // together with the player id.
            var activity = await CreateActivity(activityKind, activityType, cancellationToken).ConfigureAwait(false);

            // Links the session's player to the bay for this activity on the server before the bay
            // is made current on the client.
            await SiteService.Value.RangeClient.BayApi
                .AssociatePlayerWithBayAsync(bay, CurrentSession.PlayerId, activity.Id, null, cancellationToken, "1.0")
                .ConfigureAwait(false);

            Logger.LogDebug("Associated player {PlayerId} with {Type} bay {BayName} ({BayId}) on activity {ActivityId} ({ActivityType}/{ActivityKind})",
                CurrentSession.PlayerId, type, bay.Name, bay.Id, activity.Id, activityType, activityKind);

            // Remembering the bay in debug settings lets debug tooling pick the same bay again.
            if (DebugSettingsService.IsDebugEnabled)
            {
                DebugSettingsService.LastSelectedBay = bay.Id;
            }

            // Sets bay in the course service
            await SetCurrentBay(bay).ConfigureAwait(false);
        }

        // Should for instance be used before showing a new view and then subscribe to it
        // Can't be used when start subscribing after a new view has been shown, then there is nothing to stop listening from
        public async Task SetCurrentBay(Bay bay)
        {
            // Returns early when the bay is unchanged, so repeated calls neither set up the course
            // service again nor publish a second BayChangedEvent. SetCurrentBay(null) with no
            // current bay does nothing.
            if (bay == Bay)
            {
                return;
            }

            Logger.LogInformation("SetCurrentBay. Bay Name: {BayName}, Bay Id: {BayId}", bay?.Name, bay?.Id);

            
            // Refreshes OrderedTargets from the site's current targets so target titles match the
            // bay being set up.
            OrderTargets();
            await CourseService.InitializeBay(bay).ConfigureAwait(false);

            // Bay is assigned only after the course service has set up the bay. A failure in
            // InitializeBay leaves the previous bay current and publishes nothing.
            Bay = bay;

            // This service also listens for BayChangedEvent; OnBayChanged sees the bay already set
            // and returns.
            EventAggregator.GetEvent<BayChangedEvent>().Publish(Bay);
        }

        /// <summary>
        /// Requires a current session; PlayerId is read from CurrentSession before any call is
        /// made.
        /// </summary>
        public Task SetLoggedInPlayerAsActiveOnCurrentBay(CancellationToken cancellationToken = default)
            => ChangeCurrentPlayerOnBay(CurrentSession.PlayerId, cancellationToken);

        /// <summary>
        /// Makes playerId the active player on the current bay on the server. Failures are logged
        /// and shown to the user instead of thrown, so callers always continue.
        /// </summary>
        public async Task ChangeCurrentPlayerOnBay(string playerId, CancellationToken cancellationToken = default)
        {
            try
            {
                Logger.LogInformation("ChangeCurrentPlayerOnBay {Bay}. Player {PlayerId}", Bay, playerId);

                // Set current player on server
                await SiteService.Value.RangeClient.BayApi
                    .SetCurrentPlayerAsync(Bay, playerId, null, cancellationToken, "1.0")
                    .ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "Failed Changing Current Player {PlayerId} On Bay {Bay}", playerId, Bay);
                ErrorHandlingService.NotifyUser(exception, GetType(), false);
            }
        }

        /// <summary>
        /// Builds a container for a server session with the given login and the site's range
        /// client; every session and guest session in this class is created here.
        /// </summary>
        private ISessionContainer CreateSessionContainer(Session session, ILogin login)
        {
            var sessionContainer = SessionContainerFactory(session, SiteService.Value.RangeClient, login);
            Logger.LogInformation("Created SessionContainer with session id: {SessionId} player id: {PlayerId}, club id: {ClubId}, Login type: {LoginType}",
                session.SessionId, sessionContainer.PlayerId, 0, LoginService.Value.Login?.GetType().Name);
            return sessionContainer;
        }

        /// <summary>
        /// Sets a new club on the range
        /// </summary>
        /// <returns>Not throwing exception. Just logging it and user gets shown an alert</returns>
        public async Task<Exception> TrySetClub(Club club, CancellationToken cancellationToken = default)
        {
            try
            {
                // The club is sent against the current activity, so without one the call gives
                // back an error instead of throwing.
                if (CurrentActivity == null)
                {
                    return new InvalidOperationException($"{nameof(CurrentActivity)} is null");
                }

                var originalClubId = club.Id;
                // Example: a club with Id "3f2504e0-4f89-11d3-9a0c-0305e82c3301" and Type "Driver"
                // is sent to the server with Id "Driver". A club whose Id is not a GUID is sent as
                // is.
                if (Guid.TryParse(club.Id, out _))
                {
                    // If the club Id is an actual id, we should pass the club type as id instead.
                    club.Id = club.Type;
                }

                // A null club fails on club.Id above, inside the try, and comes back as the
                // returned exception like any server failure.
                await DefaultRetryPolicy.ExecuteAsync((ct) => SiteService.Value.RangeClient.ActivityApi.SetClubAsync(CurrentActivity, club, null, ct, "1.0"), cancellationToken).ConfigureAwait(false);
                // The original id is put back after the call, so the object stored in Club and
                // published carries the caller's id.
                club.Id = originalClubId;
                Club = club;
                EventAggregator.GetEvent<ClubChangedEvent>().Publish(Club);
                Logger.LogInformation("SetClub with id: {ClubId} and name: {ClubName}", club.Id, club.Name);

                return null;
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "Failed to set Club on server");
                return exception;
            }
        }

        /// <summary>
        /// Does nothing without a session or a current activity. A null target is allowed and is
        /// sent to the server as the new target. The local Target and TargetChangedEvent change
        /// only after the server call succeeds; a failure throws to the caller.
        /// </summary>
        public async Task SetTarget(Target target, CancellationToken cancellationToken = default)
        {
            if (CurrentSession == null)
            {
                return;
            }

            Logger.LogInformation("SetTarget with id: {TargetId}", target?.Id);

            if (CurrentActivity == null)
            {
                return;
            }

            await DefaultRetryPolicy.ExecuteAsync((ct) => SiteService.Value.RangeClient.ActivityApi.SetTargetAsync(CurrentActivity, target, null, ct, "1.0"), cancellationToken).ConfigureAwait(false);
            Target = target;
            EventAggregator.GetEvent<TargetChangedEvent>().Publish(Target);
        }

        /// <summary>
        /// Ends the current activity on the server, then clears all activity-scoped state: guest
        /// sessions and their stored tokens, the Normalized flag, CurrentActivity and Bay. It
        /// publishes ActivityEndedEvent last. Local cleanup runs even when the server call fails,
        /// so the client never stays stuck in an ended activity.
        /// </summary>
        public async Task EndActivity(CancellationToken cancellationToken = default)
        {
            if (SiteService == null)
            {
                return;
            }

            if (CurrentActivity == null)
            {
                return;
            }
            // The event data is copied from CurrentActivity here because CurrentActivity is null
            // by the time the event is published.
            var activity = new ActivityEventActivity
            {
                Id = CurrentActivity.Id,
                Kind = CurrentActivity.Kind,
                Type = CurrentActivity.Type,
            };

            var args = new ActivityEndedEventArgs
            {
                Activity = activity,
                Reason = "Explicit",
                EventId = Guid.NewGuid().ToString(),
                EventTimestamp = TMDateTime.AdjustedTime(DateTimeOffset.UtcNow)
            };

            // A failure is only logged and tracked, so the cleanup below always runs.
            try
            {
                await DefaultRetryPolicy.ExecuteAsync((ct) => SiteService.Value.RangeClient.ActivityApi.EndActivityAsync(CurrentActivity, cancellationToken: ct, apiVersion: "1.0"), cancellationToken).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Could not end activity");
                ErrorHandlingService?.TrackHandledException(e);
            }

            // The activity is dropped from the session's list, so SendActivityMessage no longer
            // finds it.
            CurrentSession?.Activities?.Remove(CurrentActivity);

            // Clean up guest sessions
            foreach (var guestSession in GuestSessions)
            {
                CleanUpSession(guestSession);
            }

            // Guests belong to the activity, so they are disposed and cleared along with it.
            GuestSessions.Clear();

            // Only this activity's stored guest tokens are removed; tokens saved under other
            // activity ids remain.
            if (CurrentActivity?.Id != null)
            {
                var gameGuestSessionTokens = SettingsService.GameGuestSessionTokens;
                gameGuestSessionTokens?.Remove(CurrentActivity.Id);
                SettingsService.GameGuestSessionTokens = gameGuestSessionTokens;
            }

            // Activity-scoped flag, reset here and also by
            // ResetCurrentBayClubAndTargetAndNormalized.
            SettingsService.Normalized = false;
            
            // Clearing the activity releases the wake lock through the setter.
            CurrentActivity = null;
            Bay = null;
            EventAggregator.GetEvent<ActivityEndedEvent>().Publish(args);
        }

        /// <summary>
        /// Ends the current session on the server and publishes SessionEndedEvent, which this
        /// service handles by stopping the membership timer and resetting bay, club and target.
        /// With no session it only logs a warning. A failed end falls back to a local disconnect
        /// and publishes the event anyway.
        /// </summary>
        public async Task EndSession(CancellationToken cancellationToken = default)
        {
            if (CurrentSession == null)
            {
                Logger.LogWarning("EndSession - no CurrentSession");
                return;
            }

            Logger.LogTrace("EndSession");

            // No need to disconnect here. CurrentSession.EndSessionAsync will also disconnect automatically (SignalR does this)
            // Disconnecting manually give exceptions when the range is no longer reachable
            // ie. DisconnectGuests, CurrentSession.DisconnectAsync

            try
            {
                await DefaultRetryPolicy.ExecuteAsync((ct) => CurrentSession.EndSessionAsync(ct, apiVersion: "1.0"), cancellationToken).ConfigureAwait(false);
                // Published only after the server confirms; the catch below publishes it
                // separately.
                EventAggregator.GetEvent<SessionEndedEvent>().Publish();
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "Could not end session");

                // Calling disconnect here also means SessionDisconnected event will be called
                // some "end session logic" might not want to happen when calling disconnect on devices with a demoMode websocket
                await Disconnect().ConfigureAwait(false);

                // Publish this event as a last resort to ensure iOS to send the user to start screen
                EventAggregator.GetEvent<SessionEndedEvent>().Publish();
            }
        }

        /// <summary>
        /// Disconnects guests and the main session, unhooks handlers, and with endSession true also
        /// ends the session on the server. All session, activity, bay, club, target and guest-token
        /// state is then cleared. Disconnect and end failures are only logged, so the local state
        /// is always cleared.
        /// </summary>
        public async Task Disconnect(bool endSession = false)
        {
            if (CurrentSession == null)
            {
                Logger.LogTrace("Disconnect - no active session, returning");
                return;
            }

            // Guests go first, so none is left connected after the main session's handlers are
            // removed.
            await DisconnectGuests().ConfigureAwait(false);

            try
            {
                var disconnectSuccessful = await DefaultRetryPolicy
                    .ExecuteAsync(() => CurrentSession.DisconnectAsync()).ConfigureAwait(false);
                Logger.LogTrace("Disconnect - session.DisconnectAsync() success: {Success}", disconnectSuccessful);
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "Disconnect - disconnect failed");
            }

            // Handlers are unhooked before ending the session, so the server's end-session
            // messages are not processed by this session's handlers.
            UnhookMessageHandlers(CurrentSession);

            if (endSession)
            {
                try
                {
                    // The end call gets 10 seconds per retry attempt and ignores caller
                    // cancellation, because it runs under CancellationToken.None.
                    var endSessionTimeoutPolicy = Policy.TimeoutAsync(KillTimerTimeoutInMinutes);
                    await Policy
                        .WrapAsync(DefaultRetryPolicy, endSessionTimeoutPolicy)
                        .ExecuteAsync((ct) => CurrentSession.EndSessionAsync(ct,
                            apiVersion: "1.0"),
                            CancellationToken.None).ConfigureAwait(false);
                    EventAggregator.GetEvent<SessionEndedEvent>().Publish();
                    Logger.LogTrace("Disconnect - ended the session");
                }
                catch (Exception exception)
                {
                    Logger.LogError(exception, "Could not end session");
                    // Published even when ending fails, so listeners still move the user away from
                    // the session.
                    EventAggregator.GetEvent<SessionEndedEvent>().Publish();
                }
            }

            // CleanUpSession unhooks again and disposes the container.
            CleanUpSession(CurrentSession);

            SetCurrentSession(null);
            CurrentActivity = null;
            Bay = null;
            SettingsService.Normalized = false;
            // Guest tokens for all activities are cleared, unlike EndActivity, which removes only
            // the current activity's entry.
            SettingsService.GameGuestSessionTokens = null;
            ResetCurrentBayClubAndTargetAndNormalized();
            Logger.LogTrace("Disconnect - disconnected from the websocket and nulled out properties");
        }

        /// <summary>
        /// Disconnects and disposes every guest session, one at a time. A guest whose disconnect
        /// fails is still cleaned up, so the list is always empty afterwards.
        /// </summary>
        private async Task DisconnectGuests()
        {
            if (GuestSessions == null)
            {
                return;
            }

            // ToList iterates over a copy, so clearing GuestSessions after the loop is not
            // iterating over the same collection.
            foreach (var guestSession in GuestSessions.ToList())
            {
                try
                {
                    // If disconnecting fails, try to disconnect anyway. Since we have deleted the session date we should be allowed to disconnect
                    // It is up to the server to not accept any more invitation, if some users is still trying to reconnect
                    await DefaultRetryPolicy
                        .ExecuteAsync(() => guestSession.DisconnectAsync()).ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    Logger.LogError(exception, "Could not disconnect the guest websocket");
                }

                CleanUpSession(guestSession);
            }

            GuestSessions.Clear();
        }

        /// <summary>
        /// Starts processing activity messages on the current session when its raw handler is an
        /// ActivityMessageHandlerBase. Any failure is only logged, so a resume error never breaks
        /// session setup.
        /// </summary>
        public async Task TryResumeSession(ISiteService siteService, CancellationToken cancellationToken = default)
        {
            try
            {
                if (CurrentSession.ActivityRawMessageHandler is ActivityMessageHandlerBase messageHandler)
                {
                    await messageHandler.StartProcessing().ConfigureAwait(false);
                }
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "TryResumeSession failed");
            }
        }

        private async Task CancelResume(Activity activity)
        {
            if (activity == null)
            {
                return;
            }

            try
            {
                var timeoutPolicy = Policy.TimeoutAsync(KillTimerTimeoutInMinutes);
                await Policy
                    .WrapAsync(DefaultRetryPolicy, timeoutPolicy)
                    .ExecuteAsync((ct) => SiteService.Value.RangeClient.ActivityApi.EndActivityAsync(activity, cancellationToken: ct, apiVersion: "1.0"),
                        CancellationToken.None).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "Could not end activity");
                ErrorHandlingService.TrackHandledException(exception);
            }
        }

        /// <summary>
        /// A null activity gives an empty list without a server call; otherwise the strokes are
        /// fetched under the retry policy.
        /// </summary>
        public Task<List<Stroke>> DownloadStrokes(Activity activity, CancellationToken cancellationToken = default) =>
            activity == null ?
            Task.FromResult(new List<Stroke>()) :
            DefaultRetryPolicy.ExecuteAsync((ct) => SiteService.Value.RangeClient.ActivityApi.GetStrokesAsync(activity, null, ct, "1.0"), cancellationToken);

        /// <summary>
        /// Does nothing without a session or a stroke. Server failures are shown to the user
        /// instead of thrown.
        /// </summary>
        public async Task DeleteShot(StrokeWrapper stroke, CancellationToken cancellationToken = default)
        {
            if (CurrentSession == null)
            {
                return;
            }

            if (stroke == null)
            {
                return;
            }

            // Published before the server call, so listeners react immediately; the event is not
            // taken back if deletion fails.
            EventAggregator.GetEvent<StrokeDeletingEvent>().Publish(stroke);

            try
            {
                await DefaultRetryPolicy.ExecuteAsync((ct) => CurrentSession.DeleteStrokeAsync(stroke.Id, cancellationToken: ct, apiVersion: "1.0"), cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                ErrorHandlingService.NotifyUser(exception, GetType(), false);
            }
        }

        /// <summary>
        /// Enables launchmonitor activity response on current activity.
        /// This is done either automatically or manually
        /// </summary>
        /// <returns></returns>
        public async Task SubscribeToDynamicBayLaunchMeasurements(CancellationToken cancellationToken = default)
        {
            // Creates a session first if none exists, the same way CreateActivity does.
            if (CurrentSession == null)
            {
                Logger.LogDebug("SubscribeToDynamicBayLaunchMeasurements - no session, lets make a new one");
                await SetupSessionAndTryResume(SiteService.Value, cancellationToken).ConfigureAwait(false);
            }

            if (CurrentSession != null)
            {
                await DefaultRetryPolicy.ExecuteAsync((ct) => CurrentSession.SubscribeToDynamicBayLaunchMeasurements(ct, apiVersion: "1.0"), cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Without a session there is nothing to unsubscribe, so a completed task is returned.
        /// </summary>
        public Task UnsubscribeFromDynamicBayLaunchMeasurements(CancellationToken cancellationToken = default)
        {
            if (CurrentSession != null)
            {
                return DefaultRetryPolicy.ExecuteAsync((ct) => CurrentSession.UnsubscribeFromDynamicBayLaunchMeasurements(ct, apiVersion: "1.0"), cancellationToken);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Connects this client to its session. Any current session is disconnected and disposed
        /// first. A server session is then reused if it is still valid and not held by another
        /// device or a temporary account; otherwise a new one is created. Handlers are attached,
        /// recent activities loaded, stale guest tokens pruned and message processing resumed.
        /// Throws when no session can be obtained, when cancelled between steps, or when the user
        /// picks the local-disconnect option in the other-device prompt.
        /// </summary>
        public async Task SetupSessionAndTryResume(ISiteService siteService, CancellationToken cancellationToken = default)
        {
            Logger.LogInformation($"{nameof(SetupSessionAndTryResume)}");
            // The finally block disposes the old sessions even if disconnecting throws; that
            // exception still propagates and stops the setup.
            if (CurrentSession != null)
            {
                try
                {
                    Logger.LogInformation($"{nameof(SetupSessionAndTryResume)} - Disconnecting Current Session");
                    await DefaultRetryPolicy.ExecuteAsync(() => CurrentSession.DisconnectAsync()).ConfigureAwait(false);
                }
                finally
                {
                    Logger.LogInformation($"{nameof(SetupSessionAndTryResume)} - Disconnecting Current Session - Done");
                    CleanUpSessions();
                }
            }

            Logger.LogInformation($"{nameof(SetupSessionAndTryResume)} - GetSession");
            // Asks the server for the login's existing session; null means none exists.
            var session = await SiteService.Value.GetSessionAsync(cancellationToken: cancellationToken).ConfigureAwait(false);

            var existingSessionOnServer = true;

            // If this is a temporary account. Always end the session if there is one because we can't restore sessions for temporary accounts
            if (SettingsService.TemporaryAccount || await EndSessionOnOtherDevicesIfNeeded(session, LoginService.Value.Login).ConfigureAwait(false))
            {
                // A temporary account short-circuits the check, so no other-device prompt is shown
                // and the existing session is simply replaced.
                session = null;
            }
            cancellationToken.ThrowIfCancellationRequested();
            // Reached with null both when the server had no session and when it was discarded
            // above; existingSessionOnServer then turns false.
            if (session == null)
            {
                Logger.LogInformation($"{nameof(SetupSessionAndTryResume)} - CreateSession");
                session = await SiteService.Value.CreateSessionAsync(ClientInfo, cancellationToken: cancellationToken).ConfigureAwait(false);
                existingSessionOnServer = false;
            }

            cancellationToken.ThrowIfCancellationRequested();
            // A create call that returns null stops the setup here instead of failing later on a
            // null container.
            if (session == null)
            {
                throw new ArgumentException("The session is still null, giving up");
            }

            // The container becomes current before its handlers exist; the next two assignments
            // must both run for messages to be handled.
            var currentSession = CreateSessionContainer(session, LoginService.Value.Login);
            SetCurrentSession(currentSession);
            
            // Uses the siteService argument, unlike the other calls here, which use
            // SiteService.Value; false builds a non-guest handler.
            CurrentSession.SessionMessageHandler = new SessionMessageHandler(_loggerFactory, this, EventAggregator, SettingsService, UserInteraction,
                ProgressHudService, siteService, ErrorHandlingService, CurrentSession, LoginService.Value, NavigationFlowService.Value, false,
                cancellationToken);
            CurrentSession.ActivityRawMessageHandler = ActivityMessageHandlerFactory(CurrentSession);

            // Only a reused session gets a keep-alive; a session created a moment ago needs none.
            if (existingSessionOnServer)
            {
                Logger.LogDebug("Will send session keep alive because we got an active session from the server");

                try
                {
                    await DefaultRetryPolicy.ExecuteAsync((ct) => CurrentSession.KeepAliveAsync(ct, "1.0"), cancellationToken).ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    SyvaTro.DrivingRangeApp.Helpers.ApiExceptionLoggingHandler.HandleApiExceptions(nameof(SetupSessionAndTryResume), Logger, exception);
                    throw;
                }
            }

            cancellationToken.ThrowIfCancellationRequested();            
            
            try
            {
                // The recent activities decide both which stored guest tokens survive and which
                // activities SendActivityMessage can address.
                CurrentSession.Activities = await DefaultRetryPolicy
                    .ExecuteAsync((ct) => SiteService.Value.RangeClient.ActivityApi.GetRecentActivitiesAsync(cancellationToken: ct), cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                SyvaTro.DrivingRangeApp.Helpers.ApiExceptionLoggingHandler.HandleApiExceptions(nameof(SetupSessionAndTryResume), Logger, exception);
                throw;
            }

            Logger.LogDebug("Recent activities count: {ActivitiesCount}, active: {ActiveActivitiesCount}",
                CurrentSession.Activities?.Count.ToString(),
                CurrentSession.Activities?.Count(a => !a.EndedAt.HasValue).ToString());

            // Clean up guest sessions
            var gameGuestSessionTokens = SettingsService.GameGuestSessionTokens;

            // Any activities that the server does not consider active, remove those tokens.
            var tokensToRemove = gameGuestSessionTokens?.Keys
                .Where(k => CurrentSession.Activities.All(a => a.Id != k))
                .ToList();

            // Example: stored tokens under "a1" and "a2", and recent activities containing only
            // "a1", remove the "a2" entry. With no stored dictionary, nothing is removed.
            if (tokensToRemove != null)
            {
                foreach (var tokenToRemove in tokensToRemove)
                {
                    gameGuestSessionTokens.Remove(tokenToRemove);
                }
            }

            // Assigned back even when null or unchanged, so the setting always matches the pruned
            // dictionary.
            SettingsService.GameGuestSessionTokens = gameGuestSessionTokens;

            cancellationToken.ThrowIfCancellationRequested();
            
            // Processing resumes only after activities and guest tokens are in place.
            await TryResumeSession(siteService, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends the message only when there is a current activity with a non-blank id; otherwise
        /// it returns a completed task and sends nothing.
        /// </summary>
        public Task SendActivityData(ActivityDataMessage message, CancellationToken cancellationToken = default)
        {
            if (CurrentActivity != null && !string.IsNullOrWhiteSpace(CurrentActivity.Id))
            {
                var activityId = CurrentActivity.Id;
                var guid = Guid.NewGuid();
                // A fresh GUID joins the activity id and type, so each call passes a different
                // input to CorrelationGuidService.Create.
                string correlationId = CorrelationGuidService.Create(activityId + "ActivityData" + guid.ToString(), 5).ToString();

                return SendActivityMessage(activityId, "ActivityData", message, correlationId, cancellationToken: cancellationToken);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Sends a typed message to one of the current session's activities, which persists it to
        /// the event log. An activity id not found in CurrentSession.Activities returns quietly.
        /// Send failures are logged and tracked, and rethrown only when throwOnError is true.
        /// </summary>
        public async Task SendActivityMessage(string activityId, string type, object message, string correlationId = null, bool throwOnError = false, CancellationToken cancellationToken = default)
        {
            var activity = CurrentSession?.Activities?.FirstOrDefault(a => a.Id == activityId);

            if (activity == null)
            {
                return;
            }

            // The payload is serialized before the try block, so a message that can't be
            // serialized throws to the caller even with throwOnError false.
            var msg = JObject.FromObject(message);

            var rangeMessage = new ActivityMessage
            {
                Type = type,
                Payload = msg
            };
            try
            {
                await DefaultRetryPolicy.ExecuteAsync((ct) =>
                        SiteService.Value.RangeClient?.ActivityApi.SendActivityMessageAsync(activity, rangeMessage, persistToEventLog: true, correlationId: correlationId, cancellationToken: ct, apiVersion: "1.0"),
                    cancellationToken).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Failed to send activity message of type: {MessageType} with msg: {Message}", type, msg.ToString());

                PlatformHelperService.TrackHandledException(e, new Dictionary<string, string>
                {
                    { "ActivityMessage Type", type },
                    { "ActivityMessage Message", msg.ToString() }
                });

                // throw; rethrows the original exception after the logging and tracking above.
                if (throwOnError)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Resetting the kill timer should make the app close after KillTimerTimeoutInMinutes from now instead of after the original timeout
        /// </summary>
        /// <param name="reason"></param>
        private void ResetKillTimer(string reason)
        {
            // Outside the background no timer exists, so there is nothing to push back.
            if (!IsAppRunningInTheBackground)
            {
                return;
            }

            // Moves the due time to 10 minutes from now. Example: a stroke 8 minutes after
            // backgrounding moves the kill to 18 minutes after backgrounding.
            var dueIn = TimeSpan.FromMinutes(KillTimerTimeoutInMinutes);
            _appRunningInTheBackgroundKillTimer.Change(dueIn);

            Logger.LogDebug("BackgroundKillTimer was reset (because of {Reason}), it should fire in {TimeOut} minutes at {DueTime}", reason, KillTimerTimeoutInMinutes,
                DateTime.Now.Add(dueIn).ToString("O"));
        }

        /// <summary>
        /// These subscriptions last for the whole life of the service; only the stroke subscription
        /// is switched on and off later. All handlers run on a background thread.
        /// </summary>
        private void SetupEvents()
        {
            EventAggregator.GetEvent<BayChangedEvent>().Subscribe(OnBayChanged, ThreadOption.BackgroundThread, true);
            EventAggregator.GetEvent<ApplicationLifetimeChangedEvent>().Subscribe(OnApplicationLifetimeChanged, ThreadOption.BackgroundThread, true);
            EventAggregator.GetEvent<LoginChangingEvent>().Subscribe(OnLoginChanged, ThreadOption.BackgroundThread, true);
            EventAggregator.GetEvent<ActivityEndedEvent>().Subscribe(OnActivityEndedEvent, ThreadOption.BackgroundThread, true);
            EventAggregator.GetEvent<SessionEndedEvent>().Subscribe(OnSessionEndedEvent, ThreadOption.BackgroundThread, true);
        }

        /// <summary>
        /// Pair with StopListeningStrokes; while subscribed, every launched stroke clears user
        /// prompts and delays the background kill.
        /// </summary>
        public void StartListeningStrokes()
        {
            EventAggregator.GetEvent<StrokeLaunchEvent>().Subscribe(OnStrokeLaunch, ThreadOption.BackgroundThread, true);
            Logger.LogDebug("StrokeLaunch subscribed");
        }

        public void StopListeningStrokes()
        {
            EventAggregator.GetEvent<StrokeLaunchEvent>().Unsubscribe(OnStrokeLaunch);
            Logger.LogDebug("StrokeLaunch unsubscribed");
        }

        /// <summary>
        /// Runs for every SessionEndedEvent, including those this service publishes itself in
        /// EndSession and Disconnect.
        /// </summary>
        private void OnSessionEndedEvent()
        {
            MembershipValidationTimerService.Stop();
            ResetCurrentBayClubAndTargetAndNormalized();
        }

        /// <summary>
        /// When a activity is ended we should reset the club and target reference in this service
        /// Because they can be wrongly shown in the GUI, hit event on another bay
        /// </summary>
        private void OnActivityEndedEvent(ActivityEndedEventArgs args)
        {
            // Clears club and target so the interface doesn't keep showing values from the ended
            // activity.
            ResetCurrentBayClubAndTargetAndNormalized();
        }

        /// <summary>
        /// A stroke counts as activity in the background, so the kill timer is reset.
        /// </summary>
        private void OnStrokeLaunch(StrokeWrapper stroke)
        {
            UserInteraction.ClearAll();
            ResetKillTimer("StrokeLaunchEvent");
        }

        /// <summary>
        /// Picks the membership flag by activity type, returns when membership isn't required or
        /// none is found, and starts the countdown only when the membership has an expiry.
        /// </summary>
        private async Task StartMembershipValidationTimer(string activityType, CancellationToken cancellationToken)
        {
            // Case-insensitive match: "VirtualGolf" becomes "virtualgolf", which contains
            // "virtual", so the virtual golf requirement applies; any other type uses the general
            // requirement.
            var requiresMembership = activityType.ToLowerInvariant().Contains("virtual") ?
                SiteService.Value.SiteInfo.IsVirtualGolfMembershipRequired :
                SiteService.Value.SiteInfo.IsMembershipRequired;

            Logger.LogInformation("StartMembershipValidationTimer. RequiresMembership {RequiresMembership}", requiresMembership);

            if (!requiresMembership)
            {
                return;
            }

            var membership = await SiteService.Value
                .GetSiteMembership(cancellationToken).ConfigureAwait(false);

            if (membership == null)
            {
                return;
            }

            // The string type is turned into an activity type id so the membership can be checked
            // for that specific type.
            var activityTypeId = ActivityTypeId.TypeFromId(activityType);
            var membershipFlag = membership.HasActiveMembershipForActivityType(activityTypeId);
            // A membership without an expiry starts no countdown.
            if (membershipFlag.expiration.HasValue)
            {
                Logger.LogInformation("StartMembershipValidationTimer. Countdown. ExpiresAt: {ExpiresAt}", membershipFlag.expiration);
                MembershipValidationTimerService.Countdown(membershipFlag.expiration, activityTypeId);
            }
        }

        /// <summary>
        /// Closing forgets the last bay, Deactivated starts the kill timer once, and any other
        /// lifetime event stops the timer when one exists.
        /// </summary>
        private void OnApplicationLifetimeChanged(MvxLifetimeEvent args)
        {
            switch (args)
            {
                case MvxLifetimeEvent.Closing:
                    // This will make app go to normal bays dashboard
                    NavigationFlowService.Value.LastSelectedBay = null;
                    break;

                // An existing timer is kept as is, so going to the background twice doesn't
                // restart the countdown.
                case MvxLifetimeEvent.Deactivated: // To entered background mode
                    if (_appRunningInTheBackgroundKillTimer != null)
                    {
                        break;
                    }

                    var dueIn = TimeSpan.FromMinutes(KillTimerTimeoutInMinutes);
                    _appRunningInTheBackgroundKillTimer = PlatformHelperService.CreateTimer(dueIn, false);
                    _appRunningInTheBackgroundKillTimer.Elapsed += OnAppRunningInTheBackgroundKillTimer;
                    _appRunningInTheBackgroundKillTimer.Start();

                    Logger.LogDebug("BackgroundKillTimer started, it should fire in {TimeOut} minutes at {DueTime}", KillTimerTimeoutInMinutes,
                        DateTime.Now.Add(dueIn).ToString("O"));
                    break;

                // Disposing and nulling the timer makes IsAppRunningInTheBackground false again.
                default: //To come back to foreground mode
                    if (_appRunningInTheBackgroundKillTimer == null)
                    {
                        break;
                    }

                    _appRunningInTheBackgroundKillTimer.Dispose();
                    _appRunningInTheBackgroundKillTimer = null;

                    break;
            }
        }

        /// <summary>
        /// Fires after 10 quiet minutes in the background. Demo mode only leaves the demo.
        /// Otherwise the site connection is dropped on a worker task without ending the server
        /// session, so it can be resumed later.
        /// </summary>
        private void OnAppRunningInTheBackgroundKillTimer(object sender, EventArgs args)
        {
            Logger.LogDebug("BackgroundKillTimer kicked in: no activity for {TimeOut} minutes, will now disconnect", KillTimerTimeoutInMinutes);

            if (DemoService.Value.Enabled)
            {
                DemoService.Value.EndDemoMode();
                return;
            }

            // Task.Run is not awaited, so the timer callback returns at once while the disconnect
            // continues.
            Task.Run(async () =>
            {
                try
                {
                    // It is important not to end the session here, only disconnect
                    await SiteService.Value.DisconnectAsync(false, TimeSpan.FromSeconds(3), new CancellationTokenSource(TimeSpan.FromSeconds(5)).Token, true);
                    // Session containers are disposed only after the site disconnect succeeded; on
                    // failure they stay and only the event is published.
                    CleanUpSessions();
                }
                catch (Exception exception)
                {
                    Logger.LogError(exception, "BackgroundKillTimer DisconnectAsync from the range failed, lets manually send the SiteDisconnectedEvent to be sure we don't continue to run in the background");
                    // Published by hand so listeners still treat the site as disconnected when the
                    // disconnect call failed.
                    EventAggregator.GetEvent<SiteDisconnectedEvent>().Publish();
                }
            });
        }

        /// <summary>
        /// Without a session the change is ignored and no LoginChangedEvent is published.
        /// </summary>
        private void OnLoginChanged()
        {
            if (CurrentSession == null)
            {
                return;
            }

            // The session container takes the new login so its later calls use it.
            CurrentSession.Login = LoginService.Value.Login;
            EventAggregator.GetEvent<LoginChangedEvent>().Publish();
        }

        /// <summary>
        /// Keeps Bay in step with BayChangedEvent published elsewhere; the same bay returns early,
        /// which is the case for this service's own publish.
        /// </summary>
        private void OnBayChanged(Bay bay)
        {
            if (Bay == bay)
            {
                return;
            }

            Logger.LogInformation("OnBayChanged. Bay Name: {BayName}, Bay Id: {BayId}", bay?.Name, bay?.Id);
            Bay = bay;
        }

        public bool IsOutOfBoundsShowing { get; set; }

        /// <summary>
        /// Clears club and target, then asks SetCurrentBay to clear the bay without waiting for it,
        /// so Bay may still hold the old bay when this returns.
        /// </summary>
        private void ResetCurrentBayClubAndTargetAndNormalized()
        {
            Logger.LogInformation("ResetCurrentBayClubAndTargetAndNormalized");
            Club = null;
            Target = null;
            // With Bay already null, for example after EndActivity, SetCurrentBay returns at once.
            _ = SetCurrentBay(null);
            SettingsService.Normalized = false;
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Yields until there are no session on other devices
        /// </summary>
        /// <param name="session"></param>
        /// <param name="disconnect">If the device that is shown the message don't want to end the session, this will disconnect the client</param>
        /// <param name="showLoading">If this is a part of connecting, this has to be a trasaparent loading, because we are not considered connected yet</param>
        /// <returns></returns>
        public async Task<bool> EndSessionOnOtherDevicesIfNeeded(Session session, ILogin login, bool disconnect = true, bool showLoading = false)
        {
            // Returns false for no session, the same device, a failed end attempt that wasn't a
            // timeout, or any prompt result other than Ok or Cancel. Returns true once the other
            // device's session is ended or judged gone, so the caller creates a new one. Throws
            // when the user declines.
            if (session == null)
            {
                return false;
            }

            // Only a session whose stored device id differs from this device's triggers the
            // prompt; a missing ClientInfo on either side counts as the same device.
            if (session.ClientInfo != null && ClientInfo != null && session.ClientInfo.DeviceId != ClientInfo.DeviceId)
            {
                Logger.LogDebug("CheckOtherDevices - device ids does not match, local DeviceId: {DeviceId}, session DeviceId: {SessionDeviceId}", ClientInfo.DeviceId, session.ClientInfo.DeviceId);
                var message = Strings.SessionService_RunningOnAnotherDeviceText.TranslateFormat(new[] { "emailAddress", ProfileService.Value.Profile?.EmailAddress ?? ProfileService.Value.Profile?.Nickname });

                // The prompt text names the account by email address, falling back to nickname
                // when the profile has none.
                var result = await UserInteraction.ConfirmAsync(message, Strings.SessionService_AnotherDevice, Strings.Affirmation, Strings.Negation)
                    .ConfigureAwait(false);

                // Ok means end the session on the other device and take it over here.
                if (result == UserInteractionResultType.Ok)
                {
                    // With showLoading, the progress display appears only after 500 ms, so a quick
                    // end never shows it.
                    if (showLoading)
                    {
                        //Delay a little before showing, because it is often not needed as it is fast (false showing)
                        await Task.Delay(500);
                        ProgressHudService.Show(Strings.LoadingView_LoadingText, null);
                    }

                    // A separate container for the other device's session is built only to end it
                    // and watch for the confirmation.
                    var sessionForOtherDevice = CreateSessionContainer(session, login);
                    // The handler is created before the end call so it is already listening when
                    // the SessionEnded message arrives; its token expires after 10 seconds.
                    var handler = new WaitForSessionEndedMessageHandler(Mvx.IoCProvider.Resolve<ILogger<WaitForSessionEndedMessageHandler>>(), SiteService.Value,
                        sessionForOtherDevice, EventAggregator, new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);

                    try
                    {
                        // Each end attempt gets 10 seconds, with the retry policy around it.
                        var endSessionTimeoutPolicy = Policy.TimeoutAsync(KillTimerTimeoutInMinutes);
                        await Policy
                            .WrapAsync(DefaultRetryPolicy, endSessionTimeoutPolicy)
                            .ExecuteAsync((ct) => sessionForOtherDevice.EndSessionAsync(ct, apiVersion: "1.0"),
                                CancellationToken.None).ConfigureAwait(false);

                        // Now wait for the responds of the end session command
                        var pollingTimeoutPolicy = Policy.TimeoutAsync(5);
                        // The wait for the end confirmation is capped at 5 seconds; a timeout
                        // lands in the catch below.
                        await pollingTimeoutPolicy.ExecuteAsync((ct) => handler.WaitForSessionEnded(ct), CancellationToken.None).ConfigureAwait(false);

                        ProgressHudService.Dismiss();
                        // The HUD is dismissed even when showLoading was false.
                        return true;
                    }
                    catch (Exception exception)
                    {
                        // Read before disconnecting, so the id is still there for
                        // HandleSessionEnded below.
                        var sessionId = sessionForOtherDevice.Session?.SessionId;

                        // The temporary container is disconnected on every failure path before the
                        // result is decided.
                        await DefaultRetryPolicy.ExecuteAsync(() => sessionForOtherDevice.DisconnectAsync()).ConfigureAwait(false);

                        // Only timeouts and cancellations lead to the manual check; any other
                        // failure is logged and returns false.
                        if (exception is TaskCanceledException || exception is TimeoutRejectedException)
                        {
                            //Never retrieved the event. Fetch the session from the server and see what the status of the SessionEnded flag is (if it has ended)
                            Logger.LogDebug("Failed to get SessionEndedEvent in time, will manually fetch the session and check if it has ended");

                            try
                            {
                                var timeoutPolicy = Policy.TimeoutAsync(KillTimerTimeoutInMinutes);
                                // A fetch that fails for any reason other than NotFound leaves
                                // session holding the value passed in, which is not null, so the
                                // branch below still returns true.
                                session = await Policy
                                    .WrapAsync(DefaultRetryPolicy, timeoutPolicy)
                                    .ExecuteAsync((ct) => SiteService.Value.RangeClient.SessionApi.GetSessionAsync(login, ct, "1.0"),
                                        CancellationToken.None).ConfigureAwait(false);
                            }
                            catch (Exception ex)
                            {
                                // Session no longer exist on the server, use the event to send the user correct way (to club selection)
                                if (ex is ApiRequestException apiException && apiException.StatusCode == HttpStatusCode.NotFound)
                                {
                                    // NotFound means the session is already gone, so the ended
                                    // handling is run by hand and the caller may create a new
                                    // session.
                                    Logger.LogDebug("This session was not found on the server (it was ended)");

                                    if (!string.IsNullOrEmpty(sessionId))
                                    {
                                        handler.HandleSessionEnded(new SessionEndedEventArgs { SessionId = sessionId });
                                    }

                                    if (showLoading)
                                    {
                                        ProgressHudService.Dismiss();
                                    }

                                    return true;
                                }
                            }

                            // Continues even when the fetched session has not ended yet; true lets
                            // the caller go on creating a new session.
                            if (session != null)
                            {
                                if (!session.HasEnded)
                                {
                                    Logger.LogDebug("Failed to end session event in time and after a manual fetch it still not ended, lets continue and hope for the best");
                                }

                                if (showLoading)
                                {
                                    ProgressHudService.Dismiss();
                                }

                                return true;
                            }
                        }
                        else
                        {
                            Logger.LogError(exception, "Failed to end session that was started on a different device");
                        }

                        if (showLoading)
                        {
                            ProgressHudService.Dismiss();
                        }
                    }
                }
                else if (result == UserInteractionResultType.Cancel)
                {
                    // Cancel means keep the other device's session and leave this device. With
                    // disconnect true, the site connection is dropped and local sessions are
                    // disposed before throwing.
                    if (disconnect)
                    {
                        var endSessionTimeoutPolicy = Policy.TimeoutAsync(KillTimerTimeoutInMinutes);
                        await endSessionTimeoutPolicy.ExecuteAsync((ct) => SiteService.Value.DisconnectAsync(false, null, ct, true), CancellationToken.None).ConfigureAwait(false);
                        CleanUpSessions();
                    }

                    // Always thrown on Cancel, whether or not the disconnect ran, so callers such
                    // as SetupSessionAndTryResume stop.
                    throw new RunningOnAnotherDeviceButDisconnectOnThisDeviceException("The user wants to disconnect locally.");
                }
            }

            // Reached for no prompt, for a failed end attempt, and for a prompt result that is
            // neither Ok nor Cancel.
            return false;
        }

        /// <summary>
        /// Site targets sorted by SiteLocation.X ascending; null until OrderTargets runs with
        /// targets available.
        /// </summary>
        public List<Target> OrderedTargets { get; private set; }

        /// <summary>
        /// Returns the shortened name of the target with targetId. Sorting is done lazily here, and
        /// "" comes back when the site has no targets.
        /// </summary>
        public string GetTitleForTarget(string targetId)
        {

            if (OrderedTargets == null)
            {
                OrderTargets();
                if (OrderedTargets == null)
                {
                    // No targets
                    return "";
                }
            }


            // The list is searched by id; order doesn't matter here.
            var longName = OrderedTargets.Find(x => x.Id == targetId).Name;
            var name = ShortenName(longName);
            return name;
        }

        /// <summary>
        /// Names that are blank or at most 3 characters are returned as given. Otherwise a leading
        /// letter and the first number are joined. Example: "Bay 7" becomes "B7", while "A12" stays
        /// "A12".
        /// </summary>
        private string ShortenName(string name)
        {
            if (string.IsNullOrWhiteSpace(name) || name.Length <= 3)
            {
                return name;
            }

            var result = ShortTitleExtractor4K.Match(name);

            // Three groups means the whole match plus the two captures; any other count returns
            // the name as given.
            if (result.Groups.Count != 3)
            {
                return name;
            }

            var longName = name;


            name = $"{result.Groups[1]}{result.Groups[2]}";
            Logger.LogTrace("Target {LongName} shortened to {ShortName}", longName, name);

            return name;
        }

        /// <summary>
        /// Leaves OrderedTargets as it was when the site has no target list.
        /// </summary>
        private void OrderTargets()
        {
            if (SiteService.Value.Targets == null)
            {
                return;
            }

            OrderedTargets = SiteService.Value.Targets.OrderBy((x) => x.SiteLocation.X).ToList();

        }



        /// <summary>
        /// Disposes the current session container locally and clears session and activity, without
        /// any server call or event. Clearing the activity also releases the wake lock.
        /// </summary>
        public void VGEndSession()
        {
            CurrentSession?.Dispose();
            SetCurrentSession(null);
            CurrentActivity = null;
        }
        /// <summary>
        /// Disposes the current and guest session containers without contacting the server, and
        /// clears CurrentSession and GuestSessions.
        /// </summary>
        private void CleanUpSessions()
        {
            if (CurrentSession != null)
            {
                CleanUpSession(CurrentSession);
                SetCurrentSession(null);
            }

            if (GuestSessions.Any())
            {
                foreach (var sessionContainer in GuestSessions)
                {
                    CleanUpSession(sessionContainer);
                }

                GuestSessions.Clear();
            }
        }

        /// <summary>
        /// Handlers are unhooked before the container is disposed.
        /// </summary>
        private static void CleanUpSession(ISessionContainer session)
        {
            UnhookMessageHandlers(session);
            session.Dispose();
        }

        /// <summary>
        /// Disposes the session and raw activity handlers through TryToDispose, then clears
        /// SessionMessageHandler and ActivityMessageHandler on the container.
        /// </summary>
        private static void UnhookMessageHandlers(ISessionContainer session)
        {
            // Remove session message handler
            session.SessionMessageHandler.TryToDispose(false);
            session.ActivityRawMessageHandler.TryToDispose(false);
            session.SessionMessageHandler = null;
            session.ActivityMessageHandler = null;
        }

        /// <summary>
        /// Throws for a blank bay id, or for a target given with a blank id. A null target is
        /// allowed.
        /// </summary>
        private static void ValidateArguments(string bayId, Target target)
        {
            if (string.IsNullOrWhiteSpace(bayId))
            {
                throw new ArgumentException("Bay ID can't be an null or empty.");
            }

            if (target != null && string.IsNullOrWhiteSpace(target.Id))
            {
                throw new ArgumentException("Target ID can't be an empty guid.");
            }
        }

        #endregion Public Methods
    }
}
