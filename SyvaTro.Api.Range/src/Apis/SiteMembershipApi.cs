/*
 * Exposes a site's membership requirement flags and fetches memberships through the
 * "my_membership" link in ApiInfo, using the login passed in or the range client's login.
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Membership;

namespace SyvaTro.Api.Range.Apis
{
    public class SiteMembershipApi : ISiteMembershipApi
    {
        private readonly RangeClient _rangeClient;
        private readonly ApiInfo _apiInfo;

        public SiteMembershipApi(RangeClient rangeClient, ApiInfo apiInfo, Site site)
        {
            _rangeClient = rangeClient;
            _apiInfo = apiInfo;
            // Both flags are copied once from the site, so later changes to that Site object are
            // not reflected here; a null site throws at this line.
            MembershipRequired = site.IsMembershipRequired;
            VirtualGolfMembershipRequired = site.IsVirtualGolfMembershipRequired;
        }

        public bool MembershipRequired { get; }

        public bool VirtualGolfMembershipRequired { get; }

        public Task<SiteMemberships> GetSiteMembershipAsync(ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = _apiInfo.Links["my_membership"];

            return link.PerformAsync<SiteMemberships>(login ?? _rangeClient.Login, null, cancellationToken, apiVersion);
        }
    }
}
