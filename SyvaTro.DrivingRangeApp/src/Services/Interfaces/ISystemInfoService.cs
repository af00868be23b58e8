namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Read-only information about the app build and device.
    /// </summary>
    public interface ISystemInfoService
    {
        /// <summary>
        /// Returns app name
        /// </summary>
        string AppName { get; }

        /// <summary>
        /// Returns app version
        /// </summary>
        string AppVersion { get; }

        /// <summary>
        /// The full version string, in contrast to the shorter AppVersion.
        /// </summary>
        string AppVersionFull { get; }

        string BuildVersion { get; }

        /// <summary>
        /// Returns device ID
        /// </summary>
        string DeviceId { get; }

        /// <summary>
        /// Returns device family
        /// </summary>
        string DeviceModel { get; }

        /// <summary>
        /// Returns device name
        /// </summary>
        string DeviceName { get; }

        /// <summary>
        /// Returns OS version number
        /// </summary>
        string OsVersion { get; }

        /// <summary>
        /// Returns the platform type
        /// </summary>
        Platform Platform { get; }

        string LocaleIdentifier { get; }

        string LocaleCountryCode { get; }

        /// <summary>
        /// Lets callers lower rendering or animation cost on weaker devices.
        /// </summary>
        bool IsSlowDevice { get; }

        /// <summary>
        /// Time per frame in milliseconds; for example, 60 Hz gives about 16.7 ms.
        /// </summary>
        public float DeviceRefreshRateInMs { get; }

        public bool KioskApp { get; }
    }
}
