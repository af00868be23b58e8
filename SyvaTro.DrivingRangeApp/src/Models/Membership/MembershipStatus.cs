/*
 * Lists membership check outcomes; Unknown is 0, so an unset value reads as Unknown.
 */
namespace SyvaTro.DrivingRangeApp.Models.Membership
{
    public enum MembershipStatus
    {
        Unknown,
        MembershipActive,
        NoRangeMembership,
        NoVirtualGolfMembership,
        MembershipExpired
    }
}
