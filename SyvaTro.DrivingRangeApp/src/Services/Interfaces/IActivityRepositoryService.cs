/*
 * Reads and writes recent stroke distances grouped by a string key per club, the same dictionary
 * shape IBagRepository.UpdateLastBagAverageDistances takes.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface IActivityRepositoryService
    {
        Task<Dictionary<string, List<double>>> GetLatestStrokesDistancesPerClub(CancellationToken cancellationToken = default);

        Task UpdateLatestStrokesDistancesPerClub(Dictionary<string, List<double>> shotsDistancesPerClub);
    }
}
