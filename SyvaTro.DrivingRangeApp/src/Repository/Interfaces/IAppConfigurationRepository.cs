/*
 * The fetch task returns no value, so championship availability and expiration date are read
 * afterwards through the two synchronous members.
 */
using System;
using System.Threading.Tasks;

namespace SyvaTro.DrivingRangeApp.Repository.Interfaces
{
    public interface IAppConfigurationRepository
    {
        Task GetBullseyeChampionshipConfiguration(System.Threading.CancellationToken cancellationToken = default);

        bool IsBullseyeChampionshipAvailable();

        System.DateTime BullseyeChampionshipExpirationDate();
    }
}
