/*
 * Wraps ActivityRepository and passes every call through to it, adding a local sample practice
 * entry to the top of each activity list. LoadJson reads JSON from a zipped app resource through
 * the platform helper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SyvaTro.Api.Range.Gql;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Mappers;
using SyvaTro.DrivingRangeApp.Models.ActivityList;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Stream = System.IO.Stream;

#nullable enable
namespace SyvaTro.DrivingRangeApp.Services;

public class OfflineActivityRepository : IActivityRepository
{
    private readonly ActivityRepository _adaptedRepo;

    private readonly IPlatformHelperService _helperService;

    private IEnumerable<CombineTestActivity> _offlineCombineActivities;

    private IEnumerable<TestActivity> _offlineTestActivities;

    public OfflineActivityRepository(ActivityRepository adaptedRepo, IPlatformHelperService helperService)
    {
        _adaptedRepo = adaptedRepo;
        _helperService = helperService;
    }

    /// <summary>
    /// The remote list is fetched first, so if that call throws, no sample entry is added. The
    /// sample gets a new GUID on every call and shows today's local date: the month abbreviated in
    /// the current UI culture and the day without padding.
    /// </summary>
    public async Task<PlayerActivitiesModel> GetActivities(CancellationToken cancellationToken, int take = 30, int skip = 0, ActivityKind[]? activityKinds = null)
    {
        PlayerActivitiesModel playerActivitiesModel = await _adaptedRepo.GetActivities(cancellationToken, take, skip, activityKinds);
        playerActivitiesModel.PlayerActivities.Insert(0, new PlayerActivityModel
        {
            Title = "#3 Shots",
            ActivityTypeDescription = Strings.ActivityList_ShotAnalysis,
            ActivityKind = ActivityKind.RANGE_PRACTICE,
            Id = Guid.NewGuid().ToString(),
            Month = DateTime.Now.ToString("MMM", CultureInfo.CurrentUICulture),
            Day = DateTime.Now.Day.ToString(),
            ActivityType = ActivityType.Practice
        });
        return playerActivitiesModel;
    }

    public async Task<PlayerActivity?> GetActivity(string activityId, ActivityKind activityKind, CancellationToken cancellationToken)
    {
        return await _adaptedRepo.GetActivity(activityId, activityKind, cancellationToken);
    }

    public Task DeleteActivity(string activityId)
    {
        return _adaptedRepo.DeleteActivity(activityId);
    }

    /// <summary>
    /// Only the archive's first entry is read, as one string, and then deserialized with
    /// Newtonsoft.Json; an archive with no entries makes First throw. The streams are disposed in
    /// reverse order of opening when the method ends.
    /// </summary>
    private async Task<T?> LoadJson<T>(string zip)
    {
        await using Stream fileStream = _helperService.GetResourceFileStream(zip);
        using ZipArchive archive = new ZipArchive(fileStream, ZipArchiveMode.Read);
        ZipArchiveEntry first = archive.Entries.First();
        await using Stream entryStream = first.Open();
        string value = await new StreamReader(entryStream).ReadToEndAsync();
        return JsonConvert.DeserializeObject<T>(value);
    }
}
