// Stands in for the rest of the embedded LibLog source (ILog, LogProvider, the log extensions), which is not served; lines go to System.Diagnostics.Trace.
namespace SyvaTro.Api.Devices.Logging
{
    using System;

    /// <summary>
    /// Thin wrappers over ILog.Log that pick the level and wrap the already-built message in a
    /// lambda; the args are passed on untouched, so filling placeholders is left to the logger.
    /// </summary>
    public static class LogExtensions
    {
        /// <summary>
        /// The bool returned by Log is discarded, so callers cannot tell whether the line was
        /// written.
        /// </summary>
        public static void Trace(this ILog logger, string message, params object[] args) => logger.Log(LogLevel.Trace, () => message, null, args);

        /// <summary>
        /// Same as Trace above: both pass the message and args unchanged at Trace level.
        /// </summary>
        public static void TraceFormat(this ILog logger, string message, params object[] args) => logger.Log(LogLevel.Trace, () => message, null, args);

        public static void Debug(this ILog logger, string message, params object[] args) => logger.Log(LogLevel.Debug, () => message, null, args);

        public static void Info(this ILog logger, string message, params object[] args) => logger.Log(LogLevel.Info, () => message, null, args);

        /// <summary>
        /// Overloads taking an exception first forward it as the exception argument of Log.
        /// </summary>
        public static void Info(this ILog logger, Exception exception, string message, params object[] args) => logger.Log(LogLevel.Info, () => message, exception, args);

        public static void Warn(this ILog logger, string message, params object[] args) => logger.Log(LogLevel.Warn, () => message, null, args);

        public static void Warn(this ILog logger, Exception exception, string message, params object[] args) => logger.Log(LogLevel.Warn, () => message, exception, args);

        public static void Error(this ILog logger, string message, params object[] args) => logger.Log(LogLevel.Error, () => message, null, args);

        public static void Error(this ILog logger, Exception exception, string message, params object[] args) => logger.Log(LogLevel.Error, () => message, exception, args);

        /// <summary>
        /// Takes the exception after the message, unlike Error(exception, message); both log at
        /// Error level.
        /// </summary>
        public static void ErrorException(this ILog logger, string message, Exception exception, params object[] args) => logger.Log(LogLevel.Error, () => message, exception, args);
    }
}
