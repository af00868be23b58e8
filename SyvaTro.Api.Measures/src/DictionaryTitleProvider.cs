/*
 * Looks up titles for property names in a private copy of a string dictionary; a missing name
 * gives null, and the culture-aware lookup always throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SyvaTro.Api.Measures
{
    public class DictionaryTitleProvider : ITitleProvider
    {
        private readonly Dictionary<string, string> _dictionary;

        public DictionaryTitleProvider(IDictionary<string, string> dictionary)
        {
            // The copy means later changes to the caller's dictionary have no effect here, and it
            // uses the default key comparer.
            _dictionary = new Dictionary<string, string>(dictionary);
        }
        /// <summary>
        /// A name that is not present returns null rather than throwing; a null name makes
        /// TryGetValue throw.
        /// </summary>
        public string this[string propertyName] => _dictionary.TryGetValue(propertyName, out string value) ? value: null;

        public string TranslatedTitle(string propertyName, CultureInfo cultureInfo)
        {
            throw new NotImplementedException("look in the DictionaryTitleProvider");
        }
    }
}
