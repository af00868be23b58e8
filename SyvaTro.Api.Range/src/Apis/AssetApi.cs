/*
 * Lists asset models and downloads images or models by type, resolving every URL from links in the
 * ApiInfo given at construction. Every call authenticates with the shared login. The two public
 * download methods differ only in the link key they pass to DownloadAsync. DownloadAsync fills the
 * link's type template, checks the status, and returns the body stream together with a site id
 * taken from a response header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Assets;
using SyvaTro.Api.Range.Extensions;

namespace SyvaTro.Api.Range.Apis
{
    internal class AssetApi : ApiBase, IAssetApi
    {
        private ApiInfo ApiInfo { get; }

        public AssetApi(ILoginApi loginApi, ApiInfo apiInfo) : base(loginApi)
        {
            ApiInfo = apiInfo;
        }

        public Task<List<AssetModel>> GetAssetModelsAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            // Prefers the range_models link and falls back to scene_models when ApiInfo has no
            // range_models entry.
            Link link = ApiInfo.Links.ContainsKey("range_models") ? ApiInfo.Links["range_models"] : ApiInfo.Links["scene_models"];
            return link.GetAllItemsAsync<AssetModel>(LoginApi.Login, cancellationToken, apiVersion);
        }

        private async Task<(Stream stream, string siteId)> DownloadAsync(
            string linkKey, string type, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            // Only null is rejected here; an empty type still goes into the template.
            if (type == null) throw new ArgumentException(nameof(type));

            var link = ApiInfo.Links[linkKey].TemplateWithParameters(new Dictionary<string, string> { { "type", type } });
            var response = await link.PerformResponseAsync(LoginApi.Login, null, cancellationToken, apiVersion).ConfigureAwait(false);
            await response.BetterEnsureSuccessStatusCode().ConfigureAwait(false);
            var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);

            // Stays an empty string when the TM-DR-SITE-ID header is absent; when the header is
            // present, its first value is used.
            var siteId = string.Empty;
            if(response.Headers.TryGetValues("TM-DR-SITE-ID", out var values))
            {
                siteId = values.FirstOrDefault();
            }

            // The response is not disposed here, so the caller owns the returned stream.
            return (stream, siteId);
        }

        public Task<(Stream stream, string siteId)> DownloadImageAsync(string type, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            return DownloadAsync("image_download_by_type", type, cancellationToken, apiVersion);
        }

        public Task<(Stream stream, string siteId)> DownloadModelAsync(string type, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            return DownloadAsync("model_download_by_type", type, cancellationToken, apiVersion);
        }
    }
}
