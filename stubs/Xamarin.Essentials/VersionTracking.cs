// Stands in for Xamarin.Essentials VersionTracking (the served 1.8.1 throws on this platform): the
// versions of the entry assembly that were launched, kept in version-tracking.json in the data folder.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using SyvaTro.Stubs;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        private const string VersionsKey = "Versions";
        private static readonly JsonFileStore Store = new JsonFileStore("version-tracking.json");

        /// <summary>
        /// Read once for each data folder, at its first use in this run, so the flags keep their
        /// values after Track.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string[]> PreviousVersionsByFolder = new ConcurrentDictionary<string, string[]>();

        private static string[] PreviousVersions =>
            PreviousVersionsByFolder.GetOrAdd(JsonFileStore.DataDirectory, _ => Store.Get(VersionsKey, Array.Empty<string>()));

        private static string CurrentVersion =>
            Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "0.0.0.0";

        public static bool IsFirstLaunchEver => PreviousVersions.Length == 0;

        public static bool IsFirstLaunchForCurrentVersion => !PreviousVersions.Contains(CurrentVersion);

        /// <summary>
        /// Records this run's version for the next launches.
        /// </summary>
        public static void Track()
        {
            if (IsFirstLaunchForCurrentVersion)
            {
                Store.Set(VersionsKey, PreviousVersions.Append(CurrentVersion).ToArray());
            }
        }
    }
}
