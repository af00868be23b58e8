// Stands in for Akavache's BlobCache (not served): the caches of the started application, kept as
// JSON files under the data folder (SYVATRO_DATA_DIR)/<application name>/.
using System;
using System.IO;
using System.Threading;
using SyvaTro.Stubs;

namespace Akavache
{
    public static class BlobCache
    {
        private static string _applicationName;
        private static JsonFileBlobCache _localMachine;

        public static string ApplicationName
        {
            get => _applicationName ?? throw new InvalidOperationException("Call Registrations.Start with the application name before using the cache.");
            set => _applicationName = value;
        }

        public static JsonFileBlobCache LocalMachine => LazyInitializer.EnsureInitialized(ref _localMachine,
            () => new JsonFileBlobCache(Path.Combine(JsonFileStore.DataDirectory, ApplicationName, "LocalMachine")));
    }
}
