/*
 * Holds filters for a booking search: arrays of booking, external booking, bay and location ids, a
 * user alias, a nullable active flag and nullable start and end dates.
 */
using System;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public class BookingSearchParameters
    {
        public string[] BookingIds { get; set; }

        public string[] ExternalBookingIds { get; set; }

        public string[] BayIds { get; set; }

        public string[] LocationIds { get; set; }

        public string UserAlias { get; set; }

        public bool? IsActive { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }
    }
}
