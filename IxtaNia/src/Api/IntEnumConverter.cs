/*
 * Newtonsoft converter that reads enums and nullable enums from bare JSON integers, the opposite
 * of the StringEnumConverter on the enums here. ReadJson and CanConvert both unwrap Nullable<T>
 * through IsNullableType before checking the enum type.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxtaNia.Api
{
    public class IntEnumConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var nullable = IsNullableType(objectType);
            var enumType = nullable ? Nullable.GetUnderlyingType(objectType) : objectType;
            // A JSON null is valid only for a Nullable<TEnum> target; a plain enum target throws.
            if (reader.TokenType == JsonToken.Null)
            {
                if (!nullable)
                    throw new JsonSerializationException($"Cannot convert null value to {objectType}.");
                return null;
            }
            if (reader.TokenType == JsonToken.Integer)
            {
                // Enum.ToObject accepts any integer, so a number with no named member, such as 2
                // for AmbientMode, still converts without error.
                return Enum.ToObject(enumType, reader.Value);
            }
            // Strings, floats and every other token type throw, so enum names written as JSON text
            // are rejected.
            throw new JsonSerializationException($"Unexpected token {reader.TokenType} when parsing enum.");
        }

        static bool IsNullableType(Type objectType)
        {
            return objectType.IsGenericType &&
              objectType.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        public override bool CanConvert(Type objectType)
        {
            var enumType = IsNullableType(objectType) ? Nullable.GetUnderlyingType(objectType) : objectType;
            if (!enumType.IsEnum)
                return false;
            return true;
        }
    }
}
