/*
 * Fetches the remote app configuration for a fixed application id and reads two Bullseye
 * Championship settings from it: a bool availability flag and a DateTime expiration. Both values
 * are cached in fields and written back to the settings service, and the constructor reads them
 * from there again, so the last fetched values survive restarts.
 * GetBullseyeChampionshipConfiguration refreshes them. The two accessor methods return the debug
 * service's values while its override is enabled, and the cached values otherwise. Network errors
 * are retried with backoff and then logged and swallowed, which keeps the previous values.
 */
using SyvaTro.DrivingRangeApp.Repository.Interfaces;
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Polly;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Factories;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Repository
{
    public class AppConfigurationRepository : IAppConfigurationRepository
    {
        private readonly ILogger<AppConfigurationRepository> _logger;
        private readonly ISettingsService _settingsService;
        private readonly IDebugSettingsService _debugSettingsService;
        private readonly CloudApiFactory.Create _factory;
        private const string ApplicationId = "syvatro-golf-app";
        //Bullseye Championship
        private const string BullseyeChampionshipKey = "enableBullsEyeTournaments";
        private const string BullseyeChampionshipExpirationDateKey = "bullsEyeTournamentsExpirationDate";

        private bool _isBullseyeChampionshipAvailable;
        private DateTime _bullseyeChampionshipExpirationDate;

        public AppConfigurationRepository(
            ILogger<AppConfigurationRepository> logger,
            ISettingsService settingsService,
            IDebugSettingsService debugSettingsService,
            CloudApiFactory.Create factory)
        {
            _logger = logger;
            _settingsService = settingsService;
            _debugSettingsService = debugSettingsService;
            _factory = factory;

            // Seeding from the settings service lets the accessors return the last persisted
            // values before a fetch has succeeded, or when no fetch ever does.
            _isBullseyeChampionshipAvailable = _settingsService.IsBullseyeChampionshipAvailable;
            _bullseyeChampionshipExpirationDate = _settingsService.BullseyeChampionshipExpirationDate;
        }

        public async Task GetBullseyeChampionshipConfiguration(CancellationToken cancellationToken = default)
        {
            var appConfiguration = await GetAppConfiguration(cancellationToken).ConfigureAwait(false);
            // A failed fetch yields null here, so both cached values and the persisted settings
            // stay as they were.
            if (appConfiguration?.Settings == null)
            {
                return;
            }

            object configurationValue;

            if (appConfiguration.Settings.ContainsKey(BullseyeChampionshipKey))
            {
                configurationValue = appConfiguration.Settings[BullseyeChampionshipKey];

                // Only a value whose runtime type is bool is taken. A missing key or a value of
                // any other type leaves the current flag and the stored setting unchanged.
                if (configurationValue is bool isBullseyeChampionshipAvailable)
                {
                    _isBullseyeChampionshipAvailable = isBullseyeChampionshipAvailable;
                    _settingsService.IsBullseyeChampionshipAvailable = _isBullseyeChampionshipAvailable;
                }
            }

            if (appConfiguration.Settings.ContainsKey(BullseyeChampionshipExpirationDateKey))
            {
                configurationValue = appConfiguration.Settings[BullseyeChampionshipExpirationDateKey];

                // As with the flag, only an actual DateTime replaces the cached and persisted
                // expiration date. Any other type is ignored.
                if (configurationValue is DateTime bullseyeChampionshipExpirationDate)
                {
                    _bullseyeChampionshipExpirationDate = bullseyeChampionshipExpirationDate;
                    _settingsService.BullseyeChampionshipExpirationDate = _bullseyeChampionshipExpirationDate;
                }
            }
        }

        private async Task<AppConfiguration> GetAppConfiguration(CancellationToken cancellationToken)
        {
            // A new client is created and initialized on every fetch, from the configured base
            // URL. InitializeAsync sits outside the try below, so its exceptions reach the caller
            // instead of being logged and turned into null.
            ICloudClient cloudApi = _factory(null, _settingsService.CloudAPIBaseUrl.AbsoluteUri);
            await cloudApi.InitializeAsync(cancellationToken, "1.0");

            AppConfiguration appConfiguration = null;

            // One first attempt plus up to three retries, waiting 1.5^n seconds before retry n:
            // 1.5 s, 2.25 s, then about 3.38 s. The last handler matches the exception by its type
            // name, so this code needs no compile-time reference to that type.
            var retryPolicy = Policy
                .Handle<ApiTimeoutException>()
                .Or<WebException>()
                .Or<HttpRequestException>()
                .Or<Exception>(ex => ex.GetType().FullName == "Java.Net.UnknownHostException")
                .WaitAndRetryAsync(3, retryAttempt => TimeSpan.FromSeconds(Math.Pow(1.5, retryAttempt)));

            try
            {
                // The token is passed to the policy and forwarded to each attempt. Cancelling
                // therefore stops both the waits and the request.
                appConfiguration = await retryPolicy.ExecuteAsync(ct => cloudApi.GetAppConfigurationAsync(ApplicationId, ct, "1.0"), cancellationToken).ConfigureAwait(false);
            }
            catch (Exception error)
            {
                // Anything left once retries are exhausted is logged and reported as null. That
                // includes exceptions the policy does not retry, such as cancellation.
                _logger.LogError(error, $"Failed getting App Configuration");
                appConfiguration = null;
            }

            return appConfiguration;
        }

        public bool IsBullseyeChampionshipAvailable()
        {
            // While the debug override is on, both the flag and the date come from the debug
            // service and the fetched values are ignored.
            if (_debugSettingsService.DebugBullseyeChampionshipEnabled)
            {
                return _debugSettingsService.DebugBullseyeChampionshipAvailable;
            }

            return _isBullseyeChampionshipAvailable;
        }

        public DateTime BullseyeChampionshipExpirationDate()
        {
            if (_debugSettingsService.DebugBullseyeChampionshipEnabled)
            {
                return _debugSettingsService.DebugBullseyeChampionshipEndDate;
            }

            return _bullseyeChampionshipExpirationDate;
        }
    }
}
