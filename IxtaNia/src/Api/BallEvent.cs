/*
 * Kinds of event along a ball's flight and roll, written to JSON by name; None is the zero
 * default.
 */
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IxtaNia.Api
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BallEvent
    {
        None,
        Start,
        Apex,
        Bounce,
        Roll,
        Compute,
        Tree,
        Water,
        Stop
    }
}
