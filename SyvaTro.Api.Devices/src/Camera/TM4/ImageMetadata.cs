/*
 * Metadata attached to camera images and video clips: capture profile, calibration, actual size,
 * timestamp and projection angles. VideoMetadata adds clip duration, trigger offset, trigger frame
 * index and recorded and playback frame rates. ProjectionAngles is read through
 * ProjectionAnglesConverter, so it accepts either an object or a numeric array.
 */
namespace SyvaTro.Api.Devices.Camera.TM4
{
    using System;
    using Newtonsoft.Json;

    public class ImageCalibration
    {
        public string Model { get; set; }
        public ImageCalibrationParameters Parameters { get; set; }
    }

    public class ImageCalibrationParameters
    {
        /// <summary>
        /// Creator is an array here but a single string in CameraSetup's calibration parameters.
        /// </summary>
        public string[] Creator { get; set; }

        /// <summary>Width, Height</summary>
        public double[] FocalLength { get; set; }

        /// <summary>PixelX, PixelY</summary>
        public double[] PrincipalPoint { get; set; }

        public double[] DistortionParameters { get; set; }

        public double[] Rotation { get; set; }
        public double[] Translation { get; set; }
    }

    public class ImageMetadata
    {
        public string CameraCaptureProfile { get; set; }
        public ImageCalibration CameraCalibration { get; set; }

        public PixelSize ActualSize { get; set; }

        public DateTime Timestamp { get; set; }

        /// <summary>
        /// When read from an array, element 0 becomes Vertical and element 1 becomes Horizontal.
        /// </summary>
        [JsonConverter(typeof(ProjectionAnglesConverter))]
        // json is a [] for a predicted position, but is only given in vert/horz
        public ProjectionAngles ProjectionAngles { get; set; }
    }

    public class ProjectionAngles
    {
        public double Vertical { get; set; }
        public double Horizontal { get; set; }
    }

    public class VideoMetadata : ImageMetadata
    {
        public VideoClipInfo VideoClip { get; set; }
    }

    public class VideoClipInfo
    {
        /// <summary>Clip length, in sec.</summary>
        public float Duration { get; set; }

        /// <summary>Realtime offset, in sec, to when video is recorded</summary>
        public float TriggerOffset { get; set; }

        /// <summary>Recorded framerate</summary>
        public int RecordedFPS { get; set; }

        public int TriggerFrameIndex { get; set; }

        /// <summary>Playback framerate</summary>
        public int PlaybackFPS { get; set; }
    }
}
