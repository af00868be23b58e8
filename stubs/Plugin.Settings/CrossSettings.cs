// Stands in for Plugin.Settings' CrossSettings (not served): the settings of this user, kept as JSON
// files in the data folder (SYVATRO_DATA_DIR), one file per settings file name.
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new JsonFileSettings();
    }
}
