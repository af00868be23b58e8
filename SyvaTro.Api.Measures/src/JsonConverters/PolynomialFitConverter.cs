/*
 * Serializes PolynomialFit<,> values as the JSON array of their Coefficients and rebuilds them by
 * passing that array to a constructor.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;

namespace SyvaTro.Api.Measures.JsonConverters
{
    internal class PolynomialFitConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            PropertyInfo property = value.GetType().GetTypeInfo().GetDeclaredProperty("Coefficients");
            // Coefficients must be declared double[] for this cast to succeed.
            double[] coefficients = (double[])property.GetValue(value);
            serializer.Serialize(writer, coefficients);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Type target = objectType.AsNonNullable();
            double[] coefficients = serializer.Deserialize<double[]>(reader);

            if (coefficients == null && objectType.IsNullable())
            {
                return null;
            }

            // A double[] is not an object[], so Activator wraps it as one argument. For example,
            // [1.5, 0, 2] calls a constructor taking a single double[], not one with three
            // parameters.
            return Activator.CreateInstance(target, coefficients);
        }

        public override bool CanConvert(Type objectType)
        {
            return TypeExtensions.AsNonNullable(objectType).IsConstructedGeneric(typeof(PolynomialFit<,>));
        }
    }
}
