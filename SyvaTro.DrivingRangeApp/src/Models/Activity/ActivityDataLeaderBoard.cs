/*
 * Defines the data for one leaderboard row serialized with Newtonsoft.Json: rank text, sort order,
 * round and stroke counts, the player, winner flags, optional scoring values with per-round and
 * per-stroke companions, and tags. Nullable members marked to ignore nulls are left out of the
 * JSON when unset, so consumers must read a missing key as no value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SyvaTro.DrivingRangeApp.Models.Activity
{
    public class ActivityDataLeaderBoard
    {
        public string Position { get; set; }

        public int SortOrder { get; set; }

        public int NumberOfRounds { get; set; }

        public int NumberOfStrokes { get; set; }

        public int NumberOfStrokesPerRound { get; set; }

        public ActivityDataPlayer Player { get; set; }

        public bool Winner { get; set; }

        public bool BayWinner { get; set; }

        /// <summary>
        /// Integer score with double-typed per-round and per-stroke companions; this class does not
        /// compute those from NumberOfRounds or NumberOfStrokes, so whoever fills it must keep them
        /// consistent.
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
        /// Tie values follow the same pattern of one integer plus two doubles as Value1 and Value2,
        /// and are likewise omitted from JSON when null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? TieValue1 { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double? TieValue1PerNumberOfRounds { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double? TieValue1PerNumberOfStrokes { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? TieValue2 { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double? TieValue2PerNumberOfRounds { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double? TieValue2PerNumberOfStrokes { get; set; }

        /// <summary>
        /// A null Tags list is left out of the JSON, while an empty list still serializes as [].
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IList<LeaderboardRecordTag> Tags { get; set; }
    }

    /// <summary>
    /// A tag attached to a leaderboard row, carried as three plain strings.
    /// </summary>
    public class LeaderboardRecordTag
    {
        public string Id { get; set; }

        public string Type { get; set; }

        public string Name { get; set; }
    }
}
