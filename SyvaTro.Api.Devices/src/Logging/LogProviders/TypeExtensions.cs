#if NETSTANDARD
namespace SyvaTro.Api.Devices.Logging.LogProviders
{
    using System;
    using System.Reflection;
#if NETSTANDARD1_3 || NETSTANDARD2_0
#endif

    internal static class TypeExtensions
    {
#if NETSTANDARD1_3 || NETSTANDARD2_0
        internal static ConstructorInfo GetConstructorPortable(this Type type, params Type[] types)
        {
            return type.GetConstructor(types);
        }

        internal static MethodInfo GetMethod(this Type type, string name, params Type[] types)
        {
            return type.GetMethod(name, types);
        }
#else
        internal static ConstructorInfo GetConstructorPortable(this Type type, params Type[] types)
        {
            return type.GetTypeInfo().GetConstructor(types);
        }

        internal static MethodInfo GetMethod(this Type type, string name, params Type[] types)
        {
            return type.GetTypeInfo().GetMethod(name, types);
        }
#endif
    }
}
#endif
