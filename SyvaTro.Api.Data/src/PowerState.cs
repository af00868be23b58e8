/*
 * Power and charging state names kept as string constants. Each constant's value matches its name.
 */
namespace SyvaTro.Api.Data
{
    public static class PowerState
    {
        public const string Unknown = "Unknown";
        public const string Charging = "Charging";
        public const string NotCharging = "NotCharging";
        public const string Discharging = "Discharging";
        public const string Charged = "Charged";
        public const string CommunicationError = "CommunicationError";
    }
}
