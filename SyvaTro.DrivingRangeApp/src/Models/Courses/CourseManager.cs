/*
 * Shared Json.NET settings for course data: compact camelCase output with null values omitted,
 * $-prefixed metadata properties treated as ordinary data, dates parsed as DateTimeOffset, and
 * Vector3 values written and read as three-number arrays.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace SyvaTro.DrivingRangeApp.Models.Courses
{
    public static class CourseManager
    {
        public static readonly JsonSerializerSettings SerializerSettings = new()
        {
            Formatting = Formatting.None,
            NullValueHandling = NullValueHandling.Ignore,
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.DateTimeOffset,
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            Converters =
            {
                new Vector3Converter()
            }
        };
    }
}
