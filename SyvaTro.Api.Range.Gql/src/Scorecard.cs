/*
 * Represents a scorecard for a round: per-hole entries, course, game settings, teams, score totals
 * in several forms, statistics, and the bay and facility it is tied to. It implements Node through
 * its string id and nests further Scorecard objects for the other players, so one JSON document
 * can carry a group's cards.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SyvaTro.Api.Range.Gql
{
    public class Scorecard : Node
    {
        [JsonProperty(PropertyName = "id")]
        public string id { get; set; }

        [JsonProperty(PropertyName = "version")]
        public string version { get; set; }

        [JsonProperty(PropertyName = "kind")]
        public string kind { get; set; }

        /// <summary>
        /// holes holds ScorecardHole entries; the totals below are stored as sent and are not
        /// recomputed from these holes here.
        /// </summary>
        [JsonProperty(PropertyName = "holes")]
        public List<ScorecardHole> holes { get; set; }

        [JsonProperty(PropertyName = "course")]
        public Course course { get; set; }

        [JsonProperty(PropertyName = "gameSettings")]
        public GameSettings gameSettings { get; set; }

        [JsonProperty(PropertyName = "teams")]
        public List<TeamPlayerInfo> teams { get; set; }

        /// <summary>
        /// numberOfHolesToPlay, thruHole and numberOfHolesPlayed are separate nullable counts, and
        /// nothing here checks that they agree.
        /// </summary>
        [JsonProperty(PropertyName = "numberOfHolesToPlay")]
        public int? numberOfHolesToPlay { get; set; }

        [JsonProperty(PropertyName = "thruHole")]
        public int? thruHole { get; set; }

        [JsonProperty(PropertyName = "par")]
        public int? par { get; set; }

        [JsonProperty(PropertyName = "numberOfHolesPlayed")]
        public int? numberOfHolesPlayed { get; set; }

        [JsonProperty(PropertyName = "isCompleted")]
        public bool? isCompleted { get; set; }

        [JsonProperty(PropertyName = "grossScore")]
        public int? grossScore { get; set; }

        [JsonProperty(PropertyName = "netScore")]
        public int? netScore { get; set; }

        [JsonProperty(PropertyName = "stablefordPoints")]
        public int? stablefordPoints { get; set; }

        [JsonProperty(PropertyName = "toPar")]
        public int? toPar { get; set; }

        [JsonProperty(PropertyName = "netToPar")]
        public int? netToPar { get; set; }

        [JsonProperty(PropertyName = "stablefordToPar")]
        public int? stablefordToPar { get; set; }

        /// <summary>
        /// finishedAt and createdAt are strings, not date types, so any parsing is up to the
        /// caller.
        /// </summary>
        [JsonProperty(PropertyName = "finishedAt")]
        public string finishedAt { get; set; }

        [JsonProperty(PropertyName = "player")]
        public PlayerInfo player { get; set; }

        /// <summary>
        /// Nested cards are full Scorecard objects and can in turn hold their own
        /// otherPlayersScorecards.
        /// </summary>
        [JsonProperty(PropertyName = "otherPlayersScorecards")]
        public List<Scorecard> otherPlayersScorecards { get; set; }

        [JsonProperty(PropertyName = "stat")]
        public ScorecardStat stat { get; set; }

        [JsonProperty(PropertyName = "bay")]
        public SimulatorBay bay { get; set; }

        [JsonProperty(PropertyName = "facility")]
        public Facility facility { get; set; }

        [JsonProperty(PropertyName = "createdAt")]
        public string createdAt { get; set; }

        [JsonProperty(PropertyName = "dbId")]
        public string dbId { get; set; }
    }
}
