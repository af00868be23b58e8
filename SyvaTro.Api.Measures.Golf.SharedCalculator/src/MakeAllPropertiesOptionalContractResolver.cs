/*
 * Json.NET contract resolver that sets Required.Default on every property of type T, so JSON for T
 * may leave out properties that would otherwise be required.
 */
#region

using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

#endregion

namespace SyvaTro.Api.Measures.Golf.SharedCalculator
{
    public class MakeAllPropertiesOptionalContractResolver<T> : DefaultContractResolver
    {
        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            // Only the exact type T is relaxed. Derived types and nested property types keep their
            // normal contracts from the base resolver.
            if (type == typeof(T))
            {
                var props = base.CreateProperties(type, memberSerialization);

                foreach (var prop in props)
                {
                    prop.Required = Required.Default;
                }
                return props;
            }
            
            return base.CreateProperties(type, memberSerialization);
        }
    }
}
