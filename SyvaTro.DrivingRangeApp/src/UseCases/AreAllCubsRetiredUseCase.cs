/*
 * Awaits the current bag and reports whether every entry except putters is retired. Entries with
 * no readable kind count as non-putters, and an empty result yields true.
 */
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;

namespace SyvaTro.DrivingRangeApp.UseCases
{
    public class AreAllCubsRetiredUseCase
    {
        private readonly IBagRepository _bagRepository;

        public AreAllCubsRetiredUseCase(IBagRepository bagRepository)
        {
            _bagRepository = bagRepository;
        }

        public async Task<bool> Run()
        {
            return (await _bagRepository.GetCurrentBag().ConfigureAwait(false))
                   .Where(ci => ci.BagClub?.Data?.ClubHead?.Kind != "Putter")
                   .All(ci => ci.BagClub.IsRetired);
        }
    }
}
