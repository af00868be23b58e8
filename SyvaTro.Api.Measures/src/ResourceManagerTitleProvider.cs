/*
 * Looks up titles in a ResourceManager by property name. The indexer always uses en-US, and
 * TranslatedTitle uses the culture passed in.
 */
using System.Globalization;
using System.Resources;

namespace SyvaTro.Api.Measures
{
    public class ResourceManagerTitleProvider : ITitleProvider
    {
        private readonly ResourceManager _resourceManager;
        private readonly CultureInfo _default = new CultureInfo("en-US");

        public ResourceManagerTitleProvider(ResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
        }

        /// <summary>
        /// ResourceManager.GetString returns null when the key is missing.
        /// </summary>
        public string this[string propertyName] => _resourceManager.GetString(propertyName, _default);

        public string TranslatedTitle(string propertyName, CultureInfo cultureInfo)
        {
            return _resourceManager.GetString(propertyName, cultureInfo);
        }
    }
}
