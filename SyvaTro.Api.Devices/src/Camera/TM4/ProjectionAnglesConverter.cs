/*
 * Lets ProjectionAngles be read from JSON written either as an object or as an array of numbers.
 */
namespace SyvaTro.Api.Devices.Camera.TM4
{
    using System;
    using Newtonsoft.Json;

    public class ProjectionAnglesConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writing hands the value straight back to the serializer.
            serializer.Serialize(writer, value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // An array maps element 0 to Vertical and element 1 to Horizontal, so [2.5, -1.0]
            // gives Vertical 2.5 and Horizontal -1.0; any further elements are ignored.
            if (reader.TokenType == JsonToken.StartArray)
            {
                var arr = serializer.Deserialize(reader, typeof(double[])) as double[];
                return new ProjectionAngles
                {
                    Vertical = arr[0],
                    Horizontal = arr[1],
                };
            }

            // Any other token, such as an object, falls back to normal deserialization of the
            // requested type.
            return serializer.Deserialize(reader, objectType);
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ProjectionAngles);
        }
    }
}
