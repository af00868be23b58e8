namespace SyvaTro.Api.Range.Abstractions.Models.Membership
{
    /// <summary>
    /// The player's memberships at a site, as returned by "my_membership".
    /// </summary>
    public class SiteMemberships
    {
        public SiteMembership RangeMembership { get; set; }
        public SiteMembership VirtualGolfMembership { get; set; }
    }
}
