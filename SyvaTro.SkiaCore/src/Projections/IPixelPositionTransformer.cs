using System.Numerics;

namespace SyvaTro.SkiaCore.Projections
{
    /// <summary>
    /// Maps a world point to a canvas pixel; returns false when the point is clipped.
    /// </summary>
    public interface IPixelPositionTransformer
    {
        bool GetPixelPosition(Vector3 point, out Vector2 pixel, bool clip = true);
    }
}
