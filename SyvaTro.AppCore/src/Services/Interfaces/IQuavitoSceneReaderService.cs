/*
 * Declares an asynchronous read of a scene from a path, then of one view's image as a stream, each
 * taking an optional resolver configuration.
 */
using System.IO;
using System.Threading.Tasks;
using SyvaTro.AppCore.Models.DataResolvers;
using SyvaTro.AppCore.Models.Scenes;

namespace SyvaTro.AppCore.Services.Interfaces
{
    /// <summary>
    /// Reads scene bundles and the images of their views.
    /// </summary>
    public interface IQuavitoSceneReaderService
    {
        Task<IScene> GetScene(string path, DataResolverConfiguration configuration = null);

        Task<Stream> GetSceneView(IScene scene, IView view, DataResolverConfiguration configuration = null);

        /// <summary>
        /// Picks the view by an id string rather than by an IView taken from the scene.
        /// </summary>
        Task<Stream> GetSceneView(IScene scene, string viewId, DataResolverConfiguration configuration = null);
    }
}
