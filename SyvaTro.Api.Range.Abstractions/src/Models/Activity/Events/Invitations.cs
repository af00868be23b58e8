/*
 * Invitation received, withdrawn and declined events add no fields of their own, so listeners tell
 * them apart by type alone.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Activity.Events
{
    public class InvitationBaseEventArgs : ActivityBaseEventArgs
    {
        public Invitation Invitation { get; set; }
    }

    public class InvitationReceivedEventArgs : InvitationBaseEventArgs
    {
    }

    public class InvitationWithdrawnEventArgs : InvitationBaseEventArgs
    {
    }

    public class InvitationDeclinedEventArgs : InvitationBaseEventArgs
    {
    }
}
