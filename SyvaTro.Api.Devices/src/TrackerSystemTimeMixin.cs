/*
 * Extension methods for a tracker's clock and power. They measure clock offset over SNTP, reboot
 * the device and set its time. Reboot and UpdateSystemTime post to the API with no body and check
 * the status through EnsureSuccessStatusCodeWithStatus.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Devices.Net.Http;

namespace SyvaTro.Api.Devices
{
    public static class TrackerSystemTimeMixin
    {
        [Obsolete("Use the overload with CancellationToken")]
        public static Task<TimeSpan> GetSystemTimeOffset(this ITracker tracker)
        {
            return tracker.GetSystemTimeOffset(CancellationToken.None);
        }

        public static async Task<TimeSpan> GetSystemTimeOffset(this ITracker tracker, CancellationToken cancellationToken)
        {
            // The offset is measured against the host name of the HTTP API address, so that host
            // is queried as the time server.
            var ntpResult = await SntpClient.GetDataAsync(tracker.ApiClient.BaseAddress.Host, cancellationToken);
            var result = ntpResult.LocalClockOffset;
            return result;
        }

        public static async Task Reboot(this ITracker tracker)
        {
            var response = await tracker.ApiClient.PostAsync("reboot", null);
            response.EnsureSuccessStatusCodeWithStatus();
        }

        public static async Task UpdateSystemTime(this ITracker tracker, DateTime utcDateTime)
        {
            if (utcDateTime.Kind != DateTimeKind.Utc)
            {
                // Only a DateTime with Kind Utc is accepted; Local and Unspecified values are
                // rejected before any request is sent.
                throw new ArgumentException(nameof(utcDateTime));
            }

            // The "o" round-trip format for a UTC value ends in Z and is appended to the query
            // string without escaping.
            var response = await tracker.ApiClient.PostAsync("systemtime?isotime=" + utcDateTime.ToString("o"), null);
            response.EnsureSuccessStatusCodeWithStatus();
        }
    }
}
