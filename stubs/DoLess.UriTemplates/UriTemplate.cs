// Stands in for DoLess.UriTemplates (not served): a URI template with bound string parameters,
// expanded by RFC 6570 (levels 1-4) through the served Std.UriTemplate package.
using System;
using System.Collections.Generic;

namespace DoLess.UriTemplates
{
    public class UriTemplate
    {
        private readonly string _template;
        private readonly Dictionary<string, object> _parameters;

        private UriTemplate(string template, bool caseInsensitiveParameterNames)
        {
            _template = template ?? throw new ArgumentNullException(nameof(template));
            _parameters = new Dictionary<string, object>(
                caseInsensitiveParameterNames ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
        }

        public static UriTemplate For(string template, bool caseInsensitiveParameterNames = false)
            => new UriTemplate(template, caseInsensitiveParameterNames);

        /// <summary>
        /// Binds a variable; a null value leaves it undefined, so the expansion drops it.
        /// </summary>
        public UriTemplate WithParameter(string name, string value)
        {
            _parameters[name] = value;
            return this;
        }

        public string ExpandToString() => Std.UriTemplate.Expand(_template, _parameters);
    }
}
