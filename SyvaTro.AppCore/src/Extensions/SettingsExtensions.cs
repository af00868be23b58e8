/*
 * Saves and loads any object in an ISettings store as a JSON string under a key, optionally in a
 * named file.
 */
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace SyvaTro.AppCore.Extensions
{
    public static class SettingsExtensions
    {
        public static T GetObject<T>(this ISettings settings, string key, T defaultValue = default, string fileName = null)
        {
            var value = settings.GetValueOrDefault(key, null, fileName);

            // A missing key returns defaultValue; a stored value is always deserialized, so a
            // stored JSON null yields null or default rather than defaultValue.
            if (value != null)
                return JsonConvert.DeserializeObject<T>(value);

            return defaultValue;
        }

        public static bool AddOrUpdateObject<T>(this ISettings settings, string key, T value, string fileName = null)
        {
            var json = JsonConvert.SerializeObject(value);

            return settings.AddOrUpdateValue(key, json, fileName);
        }
    }
}
