using System.IO;
using System.Threading.Tasks;

namespace SyvaTro.AppCore.ImageLoading
{
    /// <summary>
    /// Loads images by url; the platform registers it.
    /// </summary>
    public interface IQuavitoImageLoader
    {
        Task<Stream> LoadImage(string url);

        void Prefetch(params string[] urls);
    }
}
