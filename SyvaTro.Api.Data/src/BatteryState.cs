/*
 * Battery state names kept as string constants rather than an enum, so values compare as plain
 * strings. Each constant's value equals its name.
 */
namespace SyvaTro.Api.Data
{
    public static class BatteryState
    {
        public const string Unknown = "Unknown";
        public const string NotPresent = "NotPresent";
        public const string Present = "Present";
        public const string TemperatureCritical = "TemperatureCritical";
        public const string TemperatureWarning = "TemperatureWarning";
        public const string CommunicationError = "CommunicationError";
        public const string Defective = "Defective";
    }
}
