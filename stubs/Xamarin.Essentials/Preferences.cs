// Stands in for Xamarin.Essentials Preferences (the served 1.8.1 throws on this platform):
// values kept in preferences.json in the data folder (SYVATRO_DATA_DIR).
using System;
using SyvaTro.Stubs;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly JsonFileStore Store = new JsonFileStore("preferences.json");

        public static string Get(string key, string defaultValue) => Store.Get(key, defaultValue);

        public static bool Get(string key, bool defaultValue) => Store.Get(key, defaultValue);

        public static int Get(string key, int defaultValue) => Store.Get(key, defaultValue);

        public static DateTime Get(string key, DateTime defaultValue) => Store.Get(key, defaultValue);

        /// <summary>
        /// A null value removes the key, so the next read returns the caller's default.
        /// </summary>
        public static void Set(string key, string value) => Store.Set(key, value);

        public static void Set(string key, bool value) => Store.Set(key, value);

        public static void Set(string key, int value) => Store.Set(key, value);

        public static void Set(string key, DateTime value) => Store.Set(key, value);
    }
}
