/*
 * Writes a Vector2 as the JSON array [x, y] and reads that array form back.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Numerics;

namespace SyvaTro.AppCore.Extensions.JsonConverters
{
    public class Vector2Converter : JsonConverter<Vector2>
    {    
        public override void WriteJson(JsonWriter writer, Vector2 value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            writer.WriteValue(value.X);
            writer.WriteValue(value.Y);            
            writer.WriteEndArray();
        }

        public override Vector2 ReadJson(JsonReader reader, System.Type objectType, Vector2 existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);

            // A token that is not an array, such as null or an object, yields Vector2.Zero instead
            // of an error.
            if (token.Type != JTokenType.Array)
                return Vector2.Zero;

            var array = (JArray)token;
            
            // The first two array elements are read as floats; any elements after the second are
            // ignored.
            return new Vector2(
                    array[0].Value<float>(),
                    array[1].Value<float>());
        }
    }
}
