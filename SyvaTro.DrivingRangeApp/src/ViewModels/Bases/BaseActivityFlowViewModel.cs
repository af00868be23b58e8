/*
 * Shared base for view models that drive one activity flow. It holds the
 * ActivityOnboardingParameters handed over in Prepare and closes the flow when the session, the
 * activity, the site connection or the membership ends. ViewAppeared subscribes the end-of-flow
 * events, whose UI-thread handlers lead to DoForceCloseActivityFlow, which pops the navigation
 * stack to root. Membership-expiry warnings arrive on a background thread and are stored as a
 * single queued banner message inside the onboarding parameters, so a later screen sharing that
 * object can show it with DisplayQueuesBannerMessage. The _isClosing flag is shared by every close
 * path, and a forced close is skipped once any path has set it.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Exceptions;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Activity;
using SyvaTro.DrivingRangeApp.Models.Events.Memberships;
using SyvaTro.DrivingRangeApp.Models.Events.Session;
using SyvaTro.DrivingRangeApp.Models.Events.Site;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Membership;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection;
using SyvaTro.DrivingRangeApp.ViewModels.Practice;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    /// <summary>
    /// Base ViewModel for view models that should handle an entire activity flow. This view model should not be agnostic of the activity that it runs.
    /// This view model should only be used once per flow and any setup should be performed on Prepare().
    /// </summary>
    public abstract class BaseActivityFlowViewModel :
       BaseViewModel<ActivityOnboardingParameters, ActivityOnboardingResult>
    {
        /// <summary>
        /// Passed as FinishActivityOnPop in the hint built by DoForceCloseActivityFlow; true unless
        /// a subclass overrides it.
        /// </summary>
        protected virtual bool FinishCurrentActivityOnPop { get; set; } = true;
        public INavigationFlowService NavigationFlowService { get; }

        // Prevent ViewModel from closing more than once
        private bool _isClosing;

        /// <summary>
        /// Null until Prepare runs, which is why every reader below null-checks it. The queued
        /// banner message lives inside this object, so any view model given the same instance sees
        /// the same message.
        /// </summary>
        public ActivityOnboardingParameters OnboardingParameters { get; protected set; }

        protected BaseActivityFlowViewModel(
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            INavigationFlowService navigationFlowService) : base(eventService, navigationService)
        {
            NavigationFlowService = navigationFlowService;
            // The command can execute only while no close has started; every close path below sets
            // _isClosing.
            CloseCommand = new MvxAsyncCommand(DoCloseCommand, () => !_isClosing);
        }

        public override void Prepare(ActivityOnboardingParameters parameter)
        {
            OnboardingParameters = parameter;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Session end, site disconnect, a matching activity end and membership expiry all end
            // the flow, so these handlers run on the UI thread where they navigate.
            EventTokens.Add(EventService.GetEvent<SiteDisconnectingEvent>().Subscribe(async () => await OnSiteDisconnecting(), ThreadOption.UIThread));
            EventTokens.Add(EventService.GetEvent<SessionEndedEvent>().Subscribe(async () => await DoForceCloseActivityFlow(), ThreadOption.UIThread));
            EventTokens.Add(EventService.GetEvent<ActivityEndedEvent>().Subscribe(async args => await OnActivityEnded(args), ThreadOption.UIThread));
            EventTokens.Add(EventService.GetEvent<MembershipExpiredEvent>().Subscribe(async () => await OnMembershipExpired(), ThreadOption.UIThread));

            // The expiry warnings only write or show a banner message, so they are handled on a
            // background thread and kept in the long-lived token list.
            LonglifeEventTokens.Add(EventService.GetEvent<MembershipExpirationTimeThresholdExceededEvent>().Subscribe(OnMembershipExpirationTimeThresholdExceededEvent, ThreadOption.BackgroundThread));
            LonglifeEventTokens.Add(EventService.GetEvent<MembershipsExpiresInOneHourEvent>().Subscribe(OnMembershipsExpiresInOneHourEvent, ThreadOption.BackgroundThread));

        }

        protected virtual void OnMembershipsExpiresInOneHourEvent(TimeLeftEventArgs args)
        {
            QueueMembershipExpiresInOneHourEvent(args);
        }

        protected virtual void OnMembershipExpirationTimeThresholdExceededEvent(MembershipExpirationTimeThresholdExceededEventArgs args)
        {
            QueueMembershipExpirationTimeThresholdExceededEvent(args);
        }

        protected void QueueMembershipExpiresInOneHourEvent(TimeLeftEventArgs args)
        {
            // Drops the warning when there is no time-left value or no memberships parameters to
            // hold it. There is only one message slot, so a newer warning replaces an older one
            // that was never shown.
            if (args?.TimeLeft == null || OnboardingParameters?.MembershipsParameters == null)
            {
                return;
            }

            var message = UserMessages.MembershipExpirationMessage(args.TimeLeft);
            OnboardingParameters.MembershipsParameters.QueuedBannerMessage = message;
        }

        protected void QueueMembershipExpirationTimeThresholdExceededEvent(MembershipExpirationTimeThresholdExceededEventArgs args)
        {
            // Same as the method above, but the time comes from the threshold; a missing threshold
            // or time drops the warning.
            if (args?.TimeThreshold?.Time == null || OnboardingParameters?.MembershipsParameters == null)
            {
                return;
            }

            var message = UserMessages.MembershipExpirationMessage(args.TimeThreshold.Time);
            OnboardingParameters.MembershipsParameters.QueuedBannerMessage = message;
        }

        protected void DisplayQueuesBannerMessage()
        {
            // There is nothing to show for a null, empty or whitespace-only queued message.
            if (OnboardingParameters?.MembershipsParameters == null || string.IsNullOrWhiteSpace(OnboardingParameters.MembershipsParameters.QueuedBannerMessage))
            {
                return;
            }

            var message = OnboardingParameters.MembershipsParameters.QueuedBannerMessage;
            // The slot is cleared before showing, so each queued message is displayed at most once
            // even if this runs again on a later appearance.
            OnboardingParameters.MembershipsParameters.QueuedBannerMessage = string.Empty;
            ShowBanner(message);
        }

        private async Task OnMembershipExpired()
        {
            // Set before ending the activity, so a later session or activity end event finds the
            // flow already closing and does not pop to root over this navigation.
            _isClosing = true;
            await EndActivity();
            if (OnboardingParameters != null)
            {
                // Marks the shared parameters as expired before handing them to the
                // no-active-membership screen. Without onboarding parameters the activity is still
                // ended, but no navigation happens.
                OnboardingParameters
                    .MembershipsParameters.MembershipStatus = Models.Membership.MembershipStatus.MembershipExpired;
                await NavigationService
                .Navigate<NoActiveMembershipPassViewModel, ActivityOnboardingParameters>(OnboardingParameters).ConfigureAwait(false);
            }
        }

        #region Commands

        public IMvxAsyncCommand CloseCommand { get; }

        /// <summary>
        /// The user close pops to root with a default hint, unlike the forced close below.
        /// </summary>
        protected virtual async Task DoCloseCommand()
        {
            _isClosing = true;
            await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint());
        }
        protected virtual async Task DoForceCloseActivityFlow()
        {
            // Only the first close proceeds; later session, activity or site events are ignored.
            if (_isClosing)
            {
                return;
            }

            _isClosing = true;

            // True only when this view model is one of these three types and its IsSignInClicked
            // flag is set.
            var isFromSignin = this is PracticeViewModel practiceViewModel && practiceViewModel.IsSignInClicked
                                || this is TempUserWarningViewModel tempUserWarningViewModel && tempUserWarningViewModel.IsSignInClicked
                                || this is FindMyDistanceViewModel findMyDistanceViewModel && findMyDistanceViewModel.IsSignInClicked;

            // PopImmediate and the FinishActivityOnPop value set the forced close apart from the
            // user close.
            await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint
            {
                IsFromSignIn = isFromSignin,
                FinishActivityOnPop = FinishCurrentActivityOnPop,
                PopImmediate = true
            });
        }

        private async Task OnActivityEnded(ActivityEndedEventArgs args)
        {
            if (OnboardingParameters?.Activity == null)
            {
                return;
            }

            // End events for other activities are ignored. For example, activity 7 ending does not
            // close a flow prepared for activity 9.
            if (OnboardingParameters.Activity.Id != args.Activity.Id)
            {
                return;
            }

            await DoForceCloseActivityFlow();
        }

        /// <summary>
        /// Subclasses override this to reset their own state before the forced close.
        /// </summary>
        protected virtual async Task OnSiteDisconnecting()
        {
            await DoForceCloseActivityFlow();
        }

        #endregion

        /// <summary>
        /// Reports a handled exception whose custom data always includes the view type, the site id
        /// and the resolution id.
        /// </summary>
        protected static void ReportCourseViewNotFound(CourseViewNotFoundException exception, IErrorHandlingService errorHandlingService)
        {
            var customData = new System.Collections.Generic.Dictionary<string, string>
            {
                { "ViewType", exception.ViewType.ToString() },
                { "SiteId", exception.SiteId },
                { "ResolutionId", exception.ResolutionId },
            };

            // Bay and hit-area entries are added only when present, so each key appears at most
            // once in the dictionary.
            if (exception.Bay != null)
            {
                customData.Add("BayId", exception.Bay.Id);
                customData.Add("BayName", exception.Bay.Name);
            }

            if (exception.HitAreaId != null)
            {
                customData.Add("HitAreaId", exception.HitAreaId);
            }

            errorHandlingService.TrackHandledException(exception, customData);
        }

        /// <summary>
        /// The default has nothing to end and completes at once; OnMembershipExpired awaits it
        /// before navigating.
        /// </summary>
        protected virtual Task EndActivity()
        {
            return Task.FromResult<object>(null);
        }
    }
}
