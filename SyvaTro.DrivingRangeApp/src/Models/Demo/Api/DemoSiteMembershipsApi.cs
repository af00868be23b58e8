/*
 * Answers every membership query with new objects that mark both range and virtual golf membership
 * as not required, without any network call.
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.Membership;

namespace SyvaTro.DrivingRangeApp.Models.Demo.Api
{
    public class DemoSiteMembershipsApi : ISiteMembershipApi
    {
        public Task<SiteMemberships> GetSiteMembershipAsync(ILogin login = null, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            return Task.FromResult(new SiteMemberships
            {
                RangeMembership = new SiteMembership()
                {
                    IsRequired = false,
                },
                VirtualGolfMembership = new SiteMembership()
                {
                    IsRequired = false,
                }
            });
        }

        /// <summary>
        /// Getter-only properties that are never assigned, so both always read false.
        /// </summary>
        public bool MembershipRequired { get; }
        public bool VirtualGolfMembershipRequired { get; }
    }
}
