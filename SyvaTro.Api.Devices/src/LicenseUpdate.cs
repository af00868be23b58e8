/*
 * Fetches a tracker's license from a fixed remote update service. The extension overload reads the
 * device's serial number from its system info and passes it to the string overload. That overload
 * sends a GET asking for JSON and deserializes the response body into a License.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Data;
using SyvaTro.Api.Devices.Net.Http;

namespace SyvaTro.Api.Devices
{
    public static class LicenseUpdate
    {
        public static async Task<License> DownloadLicense(this ITracker tracker)
        {
            var systemInfo = await tracker.GetSystemInfo();
            var serialNumber = systemInfo.SerialNumber;
            var license = await DownloadLicense(serialNumber);
            return license;

        }

        public static async Task<License> DownloadLicense(string serialNumber)
        {
            // The serial is escaped so that characters such as '/' or spaces stay inside one path
            // segment.
            var requestUri = $"https://update.example/api/license/{Uri.EscapeDataString(serialNumber)}";

            var httpClient = HttpFactory.Default.Create();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            var response = await httpClient.GetAsync(requestUri);
            // A non-success status throws here, before any attempt to read the body as a License.
            response.EnsureSuccessStatusCode();
            var license = await response.Content.ReadAsAsync<License>();
            return license;
        }
    }
}
