// Stands in for Xamarin.Essentials SecureStorage (the served 1.8.1 throws on this platform):
// values kept in secure-storage.json in the data folder (SYVATRO_DATA_DIR), apart from the preferences.
using System.Threading.Tasks;
using SyvaTro.Stubs;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private static readonly JsonFileStore Store = new JsonFileStore("secure-storage.json");

        /// <summary>
        /// Null when nothing is stored under the key.
        /// </summary>
        public static Task<string> GetAsync(string key) => Task.FromResult(Store.Get<string>(key, null));

        public static Task SetAsync(string key, string value)
        {
            Store.Set(key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key) => Store.Set<string>(key, null);
    }
}
