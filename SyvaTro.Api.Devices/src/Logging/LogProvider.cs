// Stands in for the rest of the embedded LibLog source (ILog, LogProvider, the log extensions), which is not served; lines go to System.Diagnostics.Trace.
namespace SyvaTro.Api.Devices.Logging
{
    using System;
    using System.Diagnostics;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Hands out loggers named after their type. Lines go to System.Diagnostics.Trace, with named
    /// placeholders such as {uri} filled from the arguments in order.
    /// </summary>
    public static class LogProvider
    {
        public static ILog For<T>()
        {
            return new TraceLog(typeof(T).FullName);
        }

        private class TraceLog : ILog
        {
            private static readonly Regex Placeholder = new Regex(@"\{[^{}]+\}");
            private readonly string _name;

            public TraceLog(string name)
            {
                _name = name;
            }

            public bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
            {
                if (messageFunc == null)
                {
                    return true;
                }

                var index = 0;
                var message = Placeholder.Replace(messageFunc(), m => index < formatParameters.Length ? Convert.ToString(formatParameters[index++]) : m.Value);
                Trace.WriteLine($"{logLevel.ToString().ToUpperInvariant()} {_name}: {message}{(exception == null ? "" : Environment.NewLine + exception)}");
                return true;
            }
        }
    }
}
