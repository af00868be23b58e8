/*
 * These two message kinds are received and sent like any others, but they get no per-message debug
 * or trace log line.
 */
namespace SyvaTro.Api.Devices.Services
{
    public class LogMessage
    {
        public const string MessageType = "urn:syvatrogolf-com:SyvaTro/LogMessage";

        public LogLevel Level { get; set; }

        public string Message { get; set; }
    }

    public class RaygunMessage
    {
        public const string MessageType = "urn:syvatrogolf-com:SyvaTro/RaygunMessage";

        public object Message { get; set; }
    }
}
