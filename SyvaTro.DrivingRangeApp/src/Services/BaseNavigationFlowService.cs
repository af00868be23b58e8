/*
 * Routes the start of a driving-range activity through the onboarding screens. It first builds an
 * ActivityOnboardingParameters object for an activity type, a game template or a bay change.
 * Continue then picks the next screen from the demo state, the site connection and initialization,
 * the membership and the remembered bay. Kiosk and consumer devices take separate paths, and both
 * can reuse LastSelectedBay to run the parameters' SessionServiceAction directly instead of
 * showing bay selection. The session actions start a bay activity or create a game and record the
 * bay through SetLastSelectedBay. Their failures go through one shared handler, which alerts,
 * reports and may disconnect.
 */
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Exceptions;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Activity;
using SyvaTro.DrivingRangeApp.Models.Events.Session;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Games.Templates;
using SyvaTro.DrivingRangeApp.Models.Membership;
using SyvaTro.DrivingRangeApp.Models.Settings;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Membership;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection;
using SyvaTro.DrivingRangeApp.ViewModels.Practice;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Membership;

namespace SyvaTro.DrivingRangeApp.Services
{
    /// <summary>
    /// Subclasses only have to supply NavigateToWhenNoProfile. All other routing decisions, and the
    /// session actions stored in the parameters, live in this base class.
    /// </summary>
    public abstract class BaseNavigationFlowService : INavigationFlowService
    {
        private readonly ILogger<BaseNavigationFlowService> _logger;
        private readonly ISessionService _sessionService;
        private readonly IProgressHudService _progressHudService;
        private readonly IUserInteraction _userInteraction;
        private readonly IErrorHandlingService _errorHandlingService;
        /// <summary>
        /// Protected so that subclasses can navigate from their NavigateToWhenNoProfile
        /// implementation.
        /// </summary>
        protected readonly IMvxNavigationService _navigationService;
        private readonly IPlatformHelperService _platformHelperService;
        private readonly IDemoService _demoService;
        private readonly IQuavitoEventService _eventService;
        private readonly ISettingsService _settingsService;
        private readonly Lazy<IAnalyticsService> _analyticsService;
        private readonly IsKioskAndroidUseCase _isKioskAndroidUseCase;
        private readonly IsTabletIosUseCase _isTabletIosUseCase;
        private readonly IsKioskUseCase _isKioskUseCase;
        private readonly IsUserSignedInUseCase _isUserSignedInUseCase;
        private readonly Lazy<ISiteService> _siteService;
        private readonly Lazy<IProfileService> _profileService;
        private readonly Lazy<IGameService> _gameService;
        private readonly Lazy<IVirtualGolfService> _virtualGolfService;

        /// <summary>
        /// Site, profile, game, virtual golf and analytics are resolved on first use, because
        /// those services depend on this one.
        /// </summary>
        protected BaseNavigationFlowService(ILogger<BaseNavigationFlowService> logger, IProgressHudService progressHudService, ISessionService sessionService, IUserInteraction userInteraction,
            IErrorHandlingService errorHandlingService, IMvxNavigationService navigationService, IPlatformHelperService platformHelperService, IDemoService demoService, IQuavitoEventService eventService, ISettingsService settingsService, IsKioskAndroidUseCase isKioskAndroidUseCase, IsTabletIosUseCase isTabletIosUseCase, IsKioskUseCase isKioskUseCase, IsUserSignedInUseCase isUserSignedInUseCase)
        {
            _logger = logger;
            _progressHudService = progressHudService;
            _sessionService = sessionService;
            _userInteraction = userInteraction;
            _errorHandlingService = errorHandlingService;
            _navigationService = navigationService;
            _platformHelperService = platformHelperService;
            _demoService = demoService;
            _eventService = eventService;
            _settingsService = settingsService;
            _isKioskAndroidUseCase = isKioskAndroidUseCase;
            _isTabletIosUseCase = isTabletIosUseCase;
            _isKioskUseCase = isKioskUseCase;
            _isUserSignedInUseCase = isUserSignedInUseCase;
            // Each Lazy resolves its service from the MvvmCross container on the first .Value
            // access. That resolution happens at the first navigation step that needs the service,
            // not during construction.
            _analyticsService = new Lazy<IAnalyticsService>(() => Mvx.IoCProvider.Resolve<IAnalyticsService>());
            _siteService = new Lazy<ISiteService>(() => Mvx.IoCProvider.Resolve<ISiteService>());
            _profileService = new Lazy<IProfileService>(() => Mvx.IoCProvider.Resolve<IProfileService>());
            _gameService = new Lazy<IGameService>(() => Mvx.IoCProvider.Resolve<IGameService>());
            _virtualGolfService = new Lazy<IVirtualGolfService>(() => Mvx.IoCProvider.Resolve<IVirtualGolfService>());
        }

        /// <summary>
        /// Backing store for the remembered bay. On an Android kiosk, SetLastSelectedBay also
        /// writes the same model to the settings KioskLastSelectedBay, but this field is never read
        /// back from settings here.
        /// </summary>
        private AutomaticBaySelectionModel _lastSelectedBay;
        public AutomaticBaySelectionModel LastSelectedBay
        {
            get { return _lastSelectedBay; }
            set
            {
                // On an Android kiosk, a null assignment is dropped whenever settings still hold a
                // kiosk bay. The null assignments in the error paths therefore leave the current
                // bay in place on such devices.
                if (value == null && _settingsService.KioskLastSelectedBay != null && IsAndroidKiosk)
                {
                    return;
                }

                // Android kiosk bays are pinned as non-expiring by mutating the assigned model
                // itself. The consumer flow's IsExpired check therefore never removes a bay that
                // has passed through this branch.
                if (IsAndroidKiosk && value != null && value.CanExpire)
                {
                    value.CanExpire = false;
                    value.ExpireDate = DateTimeOffset.MinValue;
                }

                _logger.LogInformation("Setting LastSelectedBay to {bay}", value);
                _lastSelectedBay = value;
            }
        }

