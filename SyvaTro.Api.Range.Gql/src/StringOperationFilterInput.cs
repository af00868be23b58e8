/*
 * Holds a string filter that can be combined through nested and and or lists, and turns itself
 * into a dynamic object holding only the properties that are set.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Dynamic;
using System.Reflection;
using SyvaTro.Api.Range.Gql;

namespace SyvaTro.Api.Range.Gql
{
    public class StringOperationFilterInput
    {
        public List<StringOperationFilterInput> and { get; set; }
        public List<StringOperationFilterInput> or { get; set; }
        public string eq { get; set; }
        public string neq { get; set; }
        public string contains { get; set; }
        public string ncontains { get; set; }
        public List<string> @in { get; set; }
        public List<string> nin { get; set; }
        public string startsWith { get; set; }
        public string nstartsWith { get; set; }
        public string endsWith { get; set; }
        public string nendsWith { get; set; }


        /// <summary>
        /// Reflects over every public instance property of the runtime type and copies a property
        /// when it has JsonRequired, which none here do, or when its value differs from the
        /// default.
        /// </summary>
        public object GetInputObject()
        {
            IDictionary<string, object> inputObject = new ExpandoObject();

            var props = this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var prop in props)
            {
                var propValue = prop.GetValue(this);
                var defaultValue = prop.PropertyType.IsValueType ? Activator.CreateInstance(prop.PropertyType) : null;
                var hasRequireProperty = prop.GetCustomAttributes(typeof(Newtonsoft.Json.JsonRequiredAttribute), false).Count() > 0;

                // Every property here is a reference type, so the default is null and any non-null
                // value is kept, even an empty string or an empty list.
                if (hasRequireProperty || propValue != defaultValue)
                {
                    // Keys are C# property names, so @in becomes in; nested and and or filters are
                    // stored as they are, without being converted.
                    inputObject[prop.Name] = propValue;
                }
            }

            return inputObject;
        }
    }
}
