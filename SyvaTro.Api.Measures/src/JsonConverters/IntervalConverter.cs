/*
 * Serializes Interval<,> values as a two-element JSON array [Start, End]. It rebuilds them from
 * such an array by reflection, returning null only for a nullable target.
 */
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace SyvaTro.Api.Measures.JsonConverters
{
    internal class IntervalConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Start and End are passed as objects, so the serializer handles each element by its
            // runtime type and applies whatever converter it has for that type.
            TypeInfo target = value.GetType().AsNonNullable().GetTypeInfo();
            object start = target.GetDeclaredProperty("Start").GetValue(value);
            object end = target.GetDeclaredProperty("End").GetValue(value);
            serializer.Serialize(writer, new[] { start, end });
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Type target = objectType.AsNonNullable();
            Type parameterType = target.GetTypeInfo().GetDeclaredProperty("Start").PropertyType;

            // The element type comes from Start's declared type, and End is read as that same
            // type. A JSON array with fewer than two items makes GetValue(1) throw.
            Array array = (Array)serializer.Deserialize(reader, parameterType.MakeArrayType());
            if (array == null && objectType.IsNullable())
            {
                return null;
            }

            // A default instance is created first, and then the first declared constructor is run
            // on it with (start, end). That constructor must take exactly those two arguments in
            // that order.
            object instance = Activator.CreateInstance(target);
            ConstructorInfo constructor = target.GetTypeInfo().DeclaredConstructors.First();
            constructor.Invoke(instance, new[] { array.GetValue(0), array.GetValue(1) });

            return instance;
        }

        public override bool CanConvert(Type objectType)
        {
            return TypeExtensions.AsNonNullable(objectType).IsConstructedGeneric(typeof(Interval<,>));
        }
    }
}
