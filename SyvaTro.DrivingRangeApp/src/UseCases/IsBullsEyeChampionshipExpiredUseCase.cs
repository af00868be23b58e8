/*
 * Converts the configured expiration date to UTC, treating a Local or Unspecified date as local
 * time, then compares it with the current UTC time. Expiry holds only once now is strictly later.
 */
using System;
using SyvaTro.DrivingRangeApp.Repository.Interfaces;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.UseCases
{
    public class IsBullsEyeChampionshipExpiredUseCase
    {
        private readonly IAppConfigurationRepository _appConfigurationRepository;

        public IsBullsEyeChampionshipExpiredUseCase(IAppConfigurationRepository appConfigurationRepository)
        {
            _appConfigurationRepository = appConfigurationRepository;
        }

        public bool Run()
        {
            DateTime expirationDate = _appConfigurationRepository.BullseyeChampionshipExpirationDate().ToUniversalTime();

            return DateTime.UtcNow > expirationDate;
        }
    }
}
