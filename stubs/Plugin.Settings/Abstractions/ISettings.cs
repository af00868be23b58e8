// Stands in for Plugin.Settings' ISettings (not served): string settings by key, grouped in named files.
namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        /// <summary>
        /// defaultValue when nothing is stored under the key in that file.
        /// </summary>
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);

        /// <summary>
        /// A null value removes the key. Returns whether the stored value changed.
        /// </summary>
        bool AddOrUpdateValue(string key, string value, string fileName = null);
    }
}
