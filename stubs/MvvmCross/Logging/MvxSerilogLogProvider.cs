// Stands in for MvvmCross (not served here): a log provider that writes through Serilog's
// Log.Logger, which the host configures.
using System;
using Serilog;
using Serilog.Context;
using Serilog.Core;
using Serilog.Events;

namespace MvvmCross.Logging
{
    public class MvxSerilogLogProvider : IMvxLogProvider
    {
        public IMvxLog GetLogFor<T>() => GetLogFor(typeof(T).FullName);

        public IMvxLog GetLogFor(string name) => new SerilogLog(name);

        public IDisposable OpenNestedContext(string message) => LogContext.PushProperty("NestedContext", message);

        private sealed class SerilogLog : IMvxLog
        {
            private readonly string _name;

            public SerilogLog(string name)
            {
                _name = name;
            }

            // Read on each call, so a logger configured after this log was handed out is used.
            private ILogger Logger => string.IsNullOrEmpty(_name)
                ? Serilog.Log.Logger
                : Serilog.Log.Logger.ForContext(Constants.SourceContextPropertyName, _name);

            public bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null)
            {
                var logger = Logger;
                if (!logger.IsEnabled(ToLevel(logLevel)))
                    return false;

                // Written as a property, so braces in the message are not read as a template.
                logger.Write(ToLevel(logLevel), exception, "{Message:l}", messageFunc?.Invoke());
                return true;
            }

            public bool IsLogLevelEnabled(MvxLogLevel logLevel) => Logger.IsEnabled(ToLevel(logLevel));

            private static LogEventLevel ToLevel(MvxLogLevel logLevel) => logLevel switch
            {
                MvxLogLevel.Trace => LogEventLevel.Verbose,
                MvxLogLevel.Debug => LogEventLevel.Debug,
                MvxLogLevel.Info => LogEventLevel.Information,
                MvxLogLevel.Warn => LogEventLevel.Warning,
                MvxLogLevel.Error => LogEventLevel.Error,
                _ => LogEventLevel.Fatal
            };
        }
    }
}
