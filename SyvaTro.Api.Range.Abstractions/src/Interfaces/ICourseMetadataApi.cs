/*
 * Declares a fetch of cloud course metadata for one course id, with an optional cancellation token
 * and an API version that defaults to "1.0".
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models.Metadata;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface ICourseMetadataApi
    {
        public Task<CloudCourseMetadata> GetCourseMetadata(string courseId, CancellationToken cancellationToken = default, string apiVersion = "1.0");
    }
}
