using SyvaTro.Api.Data;

namespace SyvaTro.Api.Devices.Camera
{
    /// <summary>
    /// Maps RCS positions to positions relative to the image and back.
    /// </summary>
    public interface IProjection
    {
        bool GetPixelPosition(Vector3D rcsPosition, out Point relativeImagePosition);

        bool Get3DPosition(Point relativeImagePosition, double distance, Projection.DistanceType distanceType, out Vector3D rcsPosition);

        Metadata Metadata { get; }
    }
}
