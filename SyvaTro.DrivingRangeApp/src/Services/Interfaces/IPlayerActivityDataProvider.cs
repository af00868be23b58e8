using System.Threading.Tasks;
using SyvaTro.Api.Range.Gql;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Loads what a report screen needs for one activity.
    /// </summary>
    public interface IPlayerActivityDataProvider
    {
        Task<IActivityNavigation> PrepareReportData(PlayerActivity playerActivity);
    }
}
