/*
 * A list of PlayerActivity is read through the JsonSubtypes converter, which looks at each JSON
 * object's "kind" string and creates the class registered above for that value. Three game kinds
 * (bull's eye, hit it and capture the flag) map to the one RangeGameActivity class, so only the
 * kind tells those games apart. A new activity kind needs its own KnownSubType line here, or the
 * converter will not create the matching class for it.
 */
using System;
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Gql
{
    /// <summary>
    /// An activity in the player's list. The JSON "kind" picks the class, so a list of
    /// PlayerActivity holds the concrete report types.
    /// </summary>
    [JsonConverter(typeof(JsonSubTypes.JsonSubtypes), "kind")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(SessionActivity), "SESSION")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(DynamicReportActivity), "DYNAMIC_REPORT")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(ScreencastActivity), "SCREENCAST")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(VideoActivityType), "VIDEO")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(TestActivity), "TEST")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(CombineTestActivity), "COMBINE_TEST")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(RangePracticeActivity), "RANGE_PRACTICE")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(CoursePlayActivity), "COURSE_PLAY")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(RangeFindMyDistanceActivity), "RANGE_FIND_MY_DISTANCE")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(RangeGameActivity), "RANGE_BULLS_EYE")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(RangeGameActivity), "RANGE_HIT_IT")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(RangeGameActivity), "RANGE_CAPTURE_THE_FLAG")]
    public interface PlayerActivity
    {
        /// <summary>
        /// Timestamp that every listed activity carries, whatever its concrete class.
        /// </summary>
        DateTimeOffset time { get; set; }
        /// <summary>
        /// Enum form of the same "kind" value that the converter reads to choose the class.
        /// </summary>
        ActivityKind kind { get; set; }
    }
}
