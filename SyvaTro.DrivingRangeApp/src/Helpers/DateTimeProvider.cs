/*
 * Gives current UTC, local and adjusted UTC time, the last being DateTime.UtcNow passed through
 * TMDateTime.AdjustedTime.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    public class DateTimeProvider : IDateTimeProvider
    {
        public DateTime UtcNow => DateTime.UtcNow;

        public DateTime AdjustedUtcNow => TMDateTime.AdjustedTime(DateTime.UtcNow);

        public DateTime Now => DateTime.Now;
    }
}
