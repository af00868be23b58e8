/*
 * Defines the JSON payloads that report a finished driving-range activity, serialized with
 * Newtonsoft.Json. An abstract base holds the fields every report shares: revision, kind, type,
 * site configuration, stroke total and kiosk flag. Each subclass overrides the kind, and most
 * override the type, with a default set when the object is constructed, then adds its own club,
 * target, distance or leaderboard data. Type defaults come from ActivityTypeId.TypeIdWithRevision
 * applied to a per-activity string.
 */
using SyvaTro.DrivingRangeApp.Constants;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.Models.Activity
{
#region ActivityData

    public abstract class ActivityDataMessage
    {
        public int ActivityDataRevision { get; set; }
        /// <summary>
        /// Virtual so each subclass can give its own default through an overriding auto-property
        /// initializer; the override's value is what gets read and serialized.
        /// </summary>
        public virtual string ActivityKind { get; set; }

        /// <summary>
        /// Game messages do not override this, so it stays null unless a caller sets it.
        /// </summary>
        public virtual string ActivityType { get; set; }

        public string SiteConfigurationId { get; set; }
        public int TotalNumberOfStrokes { get; set; }
        public bool KioskModeEnabled { get; set; }
    }

    public class ActivityDataPracticeMessage : ActivityDataMessage
    {
        public override string ActivityKind { get; set; } = "dynamic-report";

        /// <summary>
        /// Evaluated once per instance at construction, so every new message picks up whatever
        /// TypeIdWithRevision returns for this prefix at that moment.
        /// </summary>
        public override string ActivityType { get; set; } =
            ActivityTypeId.TypeIdWithRevision("urn:syvatro:dr:practice:");

        public string[] UsedClubIds { get; set; }
        public ActivityDataTarget[] UsedTargets { get; set; }
        /// <summary>
        /// With Ignore, a null value leaves the property out of the JSON entirely instead of
        /// writing it as null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? NumberOfStrokes { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ReportLink { get; set; }
    }

    public class ActivityDataProPracticeMessage : ActivityDataMessage
    {
        public override string ActivityKind { get; set; } = "Practice";
        public override string ActivityType { get; set; } = ActivityTypeId.TypeIdWithRevision("drShotAnalysis");
        /// <summary>
        /// Lists here and arrays in the practice message both serialize as JSON arrays, so the wire
        /// shape is the same.
        /// </summary>
        public List<string> UsedClubIds { get; set; }
        public List<ActivityDataTarget> UsedTargets { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? NumberOfStrokes { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ReportLink { get; set; }
    }

    public class ActivityDataFindMyDistanceMessage : ActivityDataMessage
    {
        public override string ActivityKind { get; set; } = "Practice";

        public override string ActivityType { get; set; } =
            ActivityTypeId.TypeIdWithRevision("urn:syvatro:dr:find-my-distance:");

        public string Source { get; set; }
        public string[] UsedClubIds { get; set; }
        public ActivityDataTarget[] UsedTargets { get; set; }
        /// <summary>
        /// Serialized as a JSON object whose values are arrays of numbers.
        /// </summary>
        public Dictionary<string, List<double>> StrokesDistancesPerClub { get; set; }
    }

    public class ActivityDataGameMessage : ActivityDataMessage
    {
        public override string ActivityKind { get; set; } = "Game";
        public ActivityDataLeaderBoard[] LeaderBoard { get; set; }
        public int TotalNumberOfRounds { get; set; }
        public int TotalNumberOfStrokesPerRound { get; set; }
        public bool IsTotalGame { get; set; }
        public bool DidEndInTie { get; set; }
        public string[] WinnerIds { get; set; }
        public ActivityDataBayWinner[] BayWinners { get; set; }
    }

#endregion ActivityData

    public class ActivityDataTarget
    {
        public string Id { get; set; }
        /// <summary>
        /// The array length is not checked here; consumers decide how many coordinates it holds.
        /// </summary>
        public double[] SiteLocation { get; set; }
    }

    public class ActivityDataBayWinner
    {
        public string PlayerId { get; set; }
        public string BayId { get; set; }
    }
}
