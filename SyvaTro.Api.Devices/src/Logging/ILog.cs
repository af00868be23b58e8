// Stands in for the rest of the embedded LibLog source (ILog, LogProvider, the log extensions), which is not served; lines go to System.Diagnostics.Trace.
namespace SyvaTro.Api.Devices.Logging
{
    using System;

    /// <summary>
    /// A logger; the message is built only when the line is written.
    /// </summary>
    public interface ILog
    {
        bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);
    }
}
