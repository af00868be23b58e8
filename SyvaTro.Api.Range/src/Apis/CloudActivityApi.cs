/*
 * Provides cloud-side activity access: paged listing and deletion of activities, stroke and
 * message retrieval with query options, and asset listing and download. Activity-bound calls
 * follow links on the Activity, and GetActivitiesAsync uses the get_activities root link from
 * ApiInfo. The site-based download composes its URL from the client's BaseUrl. The single
 * IBaseClient passed in serves both as the login source through the base class and as the origin
 * of BaseUrl. Every call authenticates with LoginApi.Login; there is no per-call login override.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Extensions;
using Assets = SyvaTro.Api.Range.Abstractions.Models.Assets;

namespace SyvaTro.Api.Range.Apis
{
    internal class CloudActivityApi : ApiBase, ICloudActivityApi
    {
        private readonly IBaseClient _client;
        private ApiInfo ApiInfo { get; }

        Uri BaseUrl => _client.BaseUrl;

        /// <summary>
        /// ApiInfo may be null here, but GetActivitiesAsync reads ApiInfo.Links and then needs it.
        /// </summary>
        public CloudActivityApi(IBaseClient client, ApiInfo apiInfo = null) : base(client)
        {
            _client = client;
            ApiInfo = apiInfo;
        }

        public Task<List<Stroke>> GetStrokesAsync(Activity activity, int pageSize = 100, bool excludeMeasurements = false,
                                                  CancellationToken cancellationToken = default,
                                                  string apiVersion = "1.0")
        {
            // The boolean is lowercased because bool.ToString gives True or False. With the
            // defaults, the query gets pageSize=100 and excludeMeasurements=false.
            var link = activity.Links["strokes"].AddOrUpdateQueryParameters(new Dictionary<string, string>
            {
                { "pageSize", pageSize.ToString() }, { "excludeMeasurements", excludeMeasurements.ToString().ToLowerInvariant() }
            });
            return link.GetAllItemsAsync<Stroke>(LoginApi.Login, cancellationToken, apiVersion);
        }

        public Task<List<ActivityMessage>> GetMessagesAsync(Activity activity, int pageSize = 100,
                                                            CancellationToken cancellationToken = default,
                                                            string apiVersion = "1.0")
        {
            var link = activity.Links["events"].AddOrUpdateQueryParameters(new Dictionary<string, string>
            {
                { "pageSize", pageSize.ToString() }
            });
            return link.GetAllItemsAsync<ActivityMessage>(LoginApi.Login, cancellationToken, apiVersion);
        }

        public Task<PaginatedResponse<Activity>> GetActivitiesAsync(int pageSize = 25,
                                                                    int page = 1,
                                                                    string[] kindFilter = null,
                                                                    string[] typeFilter = null,
                                                                    bool includeDeleted = false,
                                                                    CancellationToken cancellationToken = default,
                                                                    string apiVersion = "1.0")
        {
            var link = ApiInfo.Links["get_activities"];

            // A list of pairs, unlike the Dictionary used above, can repeat a key, which the
            // filters need. For example, kindFilter {"a","b"} adds kind=a and kind=b as two
            // separate entries.
            var queryParameters = new List<(string Key, string Value)>()
            {
                { ("pageSize", pageSize.ToString()) },
                { ("page", page.ToString()) },
                { ("includeDeleted", includeDeleted.ToString().ToLower()) }
            };
            // Null and empty filter arrays both add nothing, so no kind or type parameter is sent.
            if (kindFilter != null && kindFilter.Any())
            {
                queryParameters.AddRange(kindFilter.Select(kind => ("kind", kind)));
            }
            if (typeFilter != null && typeFilter.Any())
            {
                queryParameters.AddRange(typeFilter.Select(type => ("type", type)));
            }

            link = link.AddOrUpdateQueryParameters(queryParameters);
            // Returns a single page as a PaginatedResponse instead of collecting all items, so the
            // caller moves through pages by changing page.
            return link.PerformAsync<PaginatedResponse<Activity>>(LoginApi.Login, null, cancellationToken, apiVersion);
        }

        public async Task DeleteActivityAsync(Activity activity,
                                          CancellationToken cancellationToken = default,
                                          string apiVersion = "1.0")
        {
            var link = activity.Links["delete"];
            // The raw response is fetched only so BetterEnsureSuccessStatusCode can check its
            // status; the body is not read.
            var response = await link.PerformResponseAsync(LoginApi.Login, null, cancellationToken, apiVersion);
            await response.BetterEnsureSuccessStatusCode().ConfigureAwait(false);
        }

        public Task<List<Assets.AssetModel>> GetAssetModelsAsync(Activity activity, CancellationToken cancellationToken = default,
                                                                 string apiVersion = "1.0")
        {
            var link = activity.Links["site_assets"];
            return link.GetAllItemsAsync<Assets.AssetModel>(LoginApi.Login, cancellationToken, apiVersion);
        }

        public async Task<Stream> DownloadAssetAsync(Activity activity, string type, CancellationToken cancellationToken = default,
            string apiVersion = "1.0")
        {
            if (type == null) throw new ArgumentException(nameof(type));

            // Follows the same flow as AssetApi's download, except that the link comes from the
            // activity and no site id header is read. The response is left undisposed, and the
            // caller owns the stream.
            var link = activity.Links["site_asset_download_by_type"].TemplateWithParameters(new Dictionary<string, string> { { "type", type } });
            var response = await link.PerformResponseAsync(LoginApi.Login, null, cancellationToken, apiVersion).ConfigureAwait(false);
            await response.BetterEnsureSuccessStatusCode().ConfigureAwait(false);
            var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            return stream;
        }

        public async Task<Stream> DownloadAssetAsync(string siteId, string type, CancellationToken cancellationToken = default,
            string apiVersion = "1.0")
        {
            // A null siteId or type is rejected; empty strings pass into the template.
            if (siteId == null) throw new ArgumentException(nameof(siteId));
            if (type == null) throw new ArgumentException(nameof(type));

            // BaseUrl is joined as text with a path that has no leading slash, so this relies on
            // BaseUrl's text ending in a slash. With siteId "s1" and type "image", the filled
            // template gives api/sites/s1/assets/image/download after the base.
            var link = new Link { Href = BaseUrl + "api/sites/{siteId}/assets/{type}/download", Method = "GET", Templated = true }
                .TemplateWithParameters(new Dictionary<string, string> { { "siteId", siteId }, { "type", type } });
            var response = await link.PerformResponseAsync(LoginApi.Login, null, cancellationToken, apiVersion).ConfigureAwait(false);
            await response.BetterEnsureSuccessStatusCode().ConfigureAwait(false);
            var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            return stream;
        }
    }
}
