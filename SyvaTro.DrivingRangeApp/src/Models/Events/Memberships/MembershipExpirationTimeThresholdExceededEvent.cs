/*
 * Declares an event whose arguments hold a TimeThreshold. That type is found through the
 * in-namespace using, which resolves Models.Membership against the enclosing namespaces.
 */
using System.Drawing.Drawing2D;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Memberships
{
    using Models.Membership;

    public class MembershipExpirationTimeThresholdExceededEvent : TacPubSubEvent<MembershipExpirationTimeThresholdExceededEventArgs> { }
    public class MembershipExpirationTimeThresholdExceededEventArgs
    {
        public TimeThreshold TimeThreshold { get; set; }
    }

   

}
