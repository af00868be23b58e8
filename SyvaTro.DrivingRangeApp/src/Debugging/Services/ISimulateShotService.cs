using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models.Simulator;

namespace SyvaTro.DrivingRangeApp.Debugging.Services
{
    /// <summary>
    /// Asks the site server to simulate a shot on the current bay.
    /// </summary>
    public interface ISimulateShotService
    {
        Task SimulateShotOnSiteServer(SimulateShotRequest request);
    }
}
