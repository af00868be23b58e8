/*
 * Fetches image data through the injected loader and passes the resulting stream, with an optional
 * rotation, to the base image rendering.
 */
using System.Threading.Tasks;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.SkiaCore.Skia3dRenderings;

namespace SyvaTro.AppCore.Golf.Renderings
{
    public class OnlineImageRendering : ImageRendering
    {
        private readonly IQuavitoImageLoader _imageLoader;

        public OnlineImageRendering(IQuavitoImageLoader imageLoader)
            : base()
        {
            _imageLoader = imageLoader;
        }


        public async Task LoadImageFromUrl(string url, int rotationInDegrees = 0)
        {
            // The stream is disposed when this method returns, so the base call has to finish
            // reading it first.
            using var stream = await _imageLoader.LoadImage(url);

            LoadImageFromStream(stream, rotationInDegrees);
        }

    }
}
