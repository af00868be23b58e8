// Stands in for Akavache's BlobCache (not served): the caches of the started application, kept as
// JSON files under the data folder (SYVATRO_DATA_DIR)/<application name>/.
using System;
using System.Collections.Concurrent;
using System.IO;
using SyvaTro.Stubs;

namespace Akavache
{
    public static class BlobCache
    {
        private static string _applicationName;
        private static readonly ConcurrentDictionary<string, JsonFileBlobCache> LocalMachineByFolder = new ConcurrentDictionary<string, JsonFileBlobCache>();

        public static string ApplicationName
        {
            get => _applicationName ?? throw new InvalidOperationException("Call Registrations.Start with the application name before using the cache.");
            set => _applicationName = value;
        }

        /// <summary>
        /// One cache for each data folder, made at its first use.
        /// </summary>
        public static JsonFileBlobCache LocalMachine => LocalMachineByFolder.GetOrAdd(
            Path.Combine(JsonFileStore.DataDirectory, ApplicationName, "LocalMachine"), directory => new JsonFileBlobCache(directory));
    }
}
