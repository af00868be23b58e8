/*
 * Tells the user why an activity can't start for lack of a valid membership. Prepare reads the
 * membership status from the onboarding parameters and records it as an analytics event. The two
 * message properties then choose texts by that status, and an expired membership also starts the
 * inactivity timer when the view appears.
 */
using MvvmCross.Navigation;
using System.Threading.Tasks;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Membership;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Membership
{
    public class NoActiveMembershipPassViewModel : BaseActivityFlowViewModel
    {
        /// <summary>
        /// Set only in Prepare; until then it holds the enum's default value.
        /// </summary>
        private MembershipStatus _membershipStatus;
        private readonly IInactivityTimerService _inactivityTimerService;
        private readonly IAnalyticsService _analyticsService;

        public NoActiveMembershipPassViewModel(IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            INavigationFlowService navigationFlowService,
            IInactivityTimerService inactivityTimerService,
            IAnalyticsService analyticsService) : base(eventService, navigationService, navigationFlowService)
        {
            _inactivityTimerService = inactivityTimerService;
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// The headline is upper-cased; any other status gives an empty string for both messages.
        /// </summary>
        public string MainMessage =>
            _membershipStatus switch
            {
                MembershipStatus.NoRangeMembership => Strings.Membership_NoMembershipPassMessage.ToUpper(),
                MembershipStatus.NoVirtualGolfMembership => Strings.Membership_NoVirtualGolfMembershipPassMessage.ToUpper(),
                MembershipStatus.MembershipExpired => Strings.Membership_MembershipPassExpiredMessage.ToUpper(),
                _ => string.Empty,
            };

        public string AdditionalMessage =>
            _membershipStatus switch
            {
                MembershipStatus.NoRangeMembership => Strings.Membership_ContactFacilityToAccessMessage,
                MembershipStatus.NoVirtualGolfMembership => Strings.Membership_ContactFacilityToAccessVirtualGolfMessage,
                MembershipStatus.MembershipExpired => Strings.Membership_ContactFacilityToRenewMessage,
                _ => string.Empty,
            };

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            if (_membershipStatus == MembershipStatus.MembershipExpired)
            {
                // Only the expired case enables the inactivity timer; the other statuses leave it
                // as it was.
                _inactivityTimerService.EnableTimer();
            }
        }

        protected override Task DoForceCloseActivityFlow()
        {
            // Replaces the base force-close behaviour with an already completed task, so
            // force-closing the flow does nothing on this screen.
            return Task.CompletedTask; //Do not remove
       }

        public override void Prepare(ActivityOnboardingParameters parameter)
        {
            base.Prepare(parameter);
            // Requires MembershipsParameters to be set on the parameter, or reading its status
            // fails.
            _membershipStatus = parameter.MembershipsParameters.MembershipStatus;

            _analyticsService.TrackEvent("NoMembership", new System.Collections.Generic.Dictionary<string, string>
            {
                { "MembershipStatus", _membershipStatus.ToString() }
            });
        }
    }
}
