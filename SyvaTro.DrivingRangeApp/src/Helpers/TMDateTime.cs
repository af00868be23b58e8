/*
 * Keeps a process-wide offset between the device clock and a site server's clock and shifts times
 * by it. SetSiteServerDifference records device UTC now minus the server's time. AdjustedTime
 * subtracts that offset, mapping a device-clock time onto the server's clock. Until an offset is
 * recorded it stays TimeSpan.Zero and AdjustedTime returns its input unchanged.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    public static class TMDateTime
    {
        /// <summary>
        /// Supplies the "now" used to compute the offset; internal and replaceable.
        /// </summary>
        internal static Func<DateTime> TimeBasisFunction { get; set; } = () => DateTime.UtcNow;

        public static TimeSpan SiteServerDifference { get; private set; }

        public static DateTime AdjustedTime(this DateTime time)
        {
            if (time == DateTime.MinValue || time == DateTime.MaxValue)
                return time;

            // Zero, MinValue and MaxValue are all treated as no offset.
            if (SiteServerDifference == TimeSpan.Zero || SiteServerDifference == TimeSpan.MaxValue || SiteServerDifference == TimeSpan.MinValue)
                return time;

            try
            {
                // Both branches subtract the offset. Device 12:00:05 against server 12:00:00 gives
                // +5 s, so 12:00:05 adjusts to 12:00:00; an offset of −3 s adds 3 s instead.
                var retVal = SiteServerDifference.TotalMilliseconds > 0
                                 ? time - SiteServerDifference
                                 : time + TimeSpan.FromMilliseconds(-SiteServerDifference.TotalMilliseconds);
                return retVal;
            }
            catch (ArgumentOutOfRangeException)
            {
                // A result outside the DateTime range returns the input unchanged.
                return time;
            }
        }

        public static DateTimeOffset AdjustedTime(this DateTimeOffset time)
        {
            if (time == DateTimeOffset.MinValue || time == DateTimeOffset.MaxValue)
                return time;

            if (SiteServerDifference == TimeSpan.Zero || SiteServerDifference == TimeSpan.MaxValue || SiteServerDifference == TimeSpan.MinValue)
                return time;

            try
            {
                var retVal = SiteServerDifference.TotalMilliseconds > 0
                                 ? time.Subtract(SiteServerDifference)
                                 : time.Add(TimeSpan.FromMilliseconds(-SiteServerDifference.TotalMilliseconds));
                return retVal;
            }
            catch (ArgumentOutOfRangeException)
            {
                return time;
            }
        }

        public static void SetSiteServerDifference(DateTime time)
        {
            if (time == DateTime.MinValue || time == DateTime.MaxValue)
                return;

            // DateTime subtraction ignores Kind, so the time must already be UTC for the offset to
            // mean anything.
            SiteServerDifference = TimeBasisFunction() - time;
        }

        public static void SetSiteServerDifference(DateTimeOffset time)
        {
            if (time == DateTimeOffset.MinValue || time == DateTimeOffset.MaxValue)
                return;

            // Converted to UTC first so it matches the UtcNow basis.
            SetSiteServerDifference(time.ToUniversalTime().DateTime);
        }
    }
}
