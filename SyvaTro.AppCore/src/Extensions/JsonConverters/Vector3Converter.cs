/*
 * Writes a Vector3 as the JSON array [x, y, z] and reads that array form back.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Numerics;

namespace SyvaTro.AppCore.Extensions.JsonConverters
{
    public class Vector3Converter : JsonConverter<Vector3>
    {    
        public override void WriteJson(JsonWriter writer, Vector3 value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            writer.WriteValue(value.X);
            writer.WriteValue(value.Y);
            writer.WriteValue(value.Z);
            writer.WriteEndArray();
        }

        public override Vector3 ReadJson(JsonReader reader, System.Type objectType, Vector3 existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);

            // A token that is not an array, such as null or an object, yields Vector3.Zero instead
            // of an error.
            if (token.Type != JTokenType.Array)
                return Vector3.Zero;

            var array = (JArray)token;
            
            // The first three array elements are read as floats; any elements after the third are
            // ignored.
            return new Vector3(
                    array[0].Value<float>(),
                    array[1].Value<float>(),
                    array[2].Value<float>());
        }
    }
}
