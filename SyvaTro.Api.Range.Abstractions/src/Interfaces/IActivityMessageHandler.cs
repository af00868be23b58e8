/*
 * Contract with one Handle overload per activity event argument type, fourteen in all. Which
 * overload runs is chosen at compile time from the argument's static type, so a caller must hold
 * the concrete event type to reach the matching method. An implementation must provide every
 * overload, even for events it ignores.
 */
using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface IActivityMessageHandler
    {
        void Handle(ActivityExpiringEventArgs evt);
        void Handle(InvitationReceivedEventArgs evt);
        void Handle(InvitationDeclinedEventArgs evt);
        void Handle(InvitationWithdrawnEventArgs evt);
        void Handle(PlayerJoinedActivityEventArgs evt);
        void Handle(PlayerLeftActivityEventArgs evt);
        void Handle(BayActivityStartedEventArgs evt);
        void Handle(BayActivityEndedEventArgs evt);
        void Handle(ActivityEndedEventArgs evt);
        void Handle(ActivityMessageReceivedEventArgs evt);
        void Handle(PlayerClubChangedEventArgs evt);
        void Handle(PlayerBayChangedEventArgs evt);
        void Handle(CurrentBayPlayerChangedEventArgs evt);
        void Handle(SafetyBorderAlertEventArgs evt);
    }
}
