/*
 * A JSON.NET converter that reads any value it handles as T, so a property declared as an
 * interface or base type can be filled with the concrete class. Writing uses the serializer's
 * normal output.
 */
using Newtonsoft.Json;

namespace SyvaTro.AppCore.Extensions.JsonConverters
{
    public class ConcreteConverter<T> : JsonConverter
    {
        /// <summary>
        /// Returns true for every type, so whatever the converter is attached to is read as T.
        /// </summary>
        public override bool CanConvert(System.Type objectType)
        {
            return true;
        }

        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            return serializer.Deserialize<T>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
