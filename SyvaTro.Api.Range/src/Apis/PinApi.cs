/*
 * Wraps the cloud client's pin code endpoints. GetPinCode posts a new request to a URL built from
 * the client's base address. RefreshPinCode and ReleasePinCode follow the "refresh" and "release"
 * links of a PinCodeModel returned earlier, so a pin code is fetched first and then refreshed or
 * released. Each call uses the login passed in, or the cloud client's login when none is given.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.PinCodes;

namespace SyvaTro.Api.Range.Apis
{
    public class PinApi : IPinApi
    {
        private readonly ICloudClient _cloudClient;
        private readonly ApiInfo _apiInfo;

        public PinApi(ICloudClient cloudClient, ApiInfo apiInfo)
        {
            _cloudClient = cloudClient;
            _apiInfo = apiInfo;
        }

        public Task<PinCodeModel> GetPinCode(PinCodeRequest request, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            // BaseUrl is joined directly to "api/pincodes" with no separator, so it must end in a
            // slash to form a valid path.
            var url = $"{_cloudClient.BaseUrl}api/pincodes";

            var link = new Link() { Method = "POST", Href = url };

            return link.PerformAsync<PinCodeModel>(login ?? _cloudClient.Login, request, cancellationToken, apiVersion);
        }

        public Task<PinCodeModel> RefreshPinCode(PinCodeModel model, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // A null or empty token is rejected before any request is made, because the follow-up
            // body carries nothing but this token.
            if (string.IsNullOrEmpty(model.Token))
            {
                throw new ArgumentOutOfRangeException(nameof(model), "Token cannot be null");
            }

            var link = model.Links["refresh"];

            return link.PerformAsync<PinCodeModel>(login ?? _cloudClient.Login, new PinCodeTokenRequest { Token = model.Token }, cancellationToken, apiVersion);

        }

        public Task ReleasePinCode(PinCodeModel model, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            if (string.IsNullOrEmpty(model.Token))
            {
                throw new ArgumentOutOfRangeException(nameof(model), "Token cannot be null");
            }

            var link = model.Links["release"];

            // The response is typed as a PinCodeModel but returned only as a plain Task, so
            // callers learn of completion and not the model.
            return link.PerformAsync<PinCodeModel>(login ?? _cloudClient.Login, new PinCodeTokenRequest { Token = model.Token }, cancellationToken, apiVersion);
        }
    }
}
