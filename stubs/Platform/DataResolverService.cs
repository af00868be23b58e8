// Stands in for the Android data resolver (SyvaTro.AppCore's QuavitoDataResolverService): compiled resources are
// files in the Assets folder beside the program, files are read from disk, and the disk cache is a
// folder in the temporary folder, as Android's is in the app's cache folder.
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SyvaTro.AppCore.Models.DataResolvers;
using SyvaTro.AppCore.Services;

namespace SyvaTro.DrivingRangeApp.Platforms.Console
{
    public class DataResolverService : QuavitoDataResolverServiceBase
    {
        public DataResolverService(ILogger<DataResolverService> logger)
        {
            Logger = logger;
        }

        protected override ILogger Logger { get; set; }

        protected override IDiskCache CreateDiskCache(DataResolverConfiguration configuration)
        {
            if (string.IsNullOrWhiteSpace(configuration.DiskCachePath))
            {
                configuration.DiskCachePath = Path.Combine(Path.GetTempPath(), "FFSimpleDiskCache");
            }

            Directory.CreateDirectory(configuration.DiskCachePath);
            return new FolderDiskCache();
        }

        protected override Task<DataResolverResult> FromCompiledResource(string resourceName, CancellationToken token)
            => Open(Path.Combine(PlatformHelperService.AssetsFolder, resourceName.TrimStart('/')), LoadingResult.ApplicationBundle, token);

        protected override Task<DataResolverResult> FromFile(string identifier, CancellationToken token)
            => Open(identifier, LoadingResult.Disk, token);

        private static Task<DataResolverResult> Open(string path, LoadingResult loadingResult, CancellationToken token)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException(path);

            token.ThrowIfCancellationRequested();
            return Task.FromResult(new DataResolverResult(File.OpenRead(path), loadingResult));
        }

        private sealed class FolderDiskCache : IDiskCache
        {
        }
    }
}
