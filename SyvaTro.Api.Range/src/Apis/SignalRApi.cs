/*
 * Fetches SignalR connection details from the cloud client. One GET returns the endpoint as a
 * typed SignalREndpoint; another returns the token as a plain string through the untyped
 * PerformAsync. Both build their URLs from the client's BaseUrl and fall back to its login when
 * none is passed, and neither depends on the other having run.
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Session;
using SyvaTro.Api.Range.Abstractions.Models.Signalr;

namespace SyvaTro.Api.Range.Apis
{
    public class SignalRApi : ISignalRApi
    {
        private readonly ICloudClient _cloudClient;
        private readonly ApiInfo _apiInfo;

        public SignalRApi(ICloudClient cloudClient, ApiInfo apiInfo)
        {
            _cloudClient = cloudClient;
            _apiInfo = apiInfo;
        }

        public Task<SignalREndpoint> GetSignalREndpoint(ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var url = $"{_cloudClient.BaseUrl}api/signalr/endpoint";

            var link = new Link() { Method = "GET", Href = url };

            return link.PerformAsync<SignalREndpoint>(login ?? _cloudClient.Login, null, cancellationToken, apiVersion);
        }

        public Task<string> GetSignalRToken(ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            // As with the endpoint call, BaseUrl must end in a slash because the path is appended
            // to it directly.
            var url = $"{_cloudClient.BaseUrl}api/signalr/token";

            var link = new Link() { Method = "GET", Href = url };

            return link.PerformAsync(login ?? _cloudClient.Login, null, cancellationToken, apiVersion);
        }

    }
}
