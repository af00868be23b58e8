/*
 * Helpers on Type for Nullable<T>: IsNullable checks for a closed Nullable<>, and AsNonNullable
 * unwraps it, so int? gives int while string is returned as is.
 */
using System;

namespace SyvaTro.Api.Measures
{
    internal static class TypeExtensions
    {
        public static bool IsNullable(this Type type)
        {
            return type.IsConstructedGeneric(typeof(Nullable<>));
        }

        public static Type AsNonNullable(this Type type)
        {
            return type.IsNullable() ? type.GenericTypeArguments[0] : type;
        }

        public static bool IsConstructedGeneric(this Type type, Type genericType)
        {
            return type.IsConstructedGenericType && type.GetGenericTypeDefinition() == genericType;
        }
    }
}
