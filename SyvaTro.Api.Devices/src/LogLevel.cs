namespace SyvaTro.Api.Devices
{
    /// <summary>
    /// Severity of a log line, used by the library's own logging and by forwarded service logs.
    /// </summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}
