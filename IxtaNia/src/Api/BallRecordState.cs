/*
 * Recording state of a ball's shots, written to JSON by name; None is the zero default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IxtaNia.Api
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BallRecordState
    {
        None,
        Recording,
        Playing
    }
}
