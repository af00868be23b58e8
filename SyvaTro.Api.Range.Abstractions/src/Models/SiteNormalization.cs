/*
 * Holds site conditions read from JSON: altitude, humidity, temperature, surface type and
 * hardness, and availability.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class SiteNormalization
    {
        /// <summary>
        /// Altitude and Temperature are whole numbers, while Humidity is a double.
        /// </summary>
        [JsonProperty("altitude")]
        public long Altitude { get; set; }

        [JsonProperty("humidity")]
        public double Humidity { get; set; }

        [JsonProperty("surfaceHardness")]
        public string SurfaceHardness { get; set; }

        [JsonProperty("surfaceType")]
        public string SurfaceType { get; set; }

        [JsonProperty("temperature")]
        public long Temperature { get; set; }

        [JsonProperty("availability")]
        public string Availability { get; set; }
    }
}
