namespace SyvaTro.Api.Devices.Services
{
    using System;
    using Camera.Network;

    /// <summary>
    /// Holds the camera's message contracts. Each MessageType is ServiceType plus a suffix, for
    /// example ServiceType + "/VideoRecorded".
    /// </summary>
    public static class CameraService
    {
        public const string ServiceType = "urn:syvatrogolf-com:SyvaTro:Camera:1";

        public class RecordingStatusMessage
        {
            public const string MessageType = CameraService.ServiceType + "/RecordingStatus";

            /// <summary>
            /// Compare this against the RecordingState constants below. Because it is a plain
            /// string, any value the sender picks deserializes without error.
            /// </summary>
            public string RecordingState { get; set; }
        }

        /// <summary>
        /// Triggered when the camera detects an impact.
        /// </summary>
        public class VideoTriggeredMessage
        {
            public const string MessageType = CameraService.ServiceType + "/VideoTriggered";

            public Guid MeasurementId { get; set; }

        }

        public class VideoRecordedMessage
        {
            public const string MessageType = CameraService.ServiceType + "/VideoRecorded";

            /// <summary>
            /// The same MeasurementId field appears in the triggered, recorded and failed messages,
            /// so a receiver can match them to one shot.
            /// </summary>
            public Guid MeasurementId { get; set; }

            public Uri Location { get; set; }

            public Uri ThumbnailLocation { get; set; }

            /// <summary>
            /// The moment in time where the ball is hit. The video should center on this moment, rather use this than the video probing time stamp.
            /// </summary>
            public DateTimeOffset ImpactTime { get; set; }

            /// <summary>
            /// Offset in milliseconds from the start of the file to find the impact frame (could be 0 if the user enabled recording after impact).
            /// </summary>
            public double ImpactOffset { get; set; }

            public double FrameRate { get; set; }

            public double SpeedFactor { get; set; }
        }

        public class VideoFailedMessage
        {
            public const string MessageType = CameraService.ServiceType + "/VideoFailed";

            public Guid MeasurementId { get; set; }

            public string ErrorMessage { get; set; }
        }

        public class RecordVideoCommand
        {
            /// <summary>
            /// Unlike the other types here, this one is a command sent to the camera, not a report
            /// from it.
            /// </summary>
            public const string MessageType = CameraService.ServiceType + "/RecordVideo";

            /// <summary>
            /// The ball impact time where the video will be centered
            /// </summary>
            public DateTimeOffset ImpactTime { get; set; }
        }

        public class SettingsChangedMessage
        {
            public const string MessageType = CameraService.ServiceType + "/SettingsChanged";

            public CameraSetup Setup { get; set; }
        }

        /// <summary>
        /// These are plain strings compared with ordinary case-sensitive equality. They travel in
        /// RecordingStatusMessage.RecordingState.
        /// </summary>
        public static class RecordingState
        {
            public const string NotReady = "NotReady";

            public const string Ready = "Ready";

            public const string Starting = "Starting";

            public const string Recording = "Recording";

            public const string Stopping = "Stopping";
        }
    }
}
