/*
 * Defines the arguments of a leaderboard record event: the Game, plus a message whose Leaderboard
 * list holds entries. Each entry names a player and has optional values alongside round and stroke
 * counts. The nullable value fields are marked so that Newtonsoft.Json skips them when they are
 * null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Games;

namespace SyvaTro.DrivingRangeApp.Models.Events.Game.Activity
{
    public class LeaderboardRecordEvent : TacPubSubEvent<LeaderboardRecordEventArgs> { }

    public class LeaderboardRecordEventArgs
    {
        public LeaderboardRecordMessage Message { get; set; }
        public Games.Game Game { get; set; }
    }

    public class LeaderboardRecordMessage
    {
        public List<LeaderboardRecordLeaderboard> Leaderboard { get; set; }
    }

    public class LeaderboardRecordLeaderboard
    {
        public LeaderboardRecordPlayer Player { get; set; }

        /// <summary>
        /// NullValueHandling.Ignore leaves this key out of serialized JSON when it is null and
        /// skips a JSON null on reading, so a missing Value1 stays null rather than 0.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? Value1 { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double? Value1PerNumberOfRounds { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double? Value1PerNumberOfStrokes { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? Value2 { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double? Value2PerNumberOfRounds { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double? Value2PerNumberOfStrokes { get; set; }
        /// <summary>
        /// These counts are plain ints with no attribute, so they are always written, and they
        /// default to 0 when the input JSON lacks them.
        /// </summary>
        public int NumberOfRounds { get; set; }
        public int NumberOfStrokes { get; set; }
        public int NumberOfStrokesPerRound { get; set; }
    }

    public class LeaderboardRecordPlayer
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsAnonymous { get; set; }

    }

}
