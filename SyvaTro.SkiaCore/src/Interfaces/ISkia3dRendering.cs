using SyvaTro.Graphics3D.Skia;

namespace SyvaTro.SkiaCore.Interfaces
{
    /// <summary>
    /// A child drawn through the 3D scene's camera.
    /// </summary>
    public interface ISkia3dRendering : IChildRendering
    {
        void Draw(SkiaRenderer skiaRenderer);
    }
}
