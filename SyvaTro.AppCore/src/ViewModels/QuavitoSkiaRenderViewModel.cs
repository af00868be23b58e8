/*
 * Provides an obsolete alias of the 3D render view model. Both constructors forward to the base,
 * and the single-argument one always supplies a fresh SkiaScene3dRenderer, the same result the
 * base reaches with a null renderer.
 */
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.SkiaCore.Skia3dRenderings;

namespace SyvaTro.AppCore.ViewModels
{
    /// <summary>
    /// Kept only for compatibility; it adds nothing to QuavitoSkia3dRenderViewModel.
    /// </summary>
    [System.Obsolete("Please switch to QuavitoSkia3dRenderViewModel")]
    public class QuavitoSkiaRenderViewModel : QuavitoSkia3dRenderViewModel
    {
        public QuavitoSkiaRenderViewModel(IQuavitoSceneReaderService sceneReaderService, SkiaScene3dRenderer skiaScene3dRenderer = null)
            : base(sceneReaderService, skiaScene3dRenderer)
        {
        }

        public QuavitoSkiaRenderViewModel(IQuavitoSceneReaderService sceneReaderService)
            : base(sceneReaderService, new SkiaScene3dRenderer())
        {
        }
    }
}
