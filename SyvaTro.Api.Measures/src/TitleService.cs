/*
 * Resolves a display title for a property name, preferring a non-empty override set through the
 * indexer and otherwise asking each provider, in list order, for the first non-empty title.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SyvaTro.Api.Measures
{
    public class TitleService : ITitleService, ITitleProvider
    {
        public List<ITitleProvider> Providers { get; } = new List<ITitleProvider>();

        private readonly Dictionary<string, string> _overrides = new Dictionary<string, string>();

        public string this[string propertyName]
        {
            get
            {
                if (_overrides.TryGetValue(propertyName, out var text) && !string.IsNullOrEmpty(text))
                {
                    return text;
                }

                return Providers.Select(x => x[propertyName]).FirstOrDefault(x => !string.IsNullOrEmpty(x));
            }
            // Assigning null or an empty string keeps the entry, but the getter then ignores it
            // and consults the providers.
            set => _overrides[propertyName] = value;
        }

        public string TranslatedTitle(string propertyName, CultureInfo cultureInfo)
        {
            // Overrides are not consulted for translated titles; null comes back when no provider
            // has one.
            return Providers.Select(x => x.TranslatedTitle(propertyName, cultureInfo)).FirstOrDefault(x => !string.IsNullOrEmpty(x));
        }
    }
}
