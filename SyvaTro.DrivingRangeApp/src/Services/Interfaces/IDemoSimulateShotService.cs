using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.DrivingRangeApp.Models.Demo;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Plays a demo shot as if it were measured.
    /// </summary>
    public interface IDemoSimulateShotService
    {
        /// <summary>
        /// Simulates a shot from the currently loaded data
        /// </summary>
        Task SimulateShot(Stroke stroke);
    }
}
