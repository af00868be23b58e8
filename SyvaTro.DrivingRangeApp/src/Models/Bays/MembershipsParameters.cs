/*
 * Membership data for onboarding: the current status and a banner message held for later.
 */
using SyvaTro.DrivingRangeApp.Models.Membership;

namespace SyvaTro.DrivingRangeApp.Models.Bays;

public class MembershipsParameters
{
    public MembershipStatus MembershipStatus { get; set; }
    public string QueuedBannerMessage { get; set; }
}
