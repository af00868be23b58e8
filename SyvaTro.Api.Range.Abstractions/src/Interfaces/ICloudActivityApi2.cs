/*
 * Slimmer activity contract that returns CloudActivity, offering a paged list with a kind filter
 * and a lookup by id. It has no apiVersion parameters and no type filter, and does not extend
 * IApiBase or IDisposable.
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.CloudActivity;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface ICloudActivityApi2
    {
        Task<PaginatedResponse<CloudActivity>> GetActivitiesAsync(
            int pageSize = 25,
            int page = 1,
            string[] kindFilter = null,
            bool includeDeleted = false,
            CancellationToken cancellationToken = default);
        Task<CloudActivity> GetActivityAsync(string activityId, CancellationToken cancellationToken = default);
    }
}
