/*
 * Sends a simulated shot by posting the given request to the "simulate_shot" link from ApiInfo,
 * using the login passed in or the base class's LoginApi login.
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Simulator;
using SimulateShotRequest = SyvaTro.Api.Range.Abstractions.Models.Simulator.SimulateShotRequest;

namespace SyvaTro.Api.Range.Apis
{
    class SimulatorApi : ApiBase, ISimulatorApi
    {
        private readonly ApiInfo _apiInfo;

        public SimulatorApi(ILoginApi loginApi, ApiInfo apiInfo)
            : base(loginApi)
        {
            _apiInfo = apiInfo;
        }

        /// <summary>
        /// apiVersion comes before cancellationToken here, unlike the other calls, so a caller
        /// passing a token positionally must also pass a version.
        /// </summary>
        public Task SimulateShotAsync(SimulateShotRequest request, ILogin login = null, string apiVersion = "1.0", CancellationToken cancellationToken = default)
        {
            var link = _apiInfo.Links["simulate_shot"];

            return link.PerformAsync(login ?? LoginApi.Login, request, cancellationToken, apiVersion);
        }
    }
}
