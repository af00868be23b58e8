/*
 * Serializes Vector3D<,> values as a three-element JSON array [X, Y, Z]. It rebuilds them by
 * running their first declared constructor with those elements, returning null only for a nullable
 * target.
 */
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace SyvaTro.Api.Measures.JsonConverters
{
    internal class Vector3DConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            TypeInfo target = value.GetType().AsNonNullable().GetTypeInfo();
            object x = target.GetDeclaredProperty("X").GetValue(value);
            object y = target.GetDeclaredProperty("Y").GetValue(value);
            object z = target.GetDeclaredProperty("Z").GetValue(value);
            serializer.Serialize(writer, new[] { x, y, z });
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Type target = objectType.AsNonNullable();
            // All three components are read as X's declared type, so Y and Z must share it; [1, 2,
            // 3] becomes an array of that type before the constructor sees it. An array with fewer
            // than three items makes GetValue throw.
            Type parameterType = target.GetTypeInfo().GetDeclaredProperty("X").PropertyType;

            Array array = (Array)serializer.Deserialize(reader, parameterType.MakeArrayType());
            if (array == null && objectType.IsNullable())
            {
                return null;
            }

            // The constructor is invoked on an instance that already exists, so the first declared
            // constructor must be the one taking x, y and z in that order.
            object instance = Activator.CreateInstance(target);
            ConstructorInfo constructor = target.GetTypeInfo().DeclaredConstructors.First();
            constructor.Invoke(instance, new[] { array.GetValue(0), array.GetValue(1), array.GetValue(2) });

            return instance;
        }

        public override bool CanConvert(Type objectType)
        {
            return TypeExtensions.AsNonNullable(objectType).IsConstructedGeneric(typeof(Vector3D<,>));
        }
    }
}
