using SkiaSharp;

namespace SyvaTro.SkiaCore.Interfaces
{
    /// <summary>
    /// A child drawn straight onto the scene's canvas.
    /// </summary>
    public interface ISkia2dRendering : IChildRendering
    {
        void Render(SKCanvas canvas);
    }
}
