/*
 * Android side of the data resolver. It supplies the disk cache, serves compiled-resource names
 * from the APK's assets or else its drawables, and opens local files through FileStore. The base
 * class decides which of these a path reaches. FromCompiledResource tries assets first and moves
 * on to drawables only when the asset is missing. Each stream is returned inside a
 * DataResolverResult tagged with how it was loaded.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Microsoft.Extensions.Logging;
using SyvaTro.AppCore.Extensions;
using SyvaTro.AppCore.Models.DataResolvers;
using SyvaTro.AppCore.Services.Interfaces;
using Application = Android.App.Application;
using File = Java.IO.File;

namespace SyvaTro.AppCore.Services
{
    public class QuavitoDataResolverService : QuavitoDataResolverServiceBase
    {
        /// <summary>
        /// Built from the application-wide context, so assets, resources and the cache folder are
        /// reached through it.
        /// </summary>
        protected Context Context { get; } = new ContextWrapper(Application.Context);

        public QuavitoDataResolverService(ILogger<QuavitoDataResolverService> logger)
        {
            Logger = logger;
        }

        protected override ILogger Logger { get; set; }

        /// <summary>
        /// Create the DiskCache
        /// </summary>
        /// <param name="configuration"></param>
        /// <returns></returns>
        protected override IDiskCache CreateDiskCache(DataResolverConfiguration configuration)
        {
            // When no path is configured, a folder under the app's cache dir is created and its
            // path is written back into the configuration. Later calls that pass the same
            // configuration object then reuse it.
            if (string.IsNullOrWhiteSpace(configuration.DiskCachePath))
            {
                // Create simple cache
                var androidCacheDir = Context.CacheDir.AbsolutePath;
                var cacheDir = Path.Combine(androidCacheDir, "FFSimpleDiskCache");

                var dir = new File(cacheDir);
                if (!dir.Exists())
                    dir.Mkdir();

                // SetReadable and SetWritable with ownerOnly false grant the permission to all
                // users, not only the owner.
                if (!dir.CanRead())
                    dir.SetReadable(true, false);

                if (!dir.CanWrite())
                    dir.SetWritable(true, false);

                configuration.DiskCachePath = cacheDir;
            }

            return new SimpleDiskCache(Logger, configuration.DiskCachePath, configuration);
        }
        
        protected override async Task<DataResolverResult> FromCompiledResource(string resourceName, CancellationToken token)
        {
            // A missing asset gives null, which lets the drawable lookup run next. Any other
            // exception from the asset read propagates.
            var returned = await FromAssets(resourceName, token).ConfigureAwait(false);
            if (returned != null)
                return returned;

            returned = await FromResources(resourceName, token).ConfigureAwait(false);
            if (returned != null)
                return returned;

            throw new FileNotFoundException(resourceName);
        }

        private async Task<DataResolverResult> FromAssets(string identifier, CancellationToken token)
        {
            // Strip leading slashes, links to root are meaningless
            //https://developer.xamarin.com/api/member/Android.Content.Res.AssetManager.Open(System.String,%20Android.Content.Res.Access)/p/System.String/
            if (Path.IsPathRooted(identifier))
                identifier = identifier.TrimStart('/');

            token.ThrowIfCancellationRequested();

            // Stays null unless the asset opened, which is how a missing asset is reported to the
            // caller.
            MemoryStream stream = null;

            try
            {
                using (var inputStream = Context.Assets.Open(identifier, global::Android.Content.Res.Access.Streaming))
                {
                    // The asset is copied into memory so the Android stream can be disposed here.
                    // The caller still gets a seekable stream, rewound to byte 0 below.
                    stream = new MemoryStream();
                    await inputStream.CopyToAsync(stream, 1024, token).ConfigureAwait(false);
                    await inputStream.FlushAsync().ConfigureAwait(false);
                    stream.Seek(0, SeekOrigin.Begin);
                }
            }
            catch (Java.IO.FileNotFoundException)
            {
                //ignore, next resolver
            }

            if (stream == null)
                return null;

            var result = new DataResolverResult(stream, LoadingResult.ApplicationBundle);
            result.SetPath(identifier);
            // Assets live inside the APK, so there is no file path to report.
            result.SetFilePath(null);
            return result;
        }

        /// <summary>
        /// Static, so every instance shares it. It maps a name to its drawable id, and 0 (no such
        /// drawable) is stored as well.
        /// </summary>
        private static ConcurrentDictionary<string, int> _resourceIdentifiersCache = new ConcurrentDictionary<string, int>();

        private Task<DataResolverResult> FromResources(string identifier, CancellationToken token)
        {

            // Drawables are looked up by bare lowercase name: "Images/Flag.png" becomes "Flag" and
            // then the drawable "flag".
            var nameWithoutExtenstion = Path.GetFileNameWithoutExtension(identifier);

            if (!_resourceIdentifiersCache.TryGetValue(nameWithoutExtenstion, out int resId))
            {
                token.ThrowIfCancellationRequested();

                //first write to drawable use all lowercase letters
                resId = Context.Resources.GetIdentifier(nameWithoutExtenstion.ToLowerInvariant(), "drawable", Context.PackageName);
                _resourceIdentifiersCache.TryAdd(nameWithoutExtenstion.ToLowerInvariant(), resId);
            }

            // GetIdentifier returns 0 when no resource matches, so 0 means not found.
            if (resId == 0)
            {
                throw new FileNotFoundException(identifier);
            }

            token.ThrowIfCancellationRequested();

            var resourceStream = Context.Resources.OpenRawResource(resId);

            if (resourceStream is null)
                throw new FileNotFoundException(identifier);

            var result = new DataResolverResult(resourceStream, LoadingResult.CompiledResource);
            result.SetPath(identifier);
            result.SetFilePath(identifier);

            return Task.FromResult(result);
        }

        protected override Task<DataResolverResult> FromFile(string identifier, CancellationToken token)
        {
            // The file's existence is checked first, so a missing file surfaces as
            // FileNotFoundException carrying the path.
            if (!FileStore.Exists(identifier))
                throw new FileNotFoundException(identifier);

            token.ThrowIfCancellationRequested();

            var inputStream = FileStore.GetInputStream(identifier, true);
            var result = new DataResolverResult(inputStream, LoadingResult.Disk);
            result.SetPath(identifier);
            result.SetFilePath(identifier);

            return Task.FromResult(result);
        }
    }
}
