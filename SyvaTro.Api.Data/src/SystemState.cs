/*
 * Device system state names kept as string constants. Every value equals its constant name except
 * CommunicationError's.
 */
namespace SyvaTro.Api.Data
{
    public static class SystemState
    {
        public const string Undefined = "Undefined";
        public const string Error = "Error";
        public const string Recovery = "Recovery";
        public const string FirmwareUpdate = "FirmwareUpdate";
        public const string Initializing = "Initializing";
        public const string InitializeFailed = "InitializeFailed";
        public const string Idle = "Idle";
        public const string Active = "Active";
        public const string ActiveError = "ActiveError";
        public const string Measuring = "Measuring";
        public const string MeasuringError = "MeasuringError";
        /// <summary>
        /// The value is "CommError" rather than the member name, so comparisons against a literal
        /// must use this short form.
        /// </summary>
        public const string CommunicationError = "CommError";
    }
}