        /// <summary>
        /// Evaluated on every access by running the use case; the result is not cached.
        /// </summary>
        private bool IsAndroidKiosk => _isKioskAndroidUseCase.Run();

        public bool IsKioskDevice => _isKioskUseCase.Run();

        /// <summary>
        /// On an Android kiosk this method does nothing. Everywhere else it goes through the
        /// property setter, so the null is logged like any other assignment.
        /// </summary>
        private void ClearLastSelectedBay()
        {
            // Do not clear LastSelectedBay on Android Kiosk
            if (IsAndroidKiosk)
            {
                return;
            }

            LastSelectedBay = null;
        }

        /// <summary>
        /// Builds the parameters for the activity type, which includes the change-bay special case,
        /// then takes the common start path.
        /// </summary>
        public Task StartActivity(ActivityType activityType, Action<ActivityOnboardingParameters> beforeStart = null)
        {
            return StartActivity(MakeParameters(activityType), beforeStart);
        }

        /// <summary>
        /// Builds game parameters from the template, then takes the common start path.
        /// </summary>
        public Task StartActivity(IGameTemplate template, Action<ActivityOnboardingParameters> beforeStart = null)
        {
            return StartActivity(MakeParameters(template), beforeStart);
        }

        /// <summary>
        /// The defaults are set before beforeStart runs, so the caller's hook can still override
        /// ShowModally or the demo flag. ActivityStartingEvent is published after the hook and
        /// before any navigation.
        /// </summary>
        public Task StartActivity(ActivityOnboardingParameters parameters, Action<ActivityOnboardingParameters> beforeStart = null)
        {
            // With ShowModally true and no bay change, both flows stop at LoadingViewModel on this
            // pass instead of checking membership and running the bay action.
            parameters.ShowModally = true;
            if (_demoService.Enabled)
            {
                parameters.DemoModeEnabled = true;
            }

            beforeStart?.Invoke(parameters);
            _eventService.GetEvent<ActivityStartingEvent>().Publish();

            return Continue(parameters);
        }

        /// <summary>
        /// Both branches navigate to WelcomeViewModel with the same parameters; the coach-only
        /// check only decides which log line is written. All() returns true on an empty partner
        /// list.
        /// </summary>
        private async Task ContinueWithPartners(ActivityOnboardingParameters parameters)
        {           

            if (_siteService.Value.Partners.All(p => p.Kind == "Coach"))
            {
                _logger.LogInformation("Site only has Coach partners. Going to Welcome...");
                await _navigationService.Navigate<WelcomeViewModel, ActivityOnboardingParameters>(parameters);
                return;
            }

            await _navigationService.Navigate<WelcomeViewModel, ActivityOnboardingParameters>(parameters);
            return;
        }

        /// <summary>
        /// Started without being awaited from both Continue paths, so the flow carries on while the
        /// site comparison runs.
        /// </summary>
        private async Task CheckIfSiteHasChanged()
        {
            // DisconnectIfSiteChanged(true) reports whether the connected site differs. Only a
            // true result leads to the alert and the disconnect below.
            var siteHasChanged = await _siteService.Value.DisconnectIfSiteChanged(true).ConfigureAwait(false);
            if (siteHasChanged)
            {
                _logger.LogWarning("Site has changed. Disconnecting");
                await _userInteraction.AlertAsync("Site has been changed. Please try again.", null, Strings.Error, false);
                // The disconnect receives a 3-second span and a token that cancels 10 seconds
                // after it is created.
                await _siteService.Value.DisconnectAsync(true, TimeSpan.FromSeconds(3), new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);
            }
        }

        /// <summary>
        /// Kiosk and consumer devices share no steps after this branch; each path has its own error
        /// handling and pops to root on failure.
        /// </summary>
        public async Task Continue(ActivityOnboardingParameters parameters)
        {
            if (_isKioskUseCase.Run())
            {
                _logger.LogTrace("Continue with Kiosk flow");
                await ContinueKiosk(parameters).ConfigureAwait(false);
                return;
            }

            _logger.LogTrace("Continue with Consumer flow");
            await ContinueConsumer(parameters).ConfigureAwait(false);
        }

