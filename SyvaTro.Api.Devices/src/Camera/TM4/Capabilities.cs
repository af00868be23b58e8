/*
 * Describes what a camera supports: capturing profiles with size, frame rate and features, the
 * general settings it allows with their permitted values, its calibration model names, and limits
 * on video clip recording.
 */
namespace SyvaTro.Api.Devices.Camera.TM4
{
    public class Capabilities
    {
        public CameraCapabilities Camera { get; set; }
        public VideoClipRecording VideoClipRecording { get; set; }
    }

    public class CameraCapabilities
    {
        public Capturingprofile[] CapturingProfiles { get; set; }
        public string[] GeneralSettingsAvailable { get; set; }
        public GeneralSettingsValues GeneralSettingsValues { get; set; }
        public Calibration Calibration { get; set; }
    }

    public class Capturingprofile
    {
        public string ProfileId { get; set; }
        public string ProfileName { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int FPS { get; set; }
        public string[] Features { get; set; }
    }

    public class GeneralSettingsValues
    {
        public string[] AutoExposureMethod { get; set; }
        /// <summary>
        /// Permitted exposure bias values are integers, matching the int AutoExposureBias in
        /// GeneralCameraSettings.
        /// </summary>
        public int[] AutoExposureBias { get; set; }
    }

    public class Calibration
    {
        public string Model { get; set; }
        /// <summary>
        /// Intrinsic and Extrinsic are single strings here, unlike the parameter objects in
        /// CameraSetup's calibration.
        /// </summary>
        public string Intrinsic { get; set; }
        public string Extrinsic { get; set; }
    }

    public class VideoClipRecording
    {
        public Limits Limits { get; set; }
    }

    public class Limits
    {
        public double Preroll { get; set; }
        public double Postrecording { get; set; }
        public double ClipLength { get; set; }
    }
}
