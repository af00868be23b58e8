/*
 * Queries range bookings through the range client, always with the client's own login and a null
 * API version. GetUpcomingBookings builds a path for one bay. SearchBookings collects its optional
 * filters into a list of name/value pairs, merges them into the link and then performs a GET. Both
 * return a paginated list of bookings.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Bookings;
using SyvaTro.Api.Range.Extensions;

namespace SyvaTro.Api.Range.Apis
{
    public class RangeBookingApi : IRangeBookingApi
    {
        private readonly IRangeClient _rangeClient;

        public RangeBookingApi(IRangeClient rangeClient)
        {
            _rangeClient = rangeClient;
        }

        public Task<PaginatedResponse<Booking>> GetUpcomingBookings(string bayId, bool? todayOnly = null, CancellationToken cancellationToken = default)
        {
            var resource = $"{_rangeClient.BaseUrl}api/bays/{bayId}/upcoming-bookings";

            // The parameter is left out entirely when todayOnly is null. A bool interpolates as
            // "True" or "False", so bayId "b1" with true gives
            // .../api/bays/b1/upcoming-bookings?todayOnly=True.
            if (todayOnly.HasValue)
            {
                resource += $"?todayOnly={todayOnly.Value}";
            }

            var link = new Link() {
                Method = "GET",
                Href = resource
            };

            return link.PerformAsync<PaginatedResponse<Booking>>(_rangeClient.Login, null, cancellationToken, null);
        }

        public Task<PaginatedResponse<Booking>> SearchBookings(
            string[] ids = null,
            string[] externalBookingIds = null,
            string[] bayIds = null, 
            bool? isActive = null, 
            DateTime? startDate = null, 
            DateTime? endDate = null, 
            int? page = null, 
            int? pageSize = null, 
            CancellationToken cancellationToken = default)
        {
            var url = $"{_rangeClient.BaseUrl}api/bookings";
            var link = new Link() { Method = "GET", Href = url };

            // A list of tuples, unlike a dictionary, lets the same name repeat, which the array
            // filters below rely on.
            var query = new System.Collections.Generic.List<(string, string)>();

            if (pageSize.HasValue) query.Add(("pageSize", $"{pageSize.Value}"));
            if (page.HasValue) query.Add(("page", $"{page.Value}"));
            if (isActive.HasValue) query.Add(("isActive", $"{isActive.Value}"));
            // Dates are formatted with the invariant culture's default format, so the string
            // sent does not depend on the machine's culture settings.
            if (startDate.HasValue) query.Add(("startDate", startDate.Value.ToString(CultureInfo.InvariantCulture)));
            if (endDate.HasValue) query.Add(("endDate", endDate.Value.ToString(CultureInfo.InvariantCulture)));

            // Each array element becomes its own pair under the same name: ids ["a","b"] adds
            // ("ids","a") and then ("ids","b"). A null or empty array adds nothing.
            if (ids != null && ids.Any())
            {
                query.AddRange(ids.Select(id => ("ids", id)));
            }

            if (externalBookingIds != null && externalBookingIds.Any())
            {
                query.AddRange(externalBookingIds.Select(id => ("externalBookingIds", id)));
            }

            if (bayIds != null && bayIds.Any())
            {
                query.AddRange(bayIds.Select(id => ("bayIds", id)));
            }

            // AddOrUpdateQueryParameters returns a link, and that returned link replaces the local
            // one and is the one performed.
            link = link.AddOrUpdateQueryParameters(query);

            return link.PerformAsync<PaginatedResponse<Booking>>(_rangeClient.Login, null, cancellationToken, null);
        }
    }
}
