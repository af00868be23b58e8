/*
 * Reads a field or property value by exact, case-sensitive name through runtime reflection, which
 * also lists non-public members. It returns null when no member of that name exists.
 */
using System.Linq;
using System.Reflection;

namespace SyvaTro.Api.Devices
{
    internal static class ReflectionHelper
    {
        public static object GetFieldValue(this object obj, string fieldName)
        {
            return obj.GetType()
                .GetRuntimeFields()
                .Where(x => x.Name == fieldName)
                .Select(x => x.GetValue(obj))
                .FirstOrDefault();
        }

        public static object GetPropertyValue(this object obj, string propertyName)
        {
            return obj.GetType()
                .GetRuntimeProperties()
                .Where(x => x.Name == propertyName)
                .Select(x => x.GetValue(obj))
                .FirstOrDefault();
        }
    }
}
