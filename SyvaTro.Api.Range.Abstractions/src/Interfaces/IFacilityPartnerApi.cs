/*
 * Declares lookups of facility partners, each returning a PaginatedResponse of Partner.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Facility;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface IFacilityPartnerApi
    {
        Task<PaginatedResponse<Partner>> GetFacilityPartners(string facilityId, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// The overload is chosen by argument type: a string binds to the facility id version, and
        /// an IEnumerable&lt;string&gt; binds to the consent id version. A bare null matches both
        /// and will not compile without a cast.
        /// </summary>
        Task<PaginatedResponse<Partner>> GetFacilityPartners(IEnumerable<string> consentIds, CancellationToken cancellationToken = default, string apiVersion = "1.0");
    }
}
