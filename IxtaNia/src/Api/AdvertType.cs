/*
 * Placement kinds for an advert, written to JSON by name rather than by number.
 */
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IxtaNia.Api
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AdvertType
    {
        None,
        TopLeftBanner
    }
}
