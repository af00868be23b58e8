/*
 * Fetches the latest firmware release for a model type over HTTP. GetLatest builds a URL from the
 * model type and an optional channel segment, asks for JSON, and deserializes the body into a
 * FirmwareRelease. Two shared instances cover the case with no channel and the "beta" channel.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using SyvaTro.Api.Devices.Net.Http;

namespace SyvaTro.Api.Devices
{
   
    public class FirmwareUpdateProvider : IFirmwareUpdateProvider
    {
        public static readonly FirmwareUpdateProvider Stable = new FirmwareUpdateProvider();
        public static readonly FirmwareUpdateProvider Beta = new FirmwareUpdateProvider("beta");

        /// <summary>
        /// A null channel leaves the channel segment out, so the path ends in the model type
        /// followed by "latest".
        /// </summary>
        private readonly string _channel;

        public FirmwareUpdateProvider(string channel = null)
        {
            _channel = channel;
        }

        public async Task<FirmwareRelease> GetLatest(string modelType = "TMA3B")
        {
            var query = new StringBuilder($"https://update.syvatro.dk/api/software/{modelType}/");
            if (_channel != null)
                query.Append(_channel).Append("/");

            query.Append("latest");

            using (var client = HttpFactory.Default.Create())
            {
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                var response = await client.GetAsync(query.ToString());
                // A non-success status throws HttpRequestException here, so no empty release is
                // returned.
                response.EnsureSuccessStatusCode();

                var release = await response.Content.ReadAsAsync<FirmwareRelease>();
                return release;
            }
        }
    }
}
