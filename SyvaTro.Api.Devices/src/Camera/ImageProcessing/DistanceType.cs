namespace SyvaTro.Api.Devices.Camera.ImageProcessing
{
    /// <summary>
    /// What a known distance measures: range from the radar, one RCS axis, or range from the
    /// camera. Same member order as Projection.DistanceType.
    /// </summary>
    internal enum DistanceType
    {
        Range, X, Y, Z, CameraRange
    }
}
