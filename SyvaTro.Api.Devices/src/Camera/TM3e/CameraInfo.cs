/*
 * Data contracts for the camera's HTTP and websocket replies. Metadata, CameraSnapshot and
 * CameraSettings extend CameraMessage, so each carries an Ok flag and an error message alongside
 * its own fields. Metadata bundles the capture's calibration values, image sizes, region of
 * interest, radar angles and positions; CameraClient hands it out inside image snapshots and uses
 * it for finished video clips.
 */
namespace SyvaTro.Api.Devices.Camera.TM3e
{
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using SyvaTro.Api.Data;

    public class CameraMessage
    {
        public bool Ok { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class Metadata : CameraMessage
    {
        public string MeasurementId { get; set; }
        public string CameraName { get; set; }
        public Vector3D CameraRotationVector { get; set; }
        public Vector3D CameraTranslationVector { get; set; }
        public int DownsamplingFactor { get; set; }
        public Point FocalLengthVector { get; set; }
        public Point PrincipalPoint { get; set; }
        public RadarAngle RadarLevelAngles { get; set; }
        public RadarAngle TargetRadarLevelAngles { get; set; }
        public DateTime TimeStamp { get; set; }
        public PixelSize BaseSize { get; set; }
        public PixelSize Size { get; set; }
        public Calibrationparameters CalibrationParameters { get; set; }
        /// <summary>
        /// ROI is given as integer X, Y, Width and Height.
        /// </summary>
        public ROI ROI { get; set; }
        public Vector3D LaunchRCSPosition { get; set; }
        public Vector3D TargetRCSPosition { get; set; }
        public Point DetectedBallPosition { get; set; }
        public Vector3D LaunchRCSOffset { get; set; }
        public CameraUvCoordinate PixelPosition { get; set; }
    }

    public class ROI
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class CameraSnapshot : CameraMessage
    {
        public Metadata Metadata { get; set; }
        public string Filename { get; set; }
        /// <summary>
        /// GetSnapshot downloads the JPEG bytes from this path.
        /// </summary>
        public string AbsoluteUriPath { get; set; }
    }

    public class CameraStatus
    {
        /// <summary>
        /// HasCamera is nullable, so a reply that omits it stays null rather than becoming false.
        /// </summary>
        public bool? HasCamera { get; set; }
        public string CameraType { get; set; }
        public string SerialNumber { get; set; }
        public bool IsEnabled { get; set; }
        /// <summary>
        /// The length of these arrays is not fixed by this type, so check it before indexing.
        /// </summary>
        public double[] Resolution { get; set; }
        public double[] PixelCenter { get; set; }
        public double[] Pixel2Angle { get; set; }
        public double[] Position { get; set; }
        public double[] Orientation { get; set; }
        /// <summary>
        /// CameraCalibration is a struct, so this getter returns a copy; to change a field, assign
        /// a whole new value to the property.
        /// </summary>
        public CameraCalibration CameraCalibration { get; set; }
    }

    public class CameraSettings : CameraMessage
    {
        public int ExposureBias { get; set; }
        public PixelSize Resolution { get; set; }
        public string StreamingProfile { get; set; }
        public string[] SupportedResolutions { get; set; }
    }

    /// <summary>
    /// Result of GetTargetImage: the response body as JPEG bytes, plus the two positions parsed
    /// from response headers.
    /// </summary>
    public class CameraTargetImage
    {
        public byte[] ImageData { get; set; }
        public Vector3D TargetPosition { get; set; }
        public CameraUvCoordinate PixelPosition { get; set; }
    }

    public class CameraUvCoordinate
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    /// <summary>
    /// Sent as the request body by SetTargetPosition.
    /// </summary>
    public class CameraTargetPosition
    {
        public CameraUvCoordinate PixelPosition { get; set; }
        public double TargetDistance { get; set; }
    }

    public class RadarAngle
    {
        public double Elevation { get; set; }
        public double Roll { get; set; }
    }
}
