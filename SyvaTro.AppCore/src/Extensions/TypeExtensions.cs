/*
 * Reflection checks on delegate types.
 */
using System;

namespace SyvaTro.AppCore.Extensions
{
    public static class TypeExtensions
    {
        public static bool IsDelegate(this Type type)
        {
            return type.IsSubclassOf(typeof(System.Delegate));
        }

        public static bool IsDelegateTypeFunc(this Type delegateType)
        {
            // Checks only the name prefix "Func`", so the match depends on the type's name and not
            // on its namespace.
            return delegateType.Name.StartsWith("Func`", StringComparison.Ordinal);
        }
    }
}
