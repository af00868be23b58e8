/*
 * Ambient lighting modes, written to JSON by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IxtaNia.Api
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AmbientMode
    {
        Skybox,
        Trilight,
        /// <summary>
        /// Flat is set to 3, so Custom becomes 4 and no member has the value 2.
        /// </summary>
        Flat = 3,
        Custom
    }
}
