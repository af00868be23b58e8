/*
 * Describes a camera's configuration as a tree: capture settings with profile, exposure and
 * calibration, then snapshot settings, then video clip recording settings. Calibration splits into
 * a model name and two parameter sets, intrinsic and extrinsic, each with a definition string, a
 * creator string and raw double arrays. Every member is a settable property with no validation, so
 * array lengths and string values are whatever the source supplies.
 */
namespace SyvaTro.Api.Devices.Camera.TM4
{
    public class CameraSetup
    {
        public CameraSettings Camera { get; set; }
        public SnapshotsSettings Snapshots { get; set; }
        public VideoClipRecordingSettings VideoClipRecording { get; set; }
    }

    public class CameraSettings
    {
        public string ActiveProfile { get; set; }
        public bool IsCapturing { get; set; }
        public GeneralCameraSettings GeneralSettings { get; set; }
        public CameraCalibration Calibration { get; set; }
    }

    public class GeneralCameraSettings
    {
        public int AutoExposureBias { get; set; }
        public string AutoExposureMethod { get; set; }
        public AutoExposureRegion AutoExposureRegion { get; set; }
    }

    public class AutoExposureRegion
    {
        /// <summary>
        /// Both the center and the radius are arrays whose lengths this type does not fix.
        /// </summary>
        public double[] CenterPosition { get; set; }
        public double[] Radius { get; set; }
    }

    public class CameraCalibration
    {
        public string Model { get; set; }
        public CameraCalibrationParameters Parameters { get; set; }
    }

    public class CameraCalibrationParameters
    {
        public IntrinsicCameraCalibrationParameters Intrinsic { get; set; }
        public ExtrinsicCameraCalibrationParameters Extrinsic { get; set; }
    }

    public class IntrinsicCameraCalibrationParameters
    {
        public string Definition { get; set; }
        public string Creator { get; set; }

        public PixelSize BaseSize { get; set; }
        public double[] FocalLength { get; set; }
        public double[] PrincipalPoint { get; set; }
        public double[] DistortionParameters { get; set; }
    }

    public class ExtrinsicCameraCalibrationParameters
    {
        public string Definition { get; set; }
        public string Creator { get; set; }

        public double[] Rotation { get; set; }
        public double[] Translation { get; set; }
    }

    public class SnapshotsSettings
    {
        public bool IsEnabled { get; set; }
        /// <summary>
        /// Quality is nullable, so an absent value stays null rather than becoming zero.
        /// </summary>
        public int? Quality { get; set; }
    }

    public class VideoClipRecordingSettings
    {
        public bool IsEnabled { get; set; }
        public bool AutoTriggeredClips { get; set; }
        /// <summary>
        /// Capabilities.Limits has fields with these same names.
        /// </summary>
        public double Preroll { get; set; }
        public double Postrecording { get; set; }
        /// <summary>
        /// Frame rates here are strings, unlike the integer FPS in capturing profiles.
        /// </summary>
        public string RecordingFramerate { get; set; }
        public string PlaybackFramerate { get; set; }
        public string EncodingPreset { get; set; }
    }
}