        /// <summary>
        /// The checks run in a fixed order: demo setup, connection, site initialization, the
        /// loading screen or the membership check, automatic bay reuse, bay selection, and then the
        /// final callback and navigation. Each earlier screen returns here via its own Continue
        /// call. Compared with the consumer path, this one ignores bay expiry and the action's
        /// result and always chooses fixed bays.
        /// </summary>
        private async Task ContinueKiosk(ActivityOnboardingParameters parameters)
        {
            try
            {
                // A demo that is enabled but not yet initialized is sent to bay type selection
                // before any site checks, with the demo and modal flags forced on.
                if (_demoService.Enabled && !_demoService.Initialized)
                {
                    _logger.LogInformation("ContinueKiosk. DemoService Enabled, not initialized. Showing Bay Type Selection");
                    parameters.DemoModeEnabled = true;
                    parameters.ShowModally = true;
                    await _navigationService.Navigate<BayTypeSelectionViewModel, ActivityOnboardingParameters>(parameters).ConfigureAwait(false);
                    return;
                }

                // Without a site connection the connect screen comes first. The rest of the checks
                // need SiteService state.
                if (!_siteService.Value.IsConnected)
                {
                    _logger.LogInformation("Continue. SiteService not connected. ContinueWithConnecting");
                    await ContinueWithConnecting(parameters).ConfigureAwait(false);
                    return;
                }

                if (!_siteService.Value.IsInitialized)
                {
                    _logger.LogInformation("Continue. SiteService Connected. Not Initialized. Show WelcomeViewModel");
                    await _navigationService.Navigate<WelcomeViewModel, ActivityOnboardingParameters>(parameters).ConfigureAwait(false);
                    return;
                }

                // When changing bay, the loading screen and the membership check are both skipped.
                if (!parameters.IsChangingBay)
                {
                    if (parameters.ShowModally)
                    {
                        _logger.LogInformation("Continue. Show Explicit LoadingViewModel");
                        await _navigationService.Navigate<LoadingViewModel, ActivityOnboardingParameters>(parameters).ConfigureAwait(false);
                        return;
                    }
                    else
                    {
                        if (!(await CheckForActiveMembership(parameters).ConfigureAwait(false)))
                            return;
                    }
                }

                // Check if site has changed in background thread
                _ = Task.Run(CheckIfSiteHasChanged);

                // The kiosk runs the stored action without checking IsExpired and without looking
                // at its bool result. A thrown exception is logged and rethrown, so the outer
                // catch handles it.
                if (LastSelectedBay != null && !parameters.IsChangingBay)
                {
                    try
                    {
                        _logger.LogInformation("Automatic Bay Selection. Running SessionServiceAction.");
                        // For the activity-type actions, a failure inside the action is handled
                        // there and returns false, so execution still reaches the LastSelectedBay
                        // check below.
                        await parameters.SessionServiceAction(parameters.DidShowLoading, LastSelectedBay.Bay, parameters.HasSelectedBayOnce).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        _logger.LogError(e, "Could not use the Automatic Bay Selection(tm)");
                        throw;
                    }
                }

                // LastSelectedBay is read again here. On non-Android kiosks, a failed action has
                // already set it to null through HandleSessionActionExceptions, so that case also
                // leads to bay selection.
                if (LastSelectedBay == null)
                {
                    _logger.LogInformation("Continue. ContinueWithBaySelection");
                    // Kiosk bay selection always uses the fixed-bay screen, whatever bay type the
                    // site reports.
                    parameters.BayType = "Fixed";
                    await ContinueWithBaySelection(parameters).ConfigureAwait(false);
                    return;
                }

                if (parameters.Activity == null)
                {
                    //During SessionServiceAction if user selected existing bay and a session already
                    //was created, the activity is created. So in such case we need to get activity from the session.
                    parameters.Activity = _sessionService.CurrentActivity;
                }

                // CallbackWhenDone is the virtual golf start for VirtualGolfPractice or the
                // template's CallbackWhenStarting. It runs before the final navigation.
                if (parameters.CallbackWhenDone != null)
                {
                    await parameters.CallbackWhenDone(parameters).ConfigureAwait(false);
                }

                if (parameters.NavigateToViewModelOnDone != null)
                {
                    // When CourseService is missing, EnsureCourseService has already popped to
                    // root and closed modals, so nothing more is navigated.
                    if (await EnsureCourseService().ConfigureAwait(false))
                    {
                        await _navigationService.Navigate(parameters.NavigateToViewModelOnDone, parameters).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors from any step, including the rethrown automatic bay failure, end here:
                // the error is tracked, the user is notified and the stack is popped to root.
                _errorHandlingService.TrackHandledException(e);
                await _errorHandlingService.NotifyUserAsync(e, GetType(), true, nameof(ContinueKiosk));

                //Exceptions from Otp and BaySelectionViewModel are thrown here as well. For hygiene we must POP otherwise user can't go back
                await _navigationService.ChangePresentation(new MvxPopToRootPresentationHint(), CancellationToken.None);

                // Clearing the bay after an error forces bay selection on the next start, except
                // on an Android kiosk, where the bay is kept.
                if (!IsAndroidKiosk)
                {
                    LastSelectedBay = null;
                }
            }
        }

        /// <summary>
        /// Follows the kiosk path with extra steps: a partner check and a hybrid bay type choice.
        /// It also respects bay expiry, acts on the automatic action's result, warns temporary
        /// accounts and shows the FindMyDistance info screen. Unlike the kiosk path, the background
        /// site check starts before the loading screen is decided.
        /// </summary>
        private async Task ContinueConsumer(ActivityOnboardingParameters parameters)
        {
            try
            {
                if (_demoService.Enabled && !_demoService.Initialized)
                {
                    _logger.LogInformation("ContinueConsumer. DemoService Enabled, not initialized. Showing Bay Type Selection");
                    parameters.DemoModeEnabled = true;
                    parameters.ShowModally = true;
                    await _navigationService.Navigate<BayTypeSelectionViewModel, ActivityOnboardingParameters>(parameters).ConfigureAwait(false);
                    return;
                }

                if (!_siteService.Value.IsConnected)
                {
                    _logger.LogInformation("ContinueConsumer. SiteService not connected. ContinueWithConnecting");
                    await ContinueWithConnecting(parameters).ConfigureAwait(false);
                    return;
                }

                // Partner sites that are not yet initialized go to the partner route. Here the
                // device check uses the platform helper instead of the kiosk use case.
                if (_siteService.Value.HasPartners && !_siteService.Value.IsInitialized && !_platformHelperService.IsKioskDevice)
                {
                    _logger.LogInformation("ContinueConsumer. SiteService Has Partners. ContinueWithPartners");
                    await ContinueWithPartners(parameters).ConfigureAwait(false);
                    return;
                }

                if (!_siteService.Value.IsInitialized)
                {
                    _logger.LogInformation("ContinueConsumer. SiteService Connected. Not Initialized. Show WelcomeViewModel");
                    await _navigationService.Navigate<WelcomeViewModel, ActivityOnboardingParameters>(parameters).ConfigureAwait(false);
                    return;
                }

                // Check if site has changed in background thread
                _ = Task.Run(CheckIfSiteHasChanged);

                if (!parameters.IsChangingBay)
                {
                    if (parameters.ShowModally)
                    {
                        _logger.LogInformation("ContinueConsumer. Show Explicit LoadingViewModel");
                        await _navigationService.Navigate<LoadingViewModel, ActivityOnboardingParameters>(parameters).ConfigureAwait(false);
                        return;
                    }
                    else
                    {
                        if (!(await CheckForActiveMembership(parameters).ConfigureAwait(false)))
                            return;
                    }
                }

                // Unlike the kiosk path, an expired bay is skipped here and the flow continues to
                // bay type and bay selection.
                if (LastSelectedBay != null && !LastSelectedBay.IsExpired && !parameters.IsChangingBay)
                {
                    try
                    {
                        _logger.LogInformation("ContinueConsumer. Automatic Bay Selection. Running SessionServiceAction.");
                        bool result = await parameters.SessionServiceAction(parameters.DidShowLoading, LastSelectedBay.Bay, parameters.HasSelectedBayOnce).ConfigureAwait(false);
                        // A false result means the action already handled the error (alert,
                        // disconnect or pop). On a kiosk, or once the site is disconnected,
                        // continuing would open a second screen; otherwise the action has cleared
                        // the stored bay and the flow falls back to regular bay selection.
                        if (!result && (IsKioskDevice || _siteService.Value.SiteInfo == null))
                            return;

                        // update parameters to current active bay type
                        if (result)
                            parameters.BayType = LastSelectedBay.Bay.IsDynamic ? "Dynamic" : "Fixed"; 
                    }
                    catch (Exception e)
                    {
                        // A thrown action is tracked but not shown to the user. The bay is cleared
                        // so the selection blocks below run.
                        _logger.LogError(e, "ContinueConsumer. Could not use the Automatic Bay Selection(tm)");
                        _errorHandlingService.TrackHandledException(e);
                        LastSelectedBay = null;

                        // SiteInfo could still have a value for a restarting consumer tablets when network is off.
                        if (_siteService.Value.SiteInfo == null)
                            return;

                        // fallback to regular bay selection
                    }
                }

                // This block fills BayType only when it is still empty, because a successful
                // automatic selection has already set it. For example, IsChangingBay with an empty
                // BayType and a site BayType of "Fixed" sets "Fixed", and the next block opens
                // BaySelectionViewModel.
                if (parameters.IsChangingBay || _sessionService.Bay == null)
                {
                    //Check if the BayType param was set during automatic 
                    //bay selection, if yes - ignore the rest of the code block

                    if (string.IsNullOrEmpty(parameters.BayType))
                    {
                        // A hybrid site leaves the choice to the user, so BayType stays empty and
                        // the bay type screen opens.
                        if (_siteService.Value.SiteInfo.BayType == "Hybrid")
                        {
                            _logger.LogInformation("ContinueConsumer. SessionService.Bay == null. BayType = Hybrid. Show Bay Type Selection");
                            await ContinueWithBayTypeSelection(parameters).ConfigureAwait(false);
                            return;
                        }

                        parameters.BayType = _siteService.Value.SiteInfo.BayType;
                    }
                }

                // Checked again separately, so this runs after the type was filled in above. It is
                // skipped only if both the parameter and the site type are empty.
                if (parameters.IsChangingBay || _sessionService.Bay == null)
                {
                    if (!string.IsNullOrEmpty(parameters.BayType))
                    {
                        _logger.LogInformation("ContinueConsumer. SessionService.Bay == null");
                        _logger.LogInformation("ContinueConsumer. ContinueWithBaySelection");
                        await ContinueWithBaySelection(parameters).ConfigureAwait(false);
                        return;
                    }
                }

                // Change-bay and template parameters set SkipTemporaryAccountWarning, so only
                // plain activity-type starts can stop here.
                if (_profileService.Value.TemporaryAccountWarning && !parameters.SkipTemporaryAccountWarning)
                {
                    _logger.LogInformation("ContinueConsumer. Showing TempUserWarningViewModel");
                    await _navigationService.Navigate<TempUserWarningViewModel, ActivityOnboardingParameters>(parameters).ConfigureAwait(false);
                    return;
                }

                // FindMyDistance stops at its info screen. The activity fill-in, the callback and
                // the final navigation below are not run on this pass.
                if (parameters.NavigateToViewModelOnDone == typeof(FindMyDistanceViewModel))
                {
                    await _navigationService.Navigate<FindMyDistanceInfoViewModel, ActivityOnboardingParameters>(parameters).ConfigureAwait(false);
                    return;
                }

                // Filled in from the session for the case where the bay action created the
                // activity.
                if (parameters.Activity == null)
                {
                    //During SessionServiceAction if user selected existing bay and a session already
                    //was created, the activity is created. So in such case we need to get activity from the session.
                    parameters.Activity = _sessionService.CurrentActivity;
                }
                if (parameters.CallbackWhenDone != null)
                {
                    await parameters.CallbackWhenDone(parameters).ConfigureAwait(false);
                }

                if (parameters.NavigateToViewModelOnDone != null)
                {
                    if (await EnsureCourseService().ConfigureAwait(false))
                    {
                        await _navigationService.Navigate(parameters.NavigateToViewModelOnDone, parameters).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception e)
            {
                // Unlike the kiosk catch, this path leaves LastSelectedBay unchanged. Clearing it
                // is left to the action's error handler or the inner catch.
                _errorHandlingService.TrackHandledException(e);
                await _errorHandlingService.NotifyUserAsync(e, GetType(), true, nameof(ContinueConsumer));

                //Exceptions from Otp and BaySelectionViewModel are thrown here as well. For hygiene we must POP otherwise user can't go back
                await _navigationService.ChangePresentation(new MvxPopToRootPresentationHint(), CancellationToken.None);
            }
        }


        /// <summary>
        /// Returns true when a CourseService exists. Otherwise it pops to root, closing modals, and
        /// returns false so the caller skips its final navigation.
        /// </summary>
        private async Task<bool> EnsureCourseService()
        {
            if (_siteService.Value.CourseService != null)
            {
                return true;
            }

            await _navigationService.ChangePresentation(new MvxPopToRootPresentationHint { TryCloseModals = true }).ConfigureAwait(false);
            return false;
        }

        /// <summary>
        /// Returns true when the flow may go on. It returns false after it has navigated elsewhere:
        /// to the subclass's no-profile screen, or to the no-membership screen. Site info is
        /// fetched first because both the requirement check and the status choice need it.
        /// </summary>
        private async Task<bool> CheckForActiveMembership(ActivityOnboardingParameters parameters)
        {
            Site siteInfo = await _siteService.Value.GetSiteInfo().ConfigureAwait(false);
            // CheckMembershipRequired returns true when the membership this activity would need is
            // not required by the site, so the check passes at once.
            if (CheckMembershipRequired(parameters.ActivityType, siteInfo))
                return true;


            // Sign-in is checked only once a membership is known to be required. Membership data
            // is fetched only for signed-in users.
            if (!_isUserSignedInUseCase.Run())
            {
                await NavigateToWhenNoProfile(parameters.ActivityType).ConfigureAwait(false);
                return false;
            }

            (bool active, DateTime? expiration) hasActiveMembership;
            SiteMemberships memberships = await _siteService.Value.GetSiteMembership().ConfigureAwait(false);

            // Important to return true so that session doesn't restart if user has no state local memberships and state is OFF
            if (memberships is null)
                return true;

            // Only the active flag of the returned tuple is used; the expiration part is ignored
            // here.
            hasActiveMembership = memberships.HasActiveMembershipForActivityType(parameters.ActivityType);

            if (!hasActiveMembership.Item1)
            {
                // Range membership takes precedence. For example, if the site requires range
                // membership and the activity is virtual golf specific, the status is
                // NoRangeMembership. If only virtual golf membership is required, the status is
                // NoVirtualGolfMembership. If neither branch applies, the status is left
                // unchanged.
                if (siteInfo.IsMembershipRequired)
                    parameters.MembershipsParameters.MembershipStatus = MembershipStatus.NoRangeMembership;
                else if (parameters.ActivityType.IsVirtualGolfSpecificActivity() && siteInfo.IsVirtualGolfMembershipRequired)
                    parameters.MembershipsParameters.MembershipStatus = MembershipStatus.NoVirtualGolfMembership;

                await _navigationService.Navigate<NoActiveMembershipPassViewModel, ActivityOnboardingParameters>(parameters).ConfigureAwait(false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when no membership is required. A virtual-golf-specific activity checks the
        /// virtual golf flag, and any other activity checks the range flag. For example, Practice
        /// on a site with IsMembershipRequired true gets false from both tests, so the membership
        /// lookup runs.
        /// </summary>
        static bool CheckMembershipRequired(ActivityType activityType, Site siteInfo)
        {
            if (!siteInfo.IsVirtualGolfMembershipRequired && activityType.IsVirtualGolfSpecificActivity())
                return true;


            if (!siteInfo.IsMembershipRequired && !activityType.IsVirtualGolfSpecificActivity())
                return true;

            return false;
        }

        /// <summary>
        /// Called only from CheckForActiveMembership when no user is signed in. The caller returns
        /// false afterwards, so the flow stops after this navigation.
        /// </summary>
        protected abstract Task<bool> NavigateToWhenNoProfile(ActivityType activityType);

        private Task ContinueWithConnecting(ActivityOnboardingParameters parameters)
        {
            // The null-forgiving operator only silences nullable analysis and has no effect at
            // runtime.
            return _navigationService.Navigate<ConnectViewModel, ActivityOnboardingParameters>(parameters!);
        }

        private Task ContinueWithBayTypeSelection(ActivityOnboardingParameters parameters)
        {
            _logger.LogInformation(
                "Showing Bay Type Selection. IsChangingBay {IsChangingBay}. HasSelectedBayOnce {HasSelectedBayOnce}. LastSelectedBay {LastSelectedBay}",
                parameters.IsChangingBay,
                parameters.HasSelectedBayOnce,
                LastSelectedBay);

            // BayType is still empty at this point. It is expected to be chosen on that screen.
            return _navigationService.Navigate<BayTypeSelectionViewModel, ActivityOnboardingParameters>(parameters);
        }

        /// <summary>
        /// "Dynamic" waits for the hit areas and then opens either the area screen or the location
        /// screen. Every other value, including "Fixed", opens the fixed bay list.
        /// </summary>
        private async Task ContinueWithBaySelection(ActivityOnboardingParameters parameters)
        {
            _logger.LogInformation("Showing Bay Selection. Type {BayType}. IsChangingBay {IsChangingBay}. HasSelectedBayOnce {HasSelectedBayOnce}. LastSelectedBay {LastSelectedBay}", parameters.BayType, parameters.IsChangingBay, parameters.HasSelectedBayOnce, LastSelectedBay);
            if (parameters.BayType == "Dynamic")
            {
                // Waiting here lets the dynamic bay screens open only after the course hit areas
                // are ready. A progress HUD covers the wait.
                if (!_siteService.Value.CourseService.IsHitAreasInitialized)
                {
                    TaskCompletionSource<bool> hitAreasInitializeTcs = new TaskCompletionSource<bool>();
                    EventHandler<bool> dynamicViewHitAreasInitializedHandler = null;
                    // The handler is declared null first so the lambda can refer to itself and
                    // unsubscribe after the first event.
                    dynamicViewHitAreasInitializedHandler = (sender, isDone) =>
                    {
                        _siteService.Value.CourseService.OnHitAreasInitializeDoneEvent -= dynamicViewHitAreasInitializedHandler;
                        _progressHudService.Dismiss();
                        hitAreasInitializeTcs.TrySetResult(isDone);
                    };
                    _siteService.Value.CourseService.OnHitAreasInitializeDoneEvent += dynamicViewHitAreasInitializedHandler;
                    _progressHudService.Show(Strings.LoadingView_LoadingText);
                    // Checking again after subscribing covers initialization that finished between
                    // the first check and the subscription. TrySetResult tolerates the handler
                    // running twice.
                    if (_siteService.Value.CourseService.IsHitAreasInitialized)
                    {
                        dynamicViewHitAreasInitializedHandler(this, true);
                    }
                    // There is no timeout. The flow waits until the course service raises its done
                    // event, or until the re-check above completes the task.
                    await hitAreasInitializeTcs.Task.ConfigureAwait(false);
                }

                if (_siteService.Value.HasMultipleLaunchAreas)
                {
                    await _navigationService.Navigate<DynamicBayAreaViewModel, ActivityOnboardingParameters>(parameters).ConfigureAwait(false);
                }
                else
                {
                    // With a null or empty LaunchAreas list, DynamicBayHitAreaId keeps its
                    // previous value.
                    var launchArea = _siteService.Value.LaunchAreas?.FirstOrDefault();
                    if (launchArea != null)
                    {
                        parameters.DynamicBayHitAreaId = launchArea.Id;
                    }
                    await _navigationService.Navigate<DynamicBayLocationViewModel, ActivityOnboardingParameters>(parameters).ConfigureAwait(false);
                }

                return;
            }

            await _navigationService.Navigate<BaySelectionViewModel, ActivityOnboardingParameters>(parameters).ConfigureAwait(false);
        }

        /// <summary>
        /// Change-bay parameters set IsChangingBay, so both Continue paths skip the loading screen,
        /// the membership check and the automatic bay reuse. The action always ends by popping to
        /// root and returning false, whether it succeeded or failed.
        /// </summary>
        private ActivityOnboardingParameters ChangeBayParameters()
        {
            return new ActivityOnboardingParameters
            {
                IsChangingBay = true,
                SessionServiceAction = async (didShowLoading, bay, hasSelectedBayOnce) =>
                {
                    _progressHudService.Show(Strings.LoadingView_LoadingText);
                    try
                    {
                        await _siteService.Value.CourseService.InitializeBay(bay, false).ConfigureAwait(false);
                        // The session bay is updated only when a session exists. The course view
                        // is initialized for the new bay either way.
                        if (_sessionService.CurrentSession != null)
                        {
                            await _sessionService.SetCurrentBay(bay).ConfigureAwait(false);
                        }

                        SetLastSelectedBay(bay);
                    }
                    catch (Exception e)
                    {

                        // The two known exception types get extra reporting; a site change also
                        // alerts the user and disconnects. Every exception, those two included, is
                        // then logged and shown.
                        if (e is CourseViewNotFoundException courseViewNotFoundException)
                        {
                            ReportCourseViewNotFound(courseViewNotFoundException);
                        }
                        else if (e is SiteIdChangedException siteIdChangedException)
                        {
                            ReportSiteIdChangedException(siteIdChangedException, bay, siteIdChangedException.ExpectedSiteId, siteIdChangedException.ActualSiteId);
                            _logger.LogError(e, "Site Changed!!");
                            await _userInteraction.AlertAsync(
                                Strings.SiteIdChangedWarningMessage,
                                Strings.SiteIdChangedWarningTitle,
                                "OK",
                                false);
                            await _siteService.Value.DisconnectAsync();
                        }
                        _logger.LogError(e, "MakeParameters got unknown exception");
                        _errorHandlingService.NotifyUser(e, GetType(), true, nameof(ChangeBayParameters));
                    }
                    // The HUD is dismissed and the stack popped on both success and failure, so
                    // the bay selection screens close either way.
                    _progressHudService.Dismiss();
                    await _navigationService.ChangePresentation(new MvxPopToRootPresentationHint(), CancellationToken.None);
                    return false;
                },
                BaySelectionCancelled = arg => _navigationService.ChangePresentation(new MvxPopToRootPresentationHint(), CancellationToken.None),
                SkipTemporaryAccountWarning = true
            };
        }

        /// <summary>
        /// The switch sets the extra behaviour for each activity. Types without a case, such as
        /// VirtualGolfPlayCourses, get no target screen, callback or cancel handler. ChangeBay
        /// returns its own parameter set instead.
        /// </summary>
        private ActivityOnboardingParameters MakeParameters(ActivityType activityType)
        {
            Type navigateTo = null;
            Func<bool, Task> beforeCancel = null;
            Func<ActivityOnboardingParameters, Task> callback = null;

            switch (activityType)
            {
                case ActivityType.Practice:
                    navigateTo = typeof(PracticeViewModel);
                    break;
                case ActivityType.FindMyDistance:
                    navigateTo = typeof(FindMyDistanceViewModel);
                    // Cancelling FindMyDistance clears the session bay whether or not a bay was
                    // already chosen. Failures are logged and shown, not rethrown.
                    beforeCancel = async hasAlreadySelected =>
                    {
                        try
                        {
                            await _sessionService.SetCurrentBay(null);
                        }
                        catch (Exception e)
                        {
                            _logger.LogError(e, "StartFindMyDistanceCommand->OnBaySelectionCancelled got unknown exception");
                            _errorHandlingService.NotifyUser(e, GetType(), false, nameof(MakeParameters));
                        }
                    };
                    break;
                case ActivityType.VirtualGolfPractice:
                    // Virtual golf practice has no target screen. The flow ends by starting
                    // virtual golf in CallbackWhenDone.
                    callback = parameters => _virtualGolfService.Value.StartVirtualGolf(parameters);
                    break;
                case ActivityType.ChangeBay:
                    return ChangeBayParameters();
            }

            return new ActivityOnboardingParameters
            {
                ActivityType = activityType,
                NavigateToViewModelOnDone = navigateTo,
                SessionServiceAction = (didShowLoading, bay, hasSelectedBayOnce) =>
                    ActivitySessionServiceAction(didShowLoading, bay, activityType),
                CallbackWhenDone = callback,
                BaySelectionCancelled = beforeCancel,
                ShowAnimated = LastSelectedBay == null || LastSelectedBay.IsExpired
            };
        }

        /// <summary>
        /// Virtual golf types only record the bay and return true without starting a session. Other
        /// types start a dynamic or fixed bay activity in "Practice" mode with a 30-second timeout,
        /// mark the signed-in player active with a 10-second timeout, and then record the bay. Any
        /// failure returns the handler's result, which is always false.
        /// </summary>
        private async Task<bool> ActivitySessionServiceAction(bool didShowLoading, Bay bay, ActivityType activityType)
        {

            bool isVirtualGolf = activityType is ActivityType.VirtualGolfPlayCourses or ActivityType.VirtualGolfPractice;
            string typeId = ActivityTypeId.TypeIdFromActivityType(activityType);
            try
            {
                if (isVirtualGolf)
                {
                    SetLastSelectedBay(bay);
                    return true;
                }

                // The HUD is shown only when no loading screen is already visible. The same flag
                // decides the Dismiss below and in the error handler, so Show and Dismiss stay
                // paired.
                if (!didShowLoading)
                {
                    _progressHudService.Show(Strings.LoadingView_LoadingText);
                }

                if (bay.IsDynamic)
                {
                    _logger.LogInformation("StartDynamicBayActivity. Bay Id {BayId}, TypeId: {TypeId}", bay.Id, typeId);
                    await _sessionService.StartDynamicBayActivity(bay.Id, "Practice", typeId, null,
                        new CancellationTokenSource(TimeSpan.FromSeconds(30)).Token).ConfigureAwait(false);
                }
                else
                {
                    _logger.LogInformation("StartFixedBayActivity. Bay {Bay}, TypeId: {TypeId}", bay, typeId);
                    await _sessionService.StartFixedBayActivity(bay, "Practice", typeId, null, new CancellationTokenSource(TimeSpan.FromSeconds(30)).Token).ConfigureAwait(false);
                }

                _logger.LogInformation("SetLoggedInPlayerAsActiveOnCurrentBay");
                await _sessionService.SetLoggedInPlayerAsActiveOnCurrentBay(new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token).ConfigureAwait(false);

                if (!didShowLoading)
                {
                    _progressHudService.Dismiss();
                }

                // The bay is recorded only after both session calls succeed, so a failed start
                // never becomes the remembered bay.
                SetLastSelectedBay(bay);

                return true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "ActivitySessionServiceAction failed");
                return await HandleSessionActionExceptions(didShowLoading, bay, e, typeId);
            }
        }

        /// <summary>
        /// First undoes the caller's HUD and forgets the bay, except on an Android kiosk. Then it
        /// handles the error by type. Claimed-bay, unavailable-service and site-change errors alert
        /// the user and return without NotifyUser. Other errors are reported and shown through
        /// NotifyUser. Every path returns false.
        /// </summary>
        private async Task<bool> HandleSessionActionExceptions(bool didShowLoading, Bay bay, Exception e, string typeId)
        {
            if (!didShowLoading)
            {
                _progressHudService.Dismiss();
            }

            if (!IsAndroidKiosk)
            {
                LastSelectedBay = null;
            }

            switch (e)
            {
                // A 400 response means the bay is already claimed. The alert names the bay, and
                // then the site is disconnected and the stack popped.
                case ApiRequestException apiRequestException when apiRequestException.StatusCode == HttpStatusCode.BadRequest:
                    await _userInteraction.AlertAsync(
                        Strings.BaySelectionViewModel_BayAlreadyClaimed.TranslateFormat("bayName", bay.Name),
                        Strings.SessionService_ClaimedBayTitle,
                        "OK",
                        false);
                    await DisconnectAndPop();
                    return false;
                case ApiRequestException apiRequestException when apiRequestException.StatusCode == HttpStatusCode.ServiceUnavailable:
                    await _userInteraction.AlertAsync(
                        Strings.ServiceUnavailable,
                        Strings.Error,
                        "OK",
                        false);
                    // Consumer devices stay connected after a 503. ContinueConsumer then sees
                    // false with SiteInfo still set and falls back to bay selection.
                    if (IsKioskDevice)
                        await DisconnectAndPop();
                    return false;

                case CourseViewNotFoundException courseViewNotFoundException:
                    ReportCourseViewNotFound(courseViewNotFoundException);
                    _logger.LogError(e, "CourseView Not Found!");
                    break;

                // A site change during the start alerts the user and disconnects, the same as in
                // the change-bay action.
                case SiteIdChangedException siteIdChangedException:
                    ReportSiteIdChangedException(e, bay, siteIdChangedException.ExpectedSiteId, siteIdChangedException.ActualSiteId);
                    _logger.LogError(e, "Site Changed!!");
                    await _userInteraction.AlertAsync(
                        Strings.SiteIdChangedWarningMessage,
                        Strings.SiteIdChangedWarningTitle,
                        "OK",
                        false);
                    await DisconnectAndPop();
                    return false;

                default:
                    // SiteInfo may be null after a disconnect, so the site id can be reported as
                    // null.
                    ReportGeneralException(e, bay, _siteService.Value.SiteInfo?.Id, typeId);
                    _logger.LogError(e, "MakeParameters got unknown exception");
                    break;
            }

            _errorHandlingService.NotifyUser(e, GetType(), true, nameof(HandleSessionActionExceptions));
            return false;
        }

        /// <summary>
        /// The site is disconnected before the stack is popped, and the pop also closes modal
        /// screens.
        /// </summary>
        private async Task DisconnectAndPop()
        {
            await _siteService.Value.DisconnectAsync();
            await _navigationService.ChangePresentation(new MvxPopToRootPresentationHint { TryCloseModals = true }).ConfigureAwait(false);
        }

        /// <summary>
        /// Attaches the bay, site and activity type ids to the tracked exception.
        /// </summary>
        private void ReportGeneralException(Exception exception, Bay bay, string siteId, string typeId)
        {
            Dictionary<string, string> data = new()
            {
                {"BayId", bay.Id},
                {"BayName", bay.Name},
                {"SiteId", siteId},
                {"ActivityTypeId", typeId}
            };
            _errorHandlingService.TrackHandledException(exception, data);
        }

        /// <summary>
        /// The same data goes both to an analytics event and to the tracked exception.
        /// </summary>
        private void ReportSiteIdChangedException(Exception exception, Bay bay, string expectedSiteId, string actualSiteId)
        {
            Dictionary<string, string> data = new()
            {
                {"BayId", bay.Id},
                {"BayName", bay.Name},
                {"ExpectedSiteId", expectedSiteId},
                {"ActualSiteId", actualSiteId}
            };
            _analyticsService.Value.TrackEvent("SiteId changed", data, false);
            _errorHandlingService.TrackHandledException(exception, data);
        }

        /// <summary>
        /// Bay and hit area keys are added only when the exception carries them. The three base
        /// keys are always present.
        /// </summary>
        private void ReportCourseViewNotFound(CourseViewNotFoundException exception)
        {
            Dictionary<string, string> data = new()
            {
                {"ViewType", exception.ViewType.ToString()},
                {"SiteId", exception.SiteId},
                {"ResolutionId", exception.ResolutionId}
            };

            if (exception.Bay != null)
            {
                data.Add("BayId", exception.Bay.Id);
                data.Add("BayName", exception.Bay.Name);
            }

            if (exception.HitAreaId != null)
            {
                data.Add("HitAreaId", exception.HitAreaId);
            }

            _analyticsService.Value.TrackEvent("CourseView not found", data, false);
            _errorHandlingService.TrackHandledException(exception, data);
        }

        /// <summary>
        /// Game parameters take their activity type and target lobby screen from the template and
        /// skip the temporary account warning. The action creates a game on the chosen bay and
        /// records the bay. Cancelling ends the game only if a bay had already been selected.
        /// </summary>
        private ActivityOnboardingParameters MakeParameters(IGameTemplate template)
        {
            return new ActivityOnboardingParameters
            {
                ActivityType = ActivityTypeId.TypeFromTemplate(template),
                NavigateToViewModelOnDone = template.LobbyViewModelType,
                SkipTemporaryAccountWarning = true,
                SessionServiceAction = async (didShowLoading, bay, hasSelectedOnce) =>
                {
                    // VirtualGolfPlay templates show no HUD and publish no
                    // SessionInitializedEvent; they only create the game and record the bay.
                    bool activityTypeIsVG = template is VirtualGolfPlay;
                    if (!didShowLoading && !activityTypeIsVG)
                    {
                        _progressHudService.Show(Strings.LoadingView_LoadingText);
                    }

                    try
                    {
                        _logger.LogInformation("CreateGame. Bay: {Bay}, GameType: {GameType}", bay, template.GameType);
                        // The three-argument Color.FromArgb overload takes red, green and blue
                        // with full opacity. Game creation gets a 10-second timeout.
                        await _gameService.Value.CreateGame(bay, template, Color.FromArgb(0, 122, 255), new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token).ConfigureAwait(false);

                        if (!activityTypeIsVG)
                        {
                            _eventService.GetEvent<SessionInitializedEvent>().Publish();
                            if (!didShowLoading)
                            {
                                _progressHudService.Dismiss();
                            }
                        }

                        SetLastSelectedBay(bay);
                    }
                    catch (System.Exception e)
                    {
                        _logger.LogError(e, "Failed Creating Game");
                        // The template's GameType takes the place of the activity type id in error
                        // reports.
                        return await HandleSessionActionExceptions(didShowLoading, bay, e, template.GameType);
                    }

                    return true;
                },
                BaySelectionCancelled = async hasAlreadySelected =>
                {
                    // Before a bay was chosen no game exists yet, so there is nothing to end.
                    if (!hasAlreadySelected)
                    {
                        return;
                    }

                    try
                    {
                        await _gameService.Value.EndGame().ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        _logger.LogError(e, "StartGameCommand->OnBaySelectionCancelled got unknown exception");
                        _errorHandlingService.NotifyUser(e, GetType(), false, nameof(MakeParameters));
                    }
                },
                CallbackWhenDone = template.CallbackWhenStarting
            };
        }

        /// <summary>
        /// Wraps the bay in a new selection model. On an Android kiosk the model never expires and
        /// is stored only when no bay is remembered, so the first bay is kept. On other devices it
        /// expires 180 minutes after selection; for example, a bay picked at 14:00 local time
        /// expires at 17:00.
        /// </summary>
        private void SetLastSelectedBay(Bay bay)
        {
            var lastSelectedBay = new AutomaticBaySelectionModel { Bay = bay };

            if (IsAndroidKiosk)
            {
                lastSelectedBay.CanExpire = false;
                if (LastSelectedBay == null)
                {
                    // The chained assignment passes the new model through the property setter and
                    // stores the same instance in settings.
                    _settingsService.KioskLastSelectedBay = LastSelectedBay = lastSelectedBay;
                }
            }
            else
            {
                lastSelectedBay.ExpireDate = new DateTimeOffset(DateTime.Now.AddMinutes(180));
                LastSelectedBay = lastSelectedBay;
            }
        }

        /// <summary>
        /// A demo does not go through Continue. It records an analytics event and opens the demo
        /// info screen directly, with the demo and modal flags set.
        /// </summary>
        public Task StartDemo()
        {
            _analyticsService.Value.TrackEvent("Demo started", null, true);
            var demoParams = new ActivityOnboardingParameters
            {
                DemoModeEnabled = true,
                ShowModally = true
            };
            return _navigationService.Navigate<ViewModels.Onboarding.DemoInfoViewModel, ActivityOnboardingParameters>(demoParams!);
        }
    }
}
