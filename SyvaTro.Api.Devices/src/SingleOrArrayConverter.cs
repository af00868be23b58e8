/*
 * Lets a JSON value that is either a single item or an array bind to a T[] member. ReadJson wraps
 * a lone token into a one-element array, and writing defers to the serializer's normal output.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyvaTro.Api.Devices
{

        internal class SingleOrArrayConverter<T> : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                // Applies only to exactly T[], not to lists or other collection types.
                return (objectType == typeof(T[]));
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
                JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                if (token.Type == JTokenType.Array)
                {
                    return token.ToObject<T[]>();
                }
                return new[] { token.ToObject<T>() };
            }

            public override bool CanWrite => true;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                serializer.Serialize(writer, value);
            }
        }
}
