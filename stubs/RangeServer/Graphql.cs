// Part of the RangeServer stand-in (see Program.cs): answers the GraphQL operations the app sends,
// by operation name (the query texts are in SyvaTro.Api.Range.Gql/src/Queries/Graphql), from the same state as the REST calls
// and in the response paths the client reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public static class Graphql
{
    /// <summary>
    /// The "data" of the reply, or null for an operation this stand-in does not know.
    /// </summary>
    public static JsonObject Answer(State state, State.Account me, string operation, JsonObject variables, string query, string baseUrl)
    {
        // The reply is picked by operation name alone and built in a fixed shape; the query text
        // is only searched for words such as "unhide" or "accept", and its selection set is never
        // read, so each field built below comes back whether the query asked for it or not, unlike
        // a GraphQL server, which returns exactly the fields the query selects.
        switch (operation)
        {
            case "ActivityList":
                var kinds = (variables["activityKinds"] as JsonArray)?.Select(k => (string)k).ToList();
                var includeHidden = (bool?)variables["includeHidden"] == true;
                var mine = state.Activities
                    .Where(a => a.Players.Any(p => p.Sub == me.Sub) && (includeHidden || !a.Hidden))
                    .Select(a => Activity(state, me, a, baseUrl))
                    .Concat(History.Of(state, me).Where(a => includeHidden || (bool?)a["hidden"] != true).Select(a => History.Node(state, a, baseUrl)))
                    .Where(a => kinds == null || kinds.Contains((string)a["kind"]))
                    .OrderByDescending(a => (DateTimeOffset)a["time"]).ToList();
                var skip = (int?)variables["skip"] ?? 0;
                var take = (int?)variables["take"] ?? 30;
                return Me(new JsonObject
                {
                    ["activities"] = new JsonObject
                    {
                        ["items"] = new JsonArray(mine.Skip(skip).Take(take).ToArray()),
                        ["pageInfo"] = new JsonObject { ["hasNextPage"] = skip + take < mine.Count, ["hasPreviousPage"] = skip > 0 },
                        ["totalCount"] = mine.Count
                    }
                });
            case "CourseReport":
            case "CombineActivityReport":
            case "TestActivityReport":
            case "SessionReport":
            case "RangeGameReport":
            case "RangePracticeReport":
                var activity = state.Activities.FirstOrDefault(a => a.Id == (string)variables["id"] && a.Players.Any(p => p.Sub == me.Sub));
                var past = History.Of(state, me).FirstOrDefault(a => (string)a["id"] == (string)variables["id"]);
                return new JsonObject { ["node"] = activity != null ? Activity(state, me, activity, baseUrl) : past == null ? null : History.Node(state, past, baseUrl) };
            case "HideActivityMutation":
                var hidden = state.Activities.FirstOrDefault(a => a.Id == (string)variables["id"] && a.Players.Any(p => p.Sub == me.Sub));
                if (hidden != null)
                {
                    hidden.Hidden = !query.Contains("unhide", StringComparison.OrdinalIgnoreCase);
                }

                var hiddenPast = History.Of(state, me).FirstOrDefault(a => (string)a["id"] == (string)variables["id"]);
                if (hiddenPast != null)
                {
                    hiddenPast["hidden"] = !query.Contains("unhide", StringComparison.OrdinalIgnoreCase);
                }

                var field = query.Contains("unhideActivity", StringComparison.OrdinalIgnoreCase) ? "unhideActivity" : "hideActivity";
                var hiddenId = hidden?.Id ?? (string)hiddenPast?["id"];
                return new JsonObject { [field] = hiddenId == null ? null : new JsonObject { ["id"] = hiddenId } };
            case "ProfileStat":
                // The account's course rounds, newest first: their scorecards and the stats their shots give.
                var rounds = History.Of(state, me).Where(a => (string)a["kind"] == "COURSE_PLAY").OrderByDescending(a => (DateTimeOffset)a["time"])
                    .Select(a => History.Scorecard(state, a, baseUrl)).ToList();
                return Me(new JsonObject
                {
                    ["scorecards"] = new JsonArray(rounds.Select(r => (JsonNode)new JsonObject { ["grossScore"] = r["grossScore"].DeepClone() }).ToArray()),
                    ["stat"] = new JsonArray(rounds.Select(r => (JsonNode)History.RoundStat(r)).ToArray()),
                    ["friends"] = new JsonObject { ["accepted"] = Friendships(state, me, "ACCEPTED", null), ["received"] = Friendships(state, me, "PENDING", false) },
                    ["profile"] = Privacy(me)
                });
            case "MyFriends":
                var playedWith = state.Activities.Where(a => a.Players.Any(p => p.Sub == me.Sub)).SelectMany(a => a.Players)
                    .Select(p => state.FindAccount(p.Sub)).Where(a => a != null && !a.Temp && a != me).Distinct();
                return Me(new JsonObject
                {
                    ["friends"] = new JsonObject
                    {
                        ["accepted"] = Friendships(state, me, "ACCEPTED", null),
                        ["sent"] = Friendships(state, me, "PENDING", true),
                        ["received"] = Friendships(state, me, "PENDING", false)
                    },
                    ["playedWith"] = new JsonArray(playedWith.Select(a => (JsonNode)People(state, me, a)).ToArray())
                });
            case "SearchFriends":
                var term = (string)variables["searchTerm"] ?? "";
                var found = state.Accounts.Where(a => !a.Temp && a != me && a.Privacy["searchAnyone"])
                    .Where(a => new[] { a.Nickname, a.Email, a.GivenName + " " + a.FamilyName }.Any(t => t?.Contains(term, StringComparison.OrdinalIgnoreCase) == true))
                    .Skip((int?)variables["skip"] ?? 0).Take((int?)variables["take"] ?? 11);
                return Me(new JsonObject
                {
                    ["friends"] = new JsonObject
                    {
                        ["persons"] = new JsonObject { ["items"] = new JsonArray(found.Select(a => (JsonNode)People(state, me, a)).ToArray()) }
                    }
                });
            case "AddFriend":
                var friend = state.FindAccount((string)variables["friendId"]);
                if (friend == null || friend.Temp || friend == me)
                {
                    return null;
                }

                var friendship = new State.Friendship { FromSub = me.Sub, ToSub = friend.Sub };
                state.Friendships.Add(friendship);
                return Me(new JsonObject { ["friends"] = new JsonObject { ["addFriend"] = Friendship(state, me, friendship) } });
            case "FriendshipRequest":
                var answer = new[] { "accept", "decline", "cancel" }.FirstOrDefault(a => query.Contains(a, StringComparison.OrdinalIgnoreCase));
                // Only the one asked accepts or declines; either side cancels a request or ends a friendship.
                var request = state.Friendships.FirstOrDefault(f => f.Id == (string)variables["friendshipId"] && (f.ToSub == me.Sub || answer == "cancel" && f.FromSub == me.Sub));
                if (request == null || answer == null)
                {
                    return null;
                }

                request.Status = answer == "accept" ? "ACCEPTED" : answer == "decline" ? "DECLINED" : "CANCELLED";
                return Me(new JsonObject { ["friend"] = new JsonObject { [answer] = new JsonObject { ["status"] = request.Status } } });
            case "AllowSearch":
                var allow = (string)variables["allowSearch"];
                foreach (var key in new[] { "Anyone", "Played", "Nobody" })
                {
                    me.Privacy["search" + key] = key == allow;
                }

                return Me(new JsonObject { ["profile"] = new JsonObject { ["allowSearch"] = Privacy(me) } });
            case "ShowEmail":
            case "ShowPicture":
            case "SharePlayedRounds":
            case "ShowFullNameForFriends":
            case "ShowFullNameForTournaments":
                var setting = char.ToLowerInvariant(operation[0]) + operation.Substring(1);
                me.Privacy[setting] = (bool?)(variables["show"] ?? variables["share"]) == true;
                return Me(new JsonObject { ["profile"] = new JsonObject { [setting] = new JsonObject { [setting] = me.Privacy[setting] } } });
            default:
                return null;
        }
    }

    /// <summary>
    /// The GraphQL ActivityKind for a site activity type.
    /// </summary>
    public static string Kind(State.Activity activity) =>
        activity.Type.Contains("find-my-distance") ? "RANGE_FIND_MY_DISTANCE" :
        activity.Type.Contains("bulls-eye") ? "RANGE_BULLS_EYE" :
        activity.Type.Contains("hit-it") ? "RANGE_HIT_IT" :
        activity.Type.Contains("capture-the-flag") ? "RANGE_CAPTURE_THE_FLAG" : "RANGE_PRACTICE";

    private static JsonObject Me(JsonObject me) => new() { ["me"] = me };

    private static JsonObject Activity(State state, State.Account me, State.Activity activity, string baseUrl)
    {
        var kind = Kind(activity);
        var game = activity.Kind == "Game";
        var strokes = activity.Strokes.Where(s => (bool?)s["isDeleted"] != true && (game || (string)s["player"]["id"] == me.Sub)).ToList();
        var leaderboard = activity.ActivityData?["leaderBoard"] as JsonArray;
        var myPlace = leaderboard?.FirstOrDefault(r => (string)r["player"]?["id"] == me.Sub);
        var course = Assets.Course(state);
        JsonObject Image(JsonNode view) => new()
        {
            ["uri"] = $"{baseUrl}/api/sites/{state.SiteId}/assets/{view["type"]}/download",
            ["width"] = view["image"]["width"].DeepClone(),
            ["height"] = view["image"]["height"].DeepClone()
        };
        JsonObject Metadata(JsonNode view) => new()
        {
            ["name"] = (string)view["name"],
            ["type"] = (string)view["type"],
            ["resolution"] = (string)view["tags"]?["resolutionId"],
            ["image"] = view["image"] == null ? null : Image(view),
            ["camera"] = view["camera"]?.DeepClone(),
            ["tags"] = new JsonArray(view["tags"].AsObject().Select(t => (JsonNode)new JsonObject { ["key"] = t.Key, ["value"] = t.Value?.DeepClone() }).ToArray())
        };
        return new JsonObject
        {
            ["__typename"] = game ? "RangeGameActivity" : kind == "RANGE_FIND_MY_DISTANCE" ? "RangeFindMyDistanceActivity" : "RangePracticeActivity",
            ["id"] = activity.Id,
            ["time"] = activity.CreatedAt,
            ["kind"] = kind,
            ["numberOfStrokes"] = strokes.Count,
            ["clubs"] = new JsonArray(strokes.Select(s => (string)s["club"]).Where(c => c != null).Distinct().Select(c => (JsonNode)c).ToArray()),
            ["strokes"] = new JsonArray(strokes.Select(s => (JsonNode)Stroke(state, s)).ToArray()),
            ["leaderboard"] = leaderboard?.DeepClone(),
            ["activityEvents"] = new JsonArray(activity.Events.Select(e => e.DeepClone()).ToArray()),
            ["youPlaced"] = (string)myPlace?["position"],
            ["youWon"] = (bool?)myPlace?["winner"],
            ["didEndInTie"] = (bool?)activity.ActivityData?["didEndInTie"],
            ["siteAssetInfo"] = new JsonArray(new[] { "metadata" }.Concat(course["top"].AsArray().Select(v => (string)v["type"]))
                .Select(t => (JsonNode)new JsonObject { ["siteId"] = state.SiteId, ["type"] = t, ["uri"] = $"{baseUrl}/api/sites/{state.SiteId}/assets/{t}/download" }).ToArray()),
            ["siteMetadata"] = new JsonObject
            {
                ["siteId"] = state.SiteId,
                ["courseName"] = (string)course["name"],
                ["splash"] = Metadata(course["splash"]),
                ["top"] = new JsonArray(course["top"].AsArray().Select(v => (JsonNode)Metadata(v)).ToArray()),
                ["launch"] = new JsonArray(course["launch"].AsArray().Select(v => (JsonNode)Metadata(v)).ToArray()),
                ["landing"] = new JsonArray(course["landing"].AsArray().Select(v => (JsonNode)new JsonObject
                {
                    ["name"] = (string)v["name"],
                    ["siteLocation"] = v["siteLocation"].DeepClone(),
                    ["tags"] = new JsonArray(
                        new JsonObject { ["key"] = "name", ["value"] = (string)v["name"] },
                        new JsonObject { ["key"] = "id", ["value"] = (string)v["tags"]["targetId"] },
                        new JsonObject { ["key"] = "kind", ["value"] = "target" })
                }).ToArray())
            }
        };
    }

    private static JsonObject Stroke(State state, JsonObject stroke)
    {
        var player = state.FindAccount((string)stroke["player"]["id"]);
        var target = state.Targets.FirstOrDefault(t => (string)t["id"] == (string)stroke["targetId"])?["siteLocation"];
        return new JsonObject
        {
            ["dbId"] = (string)stroke["id"],
            ["time"] = stroke["measurement"]["time"].DeepClone(),
            ["bayName"] = (string)stroke["bayName"],
            ["bayType"] = "Fixed",
            ["bayPosition"] = stroke["bayPosition"].DeepClone(),
            ["teePosition"] = stroke["teePosition"].DeepClone(),
            ["isDynamicBay"] = false,
            ["isDeleted"] = false,
            ["isSimulated"] = true,
            ["targetId"] = (string)stroke["targetId"],
            ["targetPosition"] = target == null ? null : new JsonArray((double)target["X"], (double)target["Y"], (double)target["Z"]),
            ["club"] = (string)stroke["club"],
            ["measurement"] = Measurement(stroke["measurement"]),
            ["siteMeasurement"] = Measurement(stroke["siteMeasurement"]),
            ["proBallMeasurement"] = Measurement(stroke["proBallMeasurement"]),
            ["player"] = new JsonObject { ["id"] = player?.Sub, ["name"] = player?.Nickname, ["isTempAccount"] = player?.Temp }
        };
    }

    /// <summary>
    /// The site's measurement; its fits were measured and are valid over their whole time interval.
    /// </summary>
    public static JsonNode Measurement(JsonNode measurement)
    {
        var copy = measurement?.DeepClone();
        foreach (var trajectory in copy?["ballTrajectory"]?.AsArray() ?? new JsonArray())
        {
            trajectory["measuredTimeInterval"] ??= trajectory["timeInterval"].DeepClone();
            trajectory["validTimeInterval"] ??= trajectory["timeInterval"].DeepClone();
        }

        return copy;
    }

    private static JsonArray Friendships(State state, State.Account me, string status, bool? sentByMe) =>
        new(state.Friendships
            .Where(f => f.Status == status && (sentByMe == null ? f.FromSub == me.Sub || f.ToSub == me.Sub : sentByMe.Value ? f.FromSub == me.Sub : f.ToSub == me.Sub))
            .Select(f => (JsonNode)Friendship(state, me, f)).ToArray());

    private static JsonObject Friendship(State state, State.Account me, State.Friendship friendship)
    {
        var other = state.FindAccount(friendship.FromSub == me.Sub ? friendship.ToSub : friendship.FromSub);
        return new JsonObject
        {
            ["id"] = friendship.Id,
            ["status"] = friendship.Status,
            ["friends"] = new JsonArray(new JsonObject
            {
                ["friend"] = FriendLink(friendship),
                ["person"] = Person(other)
            })
        };
    }

    /// <summary>
    /// The open request between the two, or their friendship; null when there is neither.
    /// </summary>
    private static State.Friendship Between(State state, State.Account me, State.Account other) =>
        state.Friendships.LastOrDefault(f => (f.FromSub == me.Sub && f.ToSub == other.Sub || f.FromSub == other.Sub && f.ToSub == me.Sub) && (f.Status == "PENDING" || f.Status == "ACCEPTED"));

    private static JsonObject People(State state, State.Account me, State.Account other) => new()
    {
        ["friend"] = FriendLink(Between(state, me, other)),
        ["person"] = Person(other)
    };

    private static JsonObject FriendLink(State.Friendship friendship) =>
        friendship == null ? null : new JsonObject { ["id"] = friendship.Id, ["status"] = friendship.Status, ["createdAt"] = friendship.CreatedAt };

    private static JsonObject Person(State.Account account) => new()
    {
        ["id"] = account.Sub,
        ["email"] = account.Privacy.GetValueOrDefault("showEmail") ? account.Email : null,
        ["firstName"] = account.GivenName,
        ["lastName"] = account.FamilyName,
        ["playerName"] = account.Nickname,
        ["fullName"] = account.GivenName + " " + account.FamilyName
    };

    private static JsonObject Privacy(State.Account me) =>
        new(me.Privacy.Select(p => new KeyValuePair<string, JsonNode>(p.Key, p.Value)));
}
