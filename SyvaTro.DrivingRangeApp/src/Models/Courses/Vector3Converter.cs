/*
 * Converts Vector3 values to and from JSON arrays of three numbers, such as [1, 2.5, -3]; the
 * shared CourseManager serializer settings register it.
 */
using System;
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyvaTro.DrivingRangeApp.Models.Courses
{
    public class Vector3Converter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Vector3);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            // Any non-array token, including null, reads as Vector3.Zero. An array with fewer than
            // three elements throws from the indexer, and extra elements are ignored.
            if (token.Type != JTokenType.Array)
            {
                return Vector3.Zero;
            }

            var array = (JArray)token;
            return new Vector3(array[0].Value<float>(), array[1].Value<float>(), array[2].Value<float>());
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var vector = (Vector3)value;
            writer.WriteStartArray();
            writer.WriteValue(vector.X);
            writer.WriteValue(vector.Y);
            writer.WriteValue(vector.Z);
            writer.WriteEndArray();
        }
    }
}
