// Part of the RangeServer stand-in (see Program.cs): the past activities the seed holds for an account
// from its other devices (course rounds, shot analysis sessions, combine tests and tests), as the
// GraphQL API reports them. A round's scores and stats are counted from its holes' shots; a session's or
// a test's measurements are computed from each stroke's ball launch (Shot.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public static class History
{
    private const int HoleImageWidth = 1080;
    private const int HoleImageHeight = 1920;

    public static IEnumerable<JsonObject> Of(State state, State.Account me) => state.PastActivities.Where(a => (string)a["player"] == me.Sub);

    /// <summary>
    /// The activity as the list and its report read it.
    /// </summary>
    public static JsonObject Node(State state, JsonObject activity, string baseUrl)
    {
        var kind = (string)activity["kind"];
        var node = new JsonObject { ["id"] = (string)activity["id"], ["time"] = activity["time"].DeepClone(), ["kind"] = kind };
        switch (kind)
        {
            case "COURSE_PLAY":
                var scorecard = Scorecard(state, activity, baseUrl);
                node["__typename"] = "CoursePlayActivity";
                foreach (var key in new[] { "course", "gameSettings", "grossScore", "netScore", "stablefordPoints", "toPar", "netToPar", "stablefordToPar", "numberOfHolesToPlay", "thruHole" })
                {
                    node[key] = scorecard[key].DeepClone();
                }

                node["isInTournament"] = false;
                node["scorecard"] = scorecard;
                break;
            case "SESSION":
                var strokes = activity["strokes"].AsArray().Select((s, i) => (JsonNode)Stroke(state, activity, s, i)).ToArray();
                node["__typename"] = "SessionActivity";
                node["sessionId"] = (string)activity["id"];
                node["strokeCount"] = strokes.Length;
                node["strokes"] = new JsonArray(strokes);
                break;
            default:
                var result = TestResult(state, activity);
                var targets = result["targets"].AsArray();
                var score = targets.Average(t => (double)t["score"]);
                var all = targets.SelectMany(t => t["strokes"].AsArray()).Select(s => s["stroke"]["measurement"]).ToList();
                node["__typename"] = kind == "TEST" ? "TestActivity" : "CombineTestActivity";
                node["name"] = (string)activity["name"];
                node[kind == "TEST" ? "avgScore" : "score"] = Math.Round(score, 1);
                node["longestDrive"] = all.Max(m => (double)m["total"]);
                node["maxClubSpeed"] = all.Max(m => (double?)m["clubSpeed"] ?? 0);
                node["testResult"] = result;
                break;
        }

        return node;
    }

    /// <summary>
    /// The round's scorecard: each seeded shot goes from where the last one ended (the tee at 0, 0;
    /// metres along the hole and to its right) to its "to"; the putts follow as one putt entry to the
    /// pin at the hole's distance. The course handicap spreads the account's handicap over the holes by
    /// stroke index.
    /// </summary>
    public static JsonObject Scorecard(State state, JsonObject round, string baseUrl)
    {
        var player = state.FindAccount((string)round["player"]);
        var holes = round["holes"].AsArray();
        var courseHcp = (int)Math.Round((player?.Hcp ?? 0) * holes.Count / 18);
        var byIndex = holes.OrderBy(h => (int)h["strokeIndex"]).ToList();
        var image = $"{baseUrl}/api/sites/{state.SiteId}/assets/top_portrait_x2/download";
        var scored = holes.Select((hole, i) =>
        {
            var par = (int)hole["par"];
            var length = (double)hole["distance"];
            JsonObject Position(double along, double side) => new()
            {
                ["x"] = along,
                ["y"] = 0,
                ["z"] = side,
                ["imageTransformation"] = new JsonObject
                {
                    ["x"] = (int)(HoleImageWidth / 2 + side * HoleImageHeight * 0.8 / length),
                    ["y"] = (int)(HoleImageHeight * (0.9 - 0.8 * along / length)),
                    ["xPct"] = 0.5 + side * HoleImageHeight * 0.8 / length / HoleImageWidth,
                    ["yPct"] = 0.9 - 0.8 * along / length
                }
            };
            var shots = new JsonArray();
            double x = 0, z = 0;
            var lie = "Tee";
            foreach (var shot in hole["shots"].AsArray())
            {
                var to = shot["to"].AsArray().Select(v => (double)v).ToArray();
                shots.Add(new JsonObject
                {
                    ["shotNumber"] = shots.Count + 1,
                    ["club"] = (string)shot["club"],
                    ["launchLie"] = lie,
                    ["launchPosition"] = Position(x, z),
                    ["total"] = Math.Round(Math.Sqrt(Math.Pow(to[0] - x, 2) + Math.Pow(to[1] - z, 2)), 1),
                    ["finalLie"] = (string)shot["lie"],
                    ["finalPosition"] = Position(to[0], to[1]),
                    ["shotResult"] = "Normal",
                    ["shotsToAdd"] = 0
                });
                (x, z, lie) = (to[0], to[1], (string)shot["lie"]);
            }

            var putts = (int)hole["putts"];
            var toGreen = shots.Count;
            if (putts > 0)
            {
                shots.Add(new JsonObject
                {
                    ["shotNumber"] = shots.Count + 1,
                    ["club"] = "Putter",
                    ["launchLie"] = lie,
                    ["launchPosition"] = Position(x, z),
                    ["total"] = Math.Round(Math.Sqrt(Math.Pow(length - x, 2) + z * z), 1),
                    ["finalLie"] = "Hole",
                    ["finalPosition"] = Position(length, 0),
                    ["shotResult"] = "PuttAuto",
                    ["shotsToAdd"] = putts
                });
            }
            else
            {
                shots.Last()["shotResult"] = "HoleOut";
            }

            var gross = toGreen + putts;
            var rank = byIndex.IndexOf(hole);
            var hcpStrokes = courseHcp / holes.Count + (rank < courseHcp % holes.Count ? 1 : 0);
            return new JsonObject
            {
                ["holeNumber"] = i + 1,
                ["player"] = new JsonObject { ["id"] = player?.Sub, ["name"] = $"{player?.GivenName} {player?.FamilyName}" },
                ["isPlayed"] = true,
                ["distance"] = length,
                ["par"] = par,
                ["strokeIndex"] = (int)hole["strokeIndex"],
                ["grossScore"] = gross,
                ["netScore"] = gross - hcpStrokes,
                ["stablefordPoint"] = Math.Max(0, par + hcpStrokes + 2 - gross),
                ["hcpStrokes"] = hcpStrokes,
                ["putts"] = putts,
                ["greenInRegulation"] = lie == "Green" && toGreen <= par - 2,
                ["mulligans"] = 0,
                ["shots"] = shots,
                ["image"] = new JsonObject { ["url"] = image, ["width"] = HoleImageWidth, ["height"] = HoleImageHeight },
                ["pinPosition"] = Position(length, 0)
            };
        }).ToList();

        int Sum(string key) => scored.Sum(h => (int)h[key]);
        var coursePar = Sum("par");
        var drives = scored.Where(h => (int)h["par"] > 3).Select(h => h["shots"][0]).ToList();
        var course = new JsonObject { ["displayName"] = (string)round["course"], ["image"] = new JsonObject { ["url"] = image } };
        return new JsonObject
        {
            ["id"] = (string)round["id"],
            ["kind"] = "CoursePlay",
            ["holes"] = new JsonArray(scored.ToArray()),
            ["course"] = course,
            ["gameSettings"] = new JsonObject { ["gameScore"] = (string)round["gameScore"], ["teamSize"] = 1, ["holes"] = holes.Count },
            ["otherPlayersScorecards"] = new JsonArray(),
            ["numberOfHolesToPlay"] = holes.Count,
            ["thruHole"] = holes.Count,
            ["numberOfHolesPlayed"] = holes.Count,
            ["isCompleted"] = true,
            ["par"] = coursePar,
            ["grossScore"] = Sum("grossScore"),
            ["netScore"] = Sum("netScore"),
            ["stablefordPoints"] = Sum("stablefordPoint"),
            ["toPar"] = Sum("grossScore") - coursePar,
            ["netToPar"] = Sum("netScore") - coursePar,
            ["stablefordToPar"] = Sum("stablefordPoint") - 2 * holes.Count,
            ["finishedAt"] = round["time"].DeepClone(),
            ["createdAt"] = round["time"].DeepClone(),
            ["player"] = new JsonObject { ["id"] = player?.Sub, ["name"] = $"{player?.GivenName} {player?.FamilyName}", ["hcp"] = player?.Hcp, ["courseHcp"] = courseHcp },
            ["stat"] = new JsonObject
            {
                ["driveTotal"] = drives.Sum(d => (double)d["total"]),
                ["driveCount"] = drives.Count,
                ["driveMax"] = drives.Max(d => (double)d["total"]),
                ["driveAverage"] = Math.Round(drives.Average(d => (double)d["total"]), 1),
                ["fairwayHitFairway"] = drives.Count(d => (string)d["finalLie"] == "Fairway"),
                ["fairwayHitLeft"] = drives.Count(d => (string)d["finalLie"] != "Fairway" && (double)d["finalPosition"]["z"] < 0),
                ["fairwayHitRight"] = drives.Count(d => (string)d["finalLie"] != "Fairway" && (double)d["finalPosition"]["z"] >= 0),
                ["greenInRegulation"] = scored.Count(h => (bool)h["greenInRegulation"])
            }
        };
    }

    /// <summary>
    /// A round's line in the profile stats: its gross scores per par, its drive and green stats.
    /// </summary>
    public static JsonObject RoundStat(JsonObject scorecard)
    {
        var stat = new JsonObject
        {
            ["stat"] = scorecard["stat"].DeepClone(),
            ["course"] = new JsonObject { ["displayName"] = (string)scorecard["course"]["displayName"] },
            ["numberOfHolesPlayed"] = scorecard["numberOfHolesPlayed"].DeepClone(),
            ["createdAt"] = scorecard["createdAt"].DeepClone()
        };
        foreach (var par in new[] { 3, 4, 5 })
        {
            var holes = scorecard["holes"].AsArray().Where(h => (int)h["par"] == par).ToList();
            stat[$"par{par}GrossScore"] = holes.Sum(h => (int)h["grossScore"]);
            stat[$"par{par}Count"] = holes.Count;
        }

        return stat;
    }

    /// <summary>
    /// A test's targets with their strokes and their scores as the test scored them; the distance from
    /// the pin is the landing point's distance from the target, in the test's unit (m or yds); a
    /// target's score is its strokes' mean, its consistency the spread (standard deviation) of their
    /// carries.
    /// </summary>
    private static JsonObject TestResult(State state, JsonObject test)
    {
        var unit = (string)test["unit"];
        var perMetre = unit == "yds" ? 1.0936133 : 1;
        var index = 0;
        return new JsonObject
        {
            ["estimatedHcp"] = test["estimatedHcp"].DeepClone(),
            ["time"] = test["time"].DeepClone(),
            ["targets"] = new JsonArray(test["targets"].AsArray().Select(target =>
            {
                var type = (string)target["type"];
                var distance = (int)target["distance"];
                var strokes = target["strokes"].AsArray().Select(s =>
                {
                    var stroke = Stroke(state, test, s, index++);
                    var carry = (double)stroke["measurement"]["carry"] * perMetre;
                    var side = (double)stroke["measurement"]["carrySide"] * perMetre;
                    return new JsonObject
                    {
                        ["score"] = (int)s["score"],
                        ["distanceFromPin"] = type == "Drive" ? null : Math.Round(Math.Sqrt(Math.Pow(carry - distance, 2) + side * side), 1),
                        ["stroke"] = stroke
                    };
                }).ToList();
                var carries = strokes.Select(s => (double)s["stroke"]["measurement"]["carry"] * perMetre).ToList();
                return (JsonNode)new JsonObject
                {
                    ["id"] = Guid.NewGuid().ToString(),
                    ["definition"] = type == "Drive" ? type : $"{distance} {unit}",
                    ["type"] = type,
                    ["unit"] = unit,
                    ["distance"] = distance,
                    ["distance2"] = 0,
                    ["score"] = Math.Round(strokes.Average(s => (int)s["score"]), 1),
                    ["consistency"] = Math.Round(Math.Sqrt(carries.Average(c => Math.Pow(c - carries.Average(), 2))), 1),
                    ["strokes"] = new JsonArray(strokes.ToArray())
                };
            }).ToArray())
        };
    }

    /// <summary>
    /// A stroke of the activity with the activity's ball, measured from its seeded ball launch and club
    /// speed, a minute after the one before.
    /// </summary>
    private static JsonObject Stroke(State state, JsonObject activity, JsonNode seeded, int index)
    {
        var launch = Shot.FromRequest(new JsonObject { ["simulateBallLaunch"] = seeded.DeepClone() }, null, null);
        var id = Guid.NewGuid();
        var time = ((DateTimeOffset)activity["time"]).AddMinutes(index);
        var measurement = Shot.Measurement(launch, id, time, null);
        measurement["clubSpeed"] = (double)seeded["clubSpeed"];
        measurement["smashFactor"] = Math.Round(launch.BallSpeed / (double)seeded["clubSpeed"], 2);
        var player = state.FindAccount((string)activity["player"]);
        return new JsonObject
        {
            ["id"] = id.ToString(),
            ["club"] = (string)seeded["club"],
            ["time"] = time,
            ["activityId"] = (string)activity["id"],
            ["player"] = new JsonObject { ["id"] = player?.Sub, ["name"] = player?.Nickname },
            ["ball"] = (string)activity["ball"],
            ["tags"] = new JsonArray(),
            ["measurement"] = Graphql.Measurement(measurement)
        };
    }
}
