/*
 * Reads cloud activities through links looked up by key in the supplied ApiInfo: a paged search
 * with page size, page number, deleted flag and kind filters, and a fetch of one activity by id.
 * Both methods fill in the link, move its scheme to https with RewriteUrl, then perform it with
 * the login exposed by the base class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.CloudActivity;
using SyvaTro.Api.Range.Extensions;

namespace SyvaTro.Api.Range.Apis
{
    internal class CloudActivityApi2 : ApiBase, ICloudActivityApi2
    {
        /// <summary>
        /// Source of both link templates, keyed "Activities.Search" and "Activities.GetSingle".
        /// </summary>
        private ApiInfo ApiInfo { get; }

        public CloudActivityApi2(ILoginApi loginApi, ApiInfo apiInfo)
            : base(loginApi)
        {
            ApiInfo = apiInfo;
        }

        public Task<PaginatedResponse<CloudActivity>> GetActivitiesAsync(int pageSize = 25, int page = 1, string[] kindFilter = null, 
            bool includeDeleted = false, CancellationToken cancellationToken = default)
        {
            var link = ApiInfo.Links["Activities.Search"];

            // bool.ToString gives "True" or "False", so the flag is lowercased: includeDeleted
            // false is sent as includeDeleted=false.
            var query = new List<(string, string)>
            {
                ("pageSize", pageSize.ToString()),
                ("page", page.ToString()),
                ("includeDeleted", includeDeleted.ToString().ToLowerInvariant())
            };

            if (kindFilter != null)
            {
                // Each kind becomes its own repeated "kind" pair, so kindFilter {"a","b"} adds
                // kind=a and kind=b; an empty array adds no pairs.
                query.AddRange(kindFilter.Select(kind => ("kind", kind)));
            }

            // The query is merged before the scheme rewrite below, so the rewrite acts on the
            // finished Href; the result is reassigned because the extension returns the link to
            // use.
            link = link.AddOrUpdateQueryParameters(query);

            // The api returns an invalid link using http as scheme when it should be using https
            link.Href = RewriteUrl(link.Href);

            return link.PerformAsync<PaginatedResponse<CloudActivity>>(LoginApi.Login, cancellationToken: cancellationToken);
        }
        
        public Task<CloudActivity> GetActivityAsync(string activityId, CancellationToken cancellationToken = default)
        {
            // The "id" placeholder of the single-activity template is filled with activityId
            // before the scheme rewrite.
            var link = ApiInfo.Links["Activities.GetSingle"].TemplateWithParameters(
                new Dictionary<string, string>
                {
                    { "id", activityId }
                });

            // The api returns an invalid link using http as scheme when it should be using https
            link.Href = RewriteUrl(link.Href);

            return link.PerformAsync<CloudActivity>(LoginApi.Login, cancellationToken: cancellationToken);
        }

        private static string RewriteUrl(string url)
        {
            // The api returns an invalid link using http as scheme when it should be using https
            if (url.StartsWith("http:"))
            {
                // Only URLs beginning with "http:" are changed, getting "https:" instead; a URL
                // that already starts with "https:" fails the check and is returned as it came in.
                url = url.Replace("http:", "https:");
            }

            return url;
        }
    }
}
