/*
 * Supplies per-club lists of shot distances, keyed by string, taken from the most recent Find My
 * Distance practice activity. A copy is kept in memory and also written as JSON to a file that
 * serves as a fallback. GetLatestStrokesDistancesPerClub answers from memory, and when memory is
 * empty it asks the activity service. Data the service returns goes through
 * UpdateLatestStrokesDistancesPerClub, which replaces the memory copy and rewrites the file. If
 * memory is still empty after that, the file is read instead.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class ActivityRepositoryService : IActivityRepositoryService
    {
        private readonly ILogger<ActivityRepositoryService> _logger;
        private readonly IActivityService _activityService;
        private readonly IFileSystem _fileSystem;
        private readonly string _filePath = FilePaths.FMDStrokesDistancesFilePath;

        /// <summary>
        /// Starts empty and is replaced as a whole on each update, never merged. Emptiness is what
        /// triggers a reload.
        /// </summary>
        private Dictionary<string, List<double>> _shotsDistancesPerClub;

        public ActivityRepositoryService(
            ILogger<ActivityRepositoryService> logger,
            IActivityService activityService,
            IFileSystem fileSystem)
        {
            _logger = logger;
            _activityService = activityService;
            _fileSystem = fileSystem;

            _shotsDistancesPerClub = new Dictionary<string, List<double>>();
        }

        public async Task<Dictionary<string, List<double>>> GetLatestStrokesDistancesPerClub(CancellationToken cancellationToken = default)
        {
            // A fetch only happens while the cache is empty. Once filled, later calls on this
            // instance return it without asking the service again.
            if (_shotsDistancesPerClub.IsNullOrEmpty())
            {
                _shotsDistancesPerClub = await GetStrokesDistancesPerClubAsync(cancellationToken).ConfigureAwait(false);

                if (_shotsDistancesPerClub.IsNullOrEmpty())
                {
                    // When the file has content, the disk read also assigns the cache, so the next
                    // call is served from memory.
                    return await RetrieveShotsDistancesFromDisk().ConfigureAwait(false);
                }
            }

            return _shotsDistancesPerClub;
        }

        public Task UpdateLatestStrokesDistancesPerClub(Dictionary<string, List<double>> shotsDistancesPerClub)
        {
            // Null or empty input is ignored, so an empty response can neither clear the cache nor
            // overwrite the saved file.
            if (shotsDistancesPerClub.IsNullOrEmpty())
            {
                return Task.CompletedTask;
            }

            _shotsDistancesPerClub = shotsDistancesPerClub;
            return SaveShotsDistancesToDisk();
        }

        private async Task<Dictionary<string, List<double>>> GetStrokesDistancesPerClubAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Page one with size one means only the first activity the service returns is
                // examined.
                const int pageNumber = 1;
                const int pageSize = 1;
                var activityKinds = new[] { "Practice" };
                var activityTypesIds = new[] { ActivityTypeId.TypeIdFromActivityType(ActivityType.FindMyDistance) };

                var data = await _activityService
                    .GetActivitiesAsync(pageSize, pageNumber, activityKinds, activityTypesIds, false, cancellationToken)
                    .ConfigureAwait(false);

                if (data is null || data.Items.IsNullOrEmpty())
                {
                    _logger.LogDebug($"GetStrokesDistancesPerClubAsync. Response Null/Empty");
                    return _shotsDistancesPerClub;
                }

                var activity = data.Items[0];

                if (activity.ActivityData == null)
                {
                    return _shotsDistancesPerClub;
                }

                // If the conversion yields null, the update below receives null and does nothing,
                // and the current cache is returned.
                var activityFindMyDistanceMessage = activity.ActivityData.ToObject<ActivityDataFindMyDistanceMessage>();

                await UpdateLatestStrokesDistancesPerClub(activityFindMyDistanceMessage?.StrokesDistancesPerClub).ConfigureAwait(false);

                return _shotsDistancesPerClub;
            }
            catch (Exception e)
            {
                // Any failure of the remote path is logged, and the cache is returned as it
                // stands, possibly empty, so the caller falls back to disk.
                _logger.LogError(e, $"GetStrokesDistancesPerClubAsync, Fire in the hole");
                return _shotsDistancesPerClub;
            }
        }

        private async Task<Dictionary<string, List<double>>> RetrieveShotsDistancesFromDisk()
        {
            if (!_fileSystem.File.Exists(_filePath))
            {
                return new Dictionary<string, List<double>>();
            }

            var fileContent = await _fileSystem.File.ReadAllTextAsync(_filePath).ConfigureAwait(false);

            if (string.IsNullOrWhiteSpace(fileContent))
            {
                return new Dictionary<string, List<double>>();
            }

            // Unlike the remote path, a JSON error here is not caught and propagates to the caller
            // of GetLatestStrokesDistancesPerClub.
            _shotsDistancesPerClub = JsonConvert.DeserializeObject<Dictionary<string, List<double>>>(fileContent);

            _logger.LogInformation($"Getting latest shots from disk");

            return _shotsDistancesPerClub;
        }

        private Task SaveShotsDistancesToDisk()
        {
            // Each save serializes the whole cache and replaces the file's previous content.
            return _fileSystem.File.WriteAllTextAsync(_filePath, JsonConvert.SerializeObject(_shotsDistancesPerClub));
        }
    }
}
