/*
 * Calls the cloud booking endpoints with links built directly from the CloudClient's BaseUrl
 * rather than taken from server-provided links. Add sends a POST to api/bookings; update and
 * delete send a PUT or DELETE to api/bookings/{bookingId}; search sends a GET to the collection
 * URL with query pairs taken from whichever search parameters are set. Each call uses the login
 * passed in when there is one and otherwise the client's own Login, and hands apiVersion and the
 * cancellation token on to PerformAsync.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Bookings;
using SyvaTro.Api.Range.Extensions;

namespace SyvaTro.Api.Range.Apis
{
    public class CloudBookingApi : ICloudBookingApi
    {
        /// <summary>
        /// Supplies BaseUrl and the fallback login; BaseUrl is joined to "api/..." with no
        /// separator, so it needs a trailing slash for the path to come out as BaseUrl +
        /// "api/bookings".
        /// </summary>
        private readonly CloudClient _cloudClient;

        public CloudBookingApi(CloudClient cloudClient)
        {
            _cloudClient = cloudClient;
        }

        public Task<Booking> AddBooking(Booking booking, ILogin login = null, string apiVersion = "1.0", CancellationToken cancellationToken = default)
        {
            var href = $"{_cloudClient.BaseUrl}api/bookings";
            var link = new Link
            {
                Href = href,
                Method = "POST"
            };

            // The booking is sent as the request body and the server's response is returned as the
            // resulting Booking.
            return link.PerformAsync<Booking>(login ?? _cloudClient.Login, booking, cancellationToken, apiVersion);
        }

        public Task<Booking> UpdateBooking(string bookingId, Booking booking, ILogin login = null, string apiVersion = "1.0", CancellationToken cancellationToken = default)
        {
            // bookingId is placed into the path as given; an id of "42" targets api/bookings/42.
            var href = $"{_cloudClient.BaseUrl}api/bookings/{bookingId}";
            var link = new Link
            {
                Href = href,
                Method = "PUT"
            };

            return link.PerformAsync<Booking>(login ?? _cloudClient.Login, booking, cancellationToken, apiVersion);
        }

        public Task DeleteBooking(string bookingId, ILogin login = null, string apiVersion = "1.0", CancellationToken cancellationToken = default)
        {
            var href = $"{_cloudClient.BaseUrl}api/bookings/{bookingId}";
            var link = new Link
            {
                Href = href,
                Method = "DELETE"
            };

            // This overload has no result type, so the returned Task only reports completion or
            // failure.
            return link.PerformAsync(login ?? _cloudClient.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
        }

        public Task<PaginatedResponse<Booking>> SearchBookings(BookingSearchParameters searchParameters,
            ILogin login = null,
            string apiVersion = "1.0", CancellationToken cancellationToken = default)
        {
            var href = $"{_cloudClient.BaseUrl}api/bookings";
            var link = new Link
            {
                Href = href,
                Method = "GET"
            };
            // Only parameters that carry a value add pairs, so a search with nothing set adds no
            // query pairs to the GET.
            var query = new List<(string, string)>();
            if (searchParameters.IsActive.HasValue)
            {
                // Interpolation writes the bool as "True" or "False".
                query.Add(("isActive", $"{searchParameters.IsActive.Value}"));
            }

            if (searchParameters.StartDate.HasValue)
            {
                // Dates are formatted with the invariant culture's default format, so the
                // text the server receives does not depend on the machine's locale.
                query.Add(("startDate", searchParameters.StartDate.Value.ToString(CultureInfo.InvariantCulture)));
            }

            if (searchParameters.EndDate.HasValue)
            {
                // Formatted the same way as StartDate, with the invariant culture.
                query.Add(("endDate", searchParameters.EndDate.Value.ToString(CultureInfo.InvariantCulture)));
            }

            if (searchParameters.UserAlias != null)
            {
                query.Add(("userAlias", searchParameters.UserAlias ?? ""));
            }

            // List filters repeat their key once per id, so BookingIds {"a","b"} adds ids=a and
            // ids=b; a null or empty list adds nothing. The external booking id and bay id filters
            // below follow the same pattern.
            if (searchParameters.BookingIds != null && searchParameters.BookingIds.Any())
            {
                query.AddRange(searchParameters.BookingIds.Select(id => ("ids", id)));
            }

            if (searchParameters.ExternalBookingIds != null && searchParameters.ExternalBookingIds.Any())
            {
                query.AddRange(searchParameters.ExternalBookingIds.Select(id => ("externalBookingIds", id)));
            }

            if (searchParameters.BayIds != null && searchParameters.BayIds.Any())
            {
                query.AddRange(searchParameters.BayIds.Select(id => ("bayIds",  id)));
            }

            link = link.AddOrUpdateQueryParameters(query);

            return link.PerformAsync<PaginatedResponse<Booking>>(login ?? _cloudClient.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
        }
    }
}
