/*
 * Plain data holders for a networked camera: the frame rates it supports, its identity, memory and
 * battery readings, and a recording configuration to apply.
 */
namespace SyvaTro.Api.Devices.Camera.Network
{
    public class CameraCapabilities
    {
        public double[] Framerates { get; set; }
    }

    public class CameraInfo
    {
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string OSVersion { get; set; }
        public string Software { get; set; }
        public string ServiceId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// The memory figures are unsigned 64-bit values, so they cannot be negative.
        /// </summary>
        public ulong TotalMemory { get; set; }

        public ulong FreeMemory { get; set; }

        public float BatteryLevel { get; set; }

        public string BatteryState { get; set; }
    }

    /// <summary>Contains information about a camera configuration setup.</summary>
    public struct CameraSetup
    {
        /// <summary>
        /// CameraSetup is a struct, so assigning or passing it copies every field, and changing the
        /// copy leaves the original unchanged.
        /// </summary>
        public double PreRoll { get; set; }
        public double PostRoll { get; set; }

        /// <summary>Top speed during playback</summary>
        public int DesiredMaxPlaybackFrameRate { get; set; }

        public double Framerate { get; set; }
        public bool SquareVideo { get; set; }
        public bool HighQualityVideo { get; set; }
        public bool LowLightMode { get; set; }
        public string ThumbnailMode { get; set; }
        public int ImpactOffset { get; set; }
        public string VideoCodec { get; set; }
        public string Camera { get; set; }
    }
}
