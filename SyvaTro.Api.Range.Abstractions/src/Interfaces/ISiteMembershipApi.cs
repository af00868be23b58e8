using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Models.Membership;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface ISiteMembershipApi
    {
        /// <summary>
        /// Copied from the site; when neither is set there is no membership to fetch.
        /// </summary>
        bool MembershipRequired { get; }
        bool VirtualGolfMembershipRequired { get; }

        Task<SiteMemberships> GetSiteMembershipAsync(ILogin login = null, CancellationToken ct = default, string apiVersion = "1.0");
    }
}
