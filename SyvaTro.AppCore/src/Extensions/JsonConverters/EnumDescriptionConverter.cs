using System;
using System.ComponentModel;
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyvaTro.AppCore.Extensions.JsonConverters
{
    /// <summary>
    /// Custom Json deserializer for Enums with a Description attribute defined
    /// T defines what the serialized attribute string should look like, for example
    /// var attributeParser = new EnumDescriptionConverter[AttributeNames];
    /// var settings = new JsonSerializerSettings() { Converters = { attributeParser } };
    /// var attributes = JsonConvert.DeserializeObject[ShapeAttributes](attributesJson, settings);
    /// where the target deserialize object would look something like this: public List[AttributeNames] AllowedAttributes {get; set;}
    /// the class and enum definitions look like this:
    /// public enum AttributeNames
    /// {
    ///    [Description("VideoTimeline")]
    ///    VideoTimeline,
    ///    [Description("FreezeSpeed")]
    ///    FreezeSpeed,
    ///    [Description("TimelineBookmarks")]        
    ///    TimelineBookmarks,
    /// }
    /// </summary>
    public class EnumDescriptionConverter<TEnum> : JsonConverter<TEnum> where TEnum : System.Enum
    {
        public override void WriteJson(JsonWriter writer, TEnum value, JsonSerializer serializer)
        {
            // Writes the description, or the member name when there is none, so ReadJson can map
            // it back.
            string description = EnumExtensions.GetDescription(value);
            writer.WriteValue(description);
        }

        public override TEnum ReadJson(JsonReader reader, Type objectType, TEnum existingValue, bool hasExistingValue, JsonSerializer serializer)
        {   
            // A non-string token, such as a number, reads as null and yields default(TEnum).
            return EnumExtensions.GetValueFromDescription<TEnum>(reader.Value as string);
        }
    }
}
