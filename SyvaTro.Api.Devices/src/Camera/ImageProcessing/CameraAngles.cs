namespace SyvaTro.Api.Devices.Camera.ImageProcessing
{
    /// <summary>Horizontal(azimuth)/Vertical(elevation) angles of the camera</summary>
    internal class CameraAngles : Angles2d
    {
    }
}
