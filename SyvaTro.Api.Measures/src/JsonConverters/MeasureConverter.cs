/*
 * Serializes Measure<,> values as a bare JSON number holding their Value. It rebuilds them through
 * their first declared constructor.
 */
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace SyvaTro.Api.Measures.JsonConverters
{
    internal class MeasureConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Type valueType = value.GetType().AsNonNullable();
            PropertyInfo property = valueType.GetTypeInfo().GetDeclaredProperty("Value");

            // The unboxing cast requires Value to be declared double; any other numeric type
            // throws InvalidCastException.
            double v = (double)property.GetValue(value);
            serializer.Serialize(writer, v);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Type target = objectType.AsNonNullable();
            // Reading as double? lets a JSON null through. For a non-nullable target it reaches
            // the constructor as a null argument, which reflection turns into 0 when that
            // parameter is a double.
            double? d = serializer.Deserialize<double?>(reader);

            if (!d.HasValue && objectType.IsNullable())
            {
                return null;
            }

            object instance = Activator.CreateInstance(target);
            ConstructorInfo constructor = target.GetTypeInfo().DeclaredConstructors.First();
            constructor.Invoke(instance, new object[] { d });

            return instance;
        }

        public override bool CanConvert(Type objectType)
        {
            return TypeExtensions.AsNonNullable(objectType).IsConstructedGeneric(typeof(Measure<,>));
        }
    }
}
