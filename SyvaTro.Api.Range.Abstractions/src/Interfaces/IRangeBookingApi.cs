/*
 * Declares booking lookups, which return paginated Booking lists.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Bookings;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface IRangeBookingApi
    {
        /// <summary>
        /// Every filter is optional and nullable, so a call with no arguments passes all nulls.
        /// There is no apiVersion parameter here.
        /// </summary>
        Task<PaginatedResponse<Booking>> SearchBookings(
            string[] ids = null,
            string[] externalBookingIds = null,
            string[] bayIds = null,
            bool? isActive = null,
            DateTime? startDate = null,
            DateTime? endDate = null,
            int? page = null,
            int? pageSize = null,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// bayId is required, and todayOnly is a nullable flag that is left null by default.
        /// </summary>
        Task<PaginatedResponse<Booking>> GetUpcomingBookings(string bayId, bool? todayOnly = null,
            CancellationToken cancellationToken = default);
    }
}
