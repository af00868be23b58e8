using System;

namespace SyvaTro.Api.Range.Abstractions.Models.Membership
{
    /// <summary>
    /// One kind of membership at a site; a required one is valid until ExpiresAt.
    /// </summary>
    public class SiteMembership
    {
        public bool IsRequired { get; set; }
        public DateTime? ExpiresAt { get; set; }
    }
}
