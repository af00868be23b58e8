/*
 * Contract for adding, updating, deleting and searching bookings, with search results returned as
 * a PaginatedResponse.
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Bookings;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface ICloudBookingApi
    {
        /// <summary>
        /// Here apiVersion comes before cancellationToken, the reverse of the other API contracts,
        /// so positional callers must follow this order or use named arguments.
        /// </summary>
        Task<Booking> AddBooking(Booking booking, ILogin login = null, string apiVersion = "1.0", CancellationToken cancellationToken = default);
        Task<Booking> UpdateBooking(string bookingId, Booking booking, ILogin login = null, string apiVersion = "1.0", CancellationToken cancellationToken = default);
        Task DeleteBooking(string bookingId, ILogin login = null, string apiVersion = "1.0", CancellationToken cancellationToken = default);
        Task<PaginatedResponse<Booking>> SearchBookings(BookingSearchParameters searchParameters, ILogin login = null, string apiVersion = "1.0", CancellationToken cancellationToken = default);
    }
}
