/*
 * Decides whether a booking has been lengthened by comparing it with a fresh batch of bookings.
 * IsBookingExtended keeps only candidates on the same bay, tries the last one with the same Id,
 * then walks those sharing its CorrelationId, and returns the first candidate that
 * IsBookingDateExtended accepts. Start and end times are cut to the minute by WithoutSeconds
 * before most comparisons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaTro.Api.Range.Abstractions.Models.Bookings;

namespace SyvaTro.Api.Range.Abstractions.Extensions
{
    public static class BookingExtensions
    {
        /// <summary>
        /// True only when the new booking keeps the same start minute or begins where the current
        /// one ends, and it also ends later. Example: current 10:00–11:00 and new 10:00:40–12:00
        /// have equal starts after truncation and a later end, so the result is true; new
        /// 10:00–11:00:30 truncates to the same end, so the result is false.
        /// </summary>
        public static bool IsBookingDateExtended(this Booking currentBooking, Booking newBooking)
        {
            var currentStart = currentBooking.StartDate.WithoutSeconds();
            var currentEnd = currentBooking.EndDate.WithoutSeconds();
            var newStart = newBooking.StartDate.WithoutSeconds();
            var newEnd = newBooking.EndDate.WithoutSeconds();

            var sameStartDate = currentStart == newStart;
            var nextBookingStart = currentEnd == newBooking.StartDate;
            var sameEndDate = currentEnd == newEnd;
            var bookingExtendedWithTime = newEnd > currentEnd;

            if (!sameStartDate && !nextBookingStart)
            {
                return false;
            }

            if (sameEndDate)
            {
                return false;
            }

            if (!bookingExtendedWithTime)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Zeroes seconds and everything below them while keeping Kind, so 10:15:42.7 becomes
        /// 10:15:00.
        /// </summary>
        private static DateTime WithoutSeconds(this DateTime time)
        {
            return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0, time.Kind);
        }

        public static (bool Extended, Booking NewBooking) IsBookingExtended(this Booking booking, IEnumerable<Booking> newBookings)
        {
            if (booking == null)
            {
                throw new ArgumentNullException(nameof(booking));
            }

            if (newBookings == null)
            {
                throw new ArgumentNullException(nameof(newBookings));
            }

            var newBookingsForSameBay = newBookings
                .Where(b => b.BayId == booking.BayId)
                .ToList();

            // When the batch holds several bookings with the same Id, the last one wins.
            var latestBooking = newBookingsForSameBay.LastOrDefault(b => b.Id == booking.Id);
            if (latestBooking != null && booking.IsBookingDateExtended(latestBooking))
            {
                return (true, latestBooking);
            }

            // Falls back to the booking's correlation group and returns the first member, in input
            // order, that extends the current booking.
            var relatedBookings = newBookingsForSameBay.Where(b => b.CorrelationId == booking.CorrelationId);
            foreach (var relatedBooking in relatedBookings)
            {
                if (booking.IsBookingDateExtended(relatedBooking))
                {
                    return (true, relatedBooking);
                }
            }

            return (false, null);
        }
    }
}
