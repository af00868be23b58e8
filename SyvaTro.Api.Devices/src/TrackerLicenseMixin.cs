/*
 * Extension methods that read a tracker's license status and install a license on it.
 * GetLicenseStatus turns an HttpRequestException into a default LicenseStatus instead of throwing.
 * UpdateLicense serializes the license to JSON and uploads it as a multipart file.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Data;
using SyvaTro.Api.Devices.Net.Http;

namespace SyvaTro.Api.Devices
{
    public static class TrackerLicenseMixin
    {
        public static async Task<LicenseStatus> GetLicenseStatus(this ITracker tracker)
        {
            try
            {
                var result = await tracker.ApiClient.GetAsync<LicenseStatus>("LicenseStatus");
                return result;
            }
            catch (HttpRequestException)
            {
                // A failed request and an empty status both come back as a newly constructed
                // LicenseStatus.
                return new LicenseStatus();
            }
        }

        public static async Task UpdateLicense(this ITracker tracker, License license)
        {
            var json = Serialization.ToJson(license);

            using (var content = new MultipartFormDataContent())
            {
                // The JSON is sent as a UTF-8 file part named file, the same form the firmware
                // upload uses.
                using (var fileContent = new StringContent(json, Encoding.UTF8, "application/json"))
                {
                    fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "file", FileName = "filename.ext" };
                    content.Add(fileContent);
                    var response = await tracker.ApiClient.PostAsync("License", content);
                    if (!response.IsSuccessStatusCode)
                    {
                        // The error body is parsed as a JSON object; a body that is not JSON
                        // throws from JObject.Parse instead of raising a TrackerException.
                        var resp = JObject.Parse(await response.Content.ReadAsStringAsync());
                        throw new TrackerException((string)resp["Message"]);
                    }
                    return;
                }
            }
        }        
    }
}
