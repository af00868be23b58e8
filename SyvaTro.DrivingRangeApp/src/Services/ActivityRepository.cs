/*
 * Reads a player's activities from the cloud GraphQL API and removes entries the list cannot show.
 * The API client is built lazily on first use. List and single-activity reads go through a shared
 * retry policy; hiding an activity does not. GetActivities fetches one sanitized page, and a
 * second one when the first page is sparse, before mapping to the presentation model.
 */
using Polly;
using Polly.Retry;
using System;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Gql;
using SyvaTro.DrivingRangeApp.Mappers;
using SyvaTro.DrivingRangeApp.Models.ActivityList;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

#nullable enable
namespace SyvaTro.DrivingRangeApp.Services;

public class ActivityRepository : IActivityRepository
{
    private readonly Lazy<IGraphQLApi> _graphQlApi;

    private readonly AsyncRetryPolicy _defaultRetryPolicy;

    public ActivityRepository(ISettingsService settingsService, IProfileService profileService, GraphQLApiFactory.Create graphQlApiFactory)
    {
        // Login and base URL are passed as delegates, and the client is created only when Value is
        // first read; the endpoint is the base URL with "graphql" appended.
        _graphQlApi = new Lazy<IGraphQLApi>(() => graphQlApiFactory.Invoke(() => profileService.CloudApi.Login, () => settingsService.CloudAPIBaseUrl + "graphql"));
        // Any exception triggers up to 3 retries, waiting 1.5^attempt seconds: 1.5 s, 2.25 s, then
        // about 3.4 s.
        _defaultRetryPolicy = Policy.Handle<Exception>().WaitAndRetryAsync(3, (int retryAttempt) => TimeSpan.FromSeconds(Math.Pow(1.5, retryAttempt)));
    }

    public async Task<PlayerActivitiesModel> GetActivities(CancellationToken cancellationToken, int take = 30, int skip = 0, ActivityKind[]? activityKinds = null)
    {
        var playerActivitiesModel = new PlayerActivitiesModel();
        var playerActivityCollectionSegment = await FetchAndSanitizeActivities(cancellationToken, take, skip, activityKinds);
        if (playerActivityCollectionSegment == null)
        {
            return playerActivitiesModel;
        }

        // A first page left with fewer than 5 items after sanitizing pulls the following page
        // (skip = take) and appends it; for example, take 30 with 3 usable items fetches items 30
        // to 59. hasNextPage still comes from the first page.
        if (skip == 0 && playerActivityCollectionSegment.items.Count < 5)
        {
            var nextPlayerActivityCollectionSegment = await FetchAndSanitizeActivities(cancellationToken, take, take, activityKinds);
            if (nextPlayerActivityCollectionSegment != null)
            {
                playerActivityCollectionSegment.items.AddRange(nextPlayerActivityCollectionSegment.items);
            }
        }

        return ActivityListMapper.RemoteToPresentation(playerActivityCollectionSegment.items, playerActivityCollectionSegment.pageInfo.hasNextPage);
    }

    public async Task<PlayerActivity?> GetActivity(string activityId, ActivityKind activityKind, CancellationToken cancellationToken)
    {
        var graphQl = _graphQlApi.Value;
        // A result that is not a PlayerActivity comes back as null through the as cast.
        return await _defaultRetryPolicy.ExecuteAsync(ct => graphQl.GetActivity(activityId, activityKind, null, ct), cancellationToken).ConfigureAwait(false) as PlayerActivity;
    }

    public async Task DeleteActivity(string activityId)
    {
        // Deletion hides the activity on the server and is not retried.
        await _graphQlApi.Value.HideActivity(activityId, true).ConfigureAwait(false);
    }

    private async Task<PlayerActivityCollectionSegment?> FetchAndSanitizeActivities(CancellationToken cancellationToken, int take = 30, int skip = 0, ActivityKind[]? activityKinds = null)
    {
        var graphQl = _graphQlApi.Value;
        var playerActivityCollectionSegment = await _defaultRetryPolicy.ExecuteAsync(ct => graphQl.GetActivityList(null, take, skip, activityKinds, false, ct), cancellationToken).ConfigureAwait(false);
        if (playerActivityCollectionSegment != null)
        {
            SanitizeActivities(playerActivityCollectionSegment);
        }

        return playerActivityCollectionSegment;
    }

    private static void SanitizeActivities(PlayerActivityCollectionSegment activityList)
    {
        // Filters the list in place, removing game activities without a placement and practice or
        // find-my-distance activities with no strokes. It also removes course play with no course,
        // a team larger than one or a scorecard kind other than CoursePlay (including a null
        // scorecard), and every dynamic report activity.
        activityList.items.RemoveAll((PlayerActivity item) => item is RangeGameActivity { youPlaced: null });
        activityList.items.RemoveAll((PlayerActivity item) => item is RangePracticeActivity { numberOfStrokes: null or 0 });
        activityList.items.RemoveAll((PlayerActivity item) => item is RangeFindMyDistanceActivity { numberOfStrokes: null or 0 });
        activityList.items.RemoveAll((PlayerActivity item) => item is CoursePlayActivity coursePlayActivity && (coursePlayActivity.course == null || coursePlayActivity.gameSettings.teamSize > 1 || coursePlayActivity.scorecard?.kind != "CoursePlay"));
        activityList.items.RemoveAll((PlayerActivity item) => item is DynamicReportActivity);
    }
}
