/*
 * Lets each subclass choose between showing membership-expiry banners at once and queuing them in
 * the shared onboarding parameters. With _shouldQueueMessages false, the default, warnings are
 * shown as they arrive, and a message queued by an earlier screen is shown when the view appears.
 * A subclass returning true only queues messages and never flushes them, leaving them for a later
 * screen.
 */
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Events.Memberships;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    public class BaseMembershipViewModel : BaseActivityFlowViewModel
    {
        public BaseMembershipViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService, INavigationFlowService navigationFlowService) : base(eventService, navigationService, navigationFlowService)
        {
        }

        /// <summary>
        /// Subclasses return true on screens where banners should wait for a later screen.
        /// </summary>
        protected virtual bool _shouldQueueMessages => false;

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            if (_shouldQueueMessages)
            {
                return;
            }

            DisplayQueuesBannerMessage();
        }

        protected override void OnMembershipExpirationTimeThresholdExceededEvent(MembershipExpirationTimeThresholdExceededEventArgs args)
        {
            if (_shouldQueueMessages)
            {
                QueueMembershipExpirationTimeThresholdExceededEvent(args);
                return;
            }

            ShowMembershipExpirationTimeThresholdExceededEvent(args);
        }

        protected override void OnMembershipsExpiresInOneHourEvent(TimeLeftEventArgs args)
        {
            if (_shouldQueueMessages)
            {
                QueueMembershipExpiresInOneHourEvent(args);
                return;
            }

            ShowMembershipsExpiresInOneHourEvent(args);
        }
    }
}
