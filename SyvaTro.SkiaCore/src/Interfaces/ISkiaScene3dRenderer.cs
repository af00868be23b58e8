namespace SyvaTro.SkiaCore.Interfaces
{
    /// <summary>
    /// A scene renderer that draws its 3D children through a camera.
    /// </summary>
    public interface ISkiaScene3dRenderer : ISkiaSceneBaseRenderer
    {
    }
}
