using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Gql;
using SyvaTro.DrivingRangeApp.Models.ActivityList;

#nullable enable
namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// The player's activity history: pages of activities, one full activity, and hiding one.
    /// </summary>
    public interface IActivityRepository
    {
        Task<PlayerActivitiesModel> GetActivities(CancellationToken cancellationToken, int take = 30, int skip = 0, ActivityKind[]? activityKinds = null);

        Task<PlayerActivity?> GetActivity(string activityId, ActivityKind activityKind, CancellationToken cancellationToken);

        Task DeleteActivity(string activityId);
    }
}
