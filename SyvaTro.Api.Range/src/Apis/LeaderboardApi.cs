/*
 * Queries leaderboards, their combinations and their definitions. A chain of static helpers, one
 * per group of options, flattens a LeaderBoardQuery into a string dictionary. Those pairs are
 * applied to the get_leaderboard link as query parameters before the call. Definitions use a URL
 * built from the cloud client's BaseUrl instead of an ApiInfo link.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.LeaderBoard;
using SyvaTro.Api.Range.Extensions;

namespace SyvaTro.Api.Range.Apis;

public class LeaderboardApi : ILeaderboardApi
{
    private readonly CloudClient _cloudClient;
    private readonly ApiInfo _apiInfo;

    public LeaderboardApi(CloudClient cloudClient, ApiInfo apiInfo)
    {
        _cloudClient = cloudClient;
        _apiInfo = apiInfo;
    }

    public Task<LeaderBoardResponse> GetLeaderBoardAsync(
        LeaderBoardQuery query,
        ILogin? login = null,
        CancellationToken cancellationToken = default,
        string apiVersion = "1.0")
    {
        var link = _apiInfo.Links["get_leaderboard"];
        var parameters = GetLeaderboardParameters(query);
        // AddOrUpdateQueryParameters returns a new link, which replaces the original for the call.
        link = link.AddOrUpdateQueryParameters(parameters);
        return link.PerformAsync<LeaderBoardResponse>(login, cancellationToken: cancellationToken, apiVersion: apiVersion);
    }

    private static Dictionary<string,string> GetLeaderboardParameters(LeaderBoardQuery query)
    {
        // playerId and definitionId are always added, even when null. Each helper below adds keys
        // the others don't, so Dictionary.Add never meets a duplicate key.
        var parameters = new Dictionary<string, string>()
        {
            ["playerId"] = query.PlayerId,
            ["definitionId"] = query.DefinitionId
        };
        AddSiteParameters(query, parameters);
        AddActivityIdsParameters(query, parameters);
        AddPeriodParameters(query, parameters);
        AddRangeParameters(query, parameters);
        AddAnonymousParameters(query, parameters);
        return parameters;
    }

    private static void AddAnonymousParameters(LeaderBoardQuery query, IDictionary<string, string> parameters)
    {
        if (query.IncludeAnonymous.HasValue)
        {
            // bool.ToString gives "True" or "False", which is lowered to "true" or "false".
            parameters.Add("includeAnonymous", query.IncludeAnonymous.ToString()!.ToLowerInvariant());
        }
    }

    private static void AddRangeParameters(LeaderBoardQuery query, IDictionary<string, string> parameters)
    {
        // take and skip are sent only when they are set.
        if (query.Take != null)
        {
            parameters.Add("take", query.Take.Value.ToString());
        }
        if (query.Skip != null)
        {
            parameters.Add("skip", query.Skip.Value.ToString());
        }
    }

    private static void AddPeriodParameters(LeaderBoardQuery query, IDictionary<string, string> parameters)
    {
        if (query.Period != null)
        {
            // The comparison is exact and case-sensitive: "custom" skips the date check and is
            // passed through unchanged.
            if (query.Period == "Custom")
            {
                if (query.CustomPeriodFrom == null || query.CustomPeriodTo == null)
                {
                    throw new ArgumentException("When Period is set to Custom, you need to define CustomPeriodFrom and CustomPeriodTo");
                }

                // Dates use the round-trip "O" format with the invariant culture, so the server
                // gets ISO 8601 text whatever the current culture is.
                parameters.Add("from", query.CustomPeriodFrom.Value.ToString("O", CultureInfo.InvariantCulture));
                parameters.Add("to", query.CustomPeriodTo.Value.ToString("O",CultureInfo.InvariantCulture));
            }
            
            // A Custom period still sends period itself alongside from and to.
            parameters.Add("period", query.Period);
        }
        else
        {
            // No period means "Ever".
            parameters.Add("period", "Ever");
        }
    }

    private static void AddActivityIdsParameters(LeaderBoardQuery query, IDictionary<string, string> parameters)
    {
        if (query.ActivityTypes != null)
        {
            // Types are comma-joined, so two types A and B give "A,B"; an empty collection still
            // adds activityIds with an empty value.
            parameters.Add("activityIds", string.Join(",", query.ActivityTypes));
        }
    }

    private static void AddSiteParameters(LeaderBoardQuery query, IDictionary<string, string> parameters)
    {
        // Facility ids take precedence: site ids are sent only when there are no facility ids, and
        // neither key is added when both are null or empty.
        if (query.FacilityIds != null && query.FacilityIds.Any())
        {
            parameters.Add("facilityIds", string.Join(",", query.FacilityIds));
        }
        else if (query.SiteIds != null && query.SiteIds.Any())
        {
            parameters.Add("siteIds", string.Join(",", query.SiteIds));
        }
    }

    public Task<IEnumerable<LeaderBoardCombination>> GetLeaderBoardCombinationsAsync(
        ILogin? login = null,
        CancellationToken cancellationToken = default,
        string apiVersion = "1.0")
    {
        var link = _apiInfo.Links["get_leaderboard_combinations"];
        // Falls back to the cloud client's login when none is passed.
        return link.PerformAsync<IEnumerable<LeaderBoardCombination>>(login ?? _cloudClient.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
    }

    public Task<LeaderBoardsDefinitions> GetLeaderBoardsDefinitions(
        CancellationToken cancellationToken = default,
        string apiVersion = "1.0")
    {
        // BaseUrl is concatenated as it stands, so it needs a trailing slash before
        // "api/Leaderboard/definitions".
        var endpoint = $"{_cloudClient.BaseUrl}api/Leaderboard/definitions";
        var link = new Link
        {
            Method = "GET",
            Href = endpoint
        };
        
        return link.PerformAsync<LeaderBoardsDefinitions>(_cloudClient.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
    }
}
