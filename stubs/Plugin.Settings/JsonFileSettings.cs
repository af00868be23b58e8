// Stands in for Plugin.Settings' platform implementation (not served): each settings file name is a
// JSON file in the data folder (SYVATRO_DATA_DIR); no name means settings.json.
using Plugin.Settings.Abstractions;
using SyvaTro.Stubs;

namespace Plugin.Settings
{
    internal sealed class JsonFileSettings : ISettings
    {
        public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
            => Store(fileName).Get(key, defaultValue);

        public bool AddOrUpdateValue(string key, string value, string fileName = null)
            => Store(fileName).Set(key, value);

        private static JsonFileStore Store(string fileName)
            => new JsonFileStore(string.IsNullOrEmpty(fileName) ? "settings.json" : $"settings.{fileName}.json");
    }
}
