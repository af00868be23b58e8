/*
 * Fetches one course's metadata with a GET to api/coursemetadata/{courseId}, built from the cloud
 * client's BaseUrl, authenticating with the client's Login and passing apiVersion and the
 * cancellation token through.
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Metadata;

namespace SyvaTro.Api.Range.Apis
{
    public class CourseMetadataApi : ICourseMetadataApi
    {
        private readonly ICloudClient _cloudClient;
        private readonly ApiInfo _apiInfo;

        public CourseMetadataApi(ICloudClient cloudClient, ApiInfo apiInfo)
        {
            _cloudClient = cloudClient;
            _apiInfo = apiInfo;
        }

        public Task<CloudCourseMetadata> GetCourseMetadata(string courseId, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            // courseId is placed into the path as given; with a BaseUrl that ends in a slash and
            // an id of "7", the path ends in api/coursemetadata/7.
            var uriString = $"{_cloudClient.BaseUrl}api/coursemetadata/{courseId}";
            var link = new Link
            {
                Method = "GET", 
                Href = uriString
            };
            return link.PerformAsync<CloudCourseMetadata>(_cloudClient.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
        }
    }
}
