/*
 * Answers facility partner queries in demo mode with a new, default-constructed
 * PaginatedResponse<Partner> on each call, ignoring the facility id or consent ids.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Facility;

namespace SyvaTro.DrivingRangeApp.Models.Demo.Api
{
    public class DemoFacilityPartnerApi : IFacilityPartnerApi
    {
        /// <summary>
        /// Returns a fresh response object rather than null, so the result itself is never null.
        /// </summary>
        public Task<PaginatedResponse<Partner>> GetFacilityPartners(string facilityId, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            return Task.FromResult(new PaginatedResponse<Partner>());
        }

        public Task<PaginatedResponse<Partner>> GetFacilityPartners(IEnumerable<string> consentIds, CancellationToken cancellationToken = new CancellationToken(),
            string apiVersion = "1.0")
        {
            return Task.FromResult(new PaginatedResponse<Partner>());
        }
    }
}
