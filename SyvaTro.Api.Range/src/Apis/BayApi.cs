/*
 * Reads and changes bays by following links. Per-bay operations use the Links of the Bay object
 * passed in, while the listing calls use root links from the ApiInfo given at construction, which
 * must then be non-null. Methods with an ILogin parameter let the caller override the shared
 * login; the others always use LoginApi.Login.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.Api.Range.Apis
{
    internal class BayApi : ApiBase, IBayApi
    {
        private readonly ApiInfo _apiInfo;

        public BayApi(ILoginApi loginApi, ApiInfo apiInfo = null) : base(loginApi)
        {
            _apiInfo = apiInfo;
        }

        public Task EditBayAsync(Bay bay)
        {
            // Edit and delete send the whole Bay as the body and pass no cancellation token or API
            // version.
            var link = bay.Links["edit"];
            return link.PerformAsync(LoginApi.Login, bay);
        }

        public Task DeleteBayAsync(Bay bay)
        {
            var link = bay.Links["delete"];
            return link.PerformAsync(LoginApi.Login, bay);
        }

        public Task AssociatePlayerWithBayAsync(Bay bay, string playerId, string activityId, ILogin login = null,
            CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = bay.Links["add_player"];
            // The player id travels under the property name sessionId, alongside activityId.
            return link.PerformAsync(login ?? LoginApi.Login, new {sessionId = playerId, activityId}, cancellationToken, apiVersion);
        }

        public Task SetCurrentPlayerAsync(Bay bay, string playerId, ILogin login = null,
            CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = bay.Links["select_player"];
            return link.PerformAsync(login ?? LoginApi.Login, new {sessionId = playerId}, cancellationToken, apiVersion);
        }

        public Task<List<Bay>> GetBaysAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = _apiInfo.Links["bays"];
            return link.GetAllItemsAsync<Bay>(LoginApi.Login, cancellationToken, apiVersion);
        }

        public Task<List<Bay>> GetFixedBaysAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = _apiInfo.Links["fixed_bays"];
            return link.GetAllItemsAsync<Bay>(LoginApi.Login, cancellationToken, apiVersion);
        }

        public Task<List<Bay>> GetDynamicBaysAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = _apiInfo.Links["dynamic_bays"];
            return link.GetAllItemsAsync<Bay>(LoginApi.Login, cancellationToken, apiVersion);
        }

        public async Task<Bay> GetBayAsync(string bayId, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            // Builds the single-bay address by appending the id to the bays link. For example, an
            // Href ending in bays with bayId "12" gives .../bays/12. bayId is inserted as given,
            // and no server-provided link is used.
            var url = _apiInfo.Links["bays"].Href + "/" + bayId;
            // The link is built locally as a plain GET.
            var link = new Link() {Href = url, Method = "GET"};
            var result = await link.PerformAsync<Bay>(LoginApi.Login, null, cancellationToken, apiVersion).ConfigureAwait(false);
            return result;
        }
    }
}
