/*
 * Shares one set of Newtonsoft.Json settings through string extension helpers. Serialization omits
 * null properties, writes ISO dates, converts date times to UTC and emits compact JSON.
 */
using System.Net.Http;
using Newtonsoft.Json;

namespace SyvaTro.Api.Devices
{
    public static class Serialization
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
            Formatting = Formatting.None
        };

        public static T DeserializeAs<T>(this string json) => JsonConvert.DeserializeObject<T>(json, Settings);

        public static string ToJson<T>(this T obj) => JsonConvert.SerializeObject(obj, Settings);
    }
}
