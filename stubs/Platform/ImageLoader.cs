// Stands in for the Android image loader that the Android views register (Glide): images are downloaded once and
// kept in memory; a prefetch starts the download.
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using SyvaTro.AppCore.ImageLoading;

namespace SyvaTro.DrivingRangeApp.Platforms.Console
{
    public class ImageLoader : IQuavitoImageLoader
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly ConcurrentDictionary<string, Task<byte[]>> _images = new ConcurrentDictionary<string, Task<byte[]>>();

        /// <summary>
        /// A failed download is forgotten, so the next load tries again.
        /// </summary>
        public async Task<Stream> LoadImage(string url)
        {
            var download = _images.GetOrAdd(url, Client.GetByteArrayAsync);
            try
            {
                return new MemoryStream(await download.ConfigureAwait(false), false);
            }
            catch
            {
                _images.TryRemove(url, out _);
                throw;
            }
        }

        public void Prefetch(params string[] urls)
        {
            foreach (var url in urls)
            {
                _ = LoadImage(url).ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);
            }
        }
    }
}
