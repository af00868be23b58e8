/*
 * Contract for the player's club bag: loading the current bag, optionally evicting the cache first
 * and cancellable, adding, updating and deleting clubs, reading a club from the last loaded bag,
 * updating its average distances, and pushing refreshed bag lists through a reactive subject.
 */
using System.Collections.Generic;
using System.Threading;
using SyvaTro.Api.Range.Abstractions.Models.Equipment;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using System.Threading.Tasks;
using System.Reactive.Subjects;

namespace SyvaTro.DrivingRangeApp.Repositories.Interfaces
{
    public interface IBagRepository
    {
        Task<List<BagClubModel>> GetCurrentBag(bool evictCache = false, CancellationToken cancellationToken = default);
        Task AddClubsToBag(IEnumerable<MyBagClub> bagClubs);
        Task UpdateClub(IEnumerable<MyBagClub> bagClubs);
        MyBagClub GetClubFromLastBag(string id);
        void UpdateLastBagAverageDistances(Dictionary<string, List<double>> shotsDistancesPerClub);
        Task DeleteAllClubs();
        List<MyBagClub> GetDefaultClubs();
        void RefreshBag();
        ISubject<List<BagClubModel>> GetRefreshBagSubject();
    }
}
