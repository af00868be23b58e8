/*
 * Adds a Serilog sink that writes rendered log events to System.Diagnostics.Trace. The template
 * overload builds a MessageTemplateTextFormatter and forwards to the formatter overload. That
 * overload wraps the formatter in a TraceSink and registers it with the given minimum level and
 * optional level switch. For each event, the sink renders into a StringWriter, trims surrounding
 * whitespace and picks the Trace method from the event level.
 */
using System;
using System.Diagnostics;
using System.IO;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting;
using Serilog.Formatting.Display;
using Serilog.Sinks.DiagnosticTrace;

namespace Serilog
{
    public static class TraceLoggerConfigurationExtensions
    {
        /// <summary>
        /// The timestamp carries milliseconds and the UTC offset; an exception, when present,
        /// follows the message after a new line.
        /// </summary>
        private const string DefaultOutputTemplate = "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level}] {Message}{NewLine}{Exception}";

        public static LoggerConfiguration Trace(
            this LoggerSinkConfiguration sinkConfiguration,
            LogEventLevel restrictedToMinimumLevel = LevelAlias.Minimum,
            string outputTemplate = DefaultOutputTemplate,
            IFormatProvider? formatProvider = null,
            LoggingLevelSwitch? levelSwitch = null)
        {
            // These null checks throw while the logger is being configured rather than when the
            // first event is emitted.
            if (sinkConfiguration == null) throw new ArgumentNullException(nameof(sinkConfiguration));
            if (outputTemplate == null) throw new ArgumentNullException(nameof(outputTemplate));

            var formatter = new MessageTemplateTextFormatter(outputTemplate, formatProvider);

            return sinkConfiguration.Trace(formatter, restrictedToMinimumLevel, levelSwitch);
        }

        public static LoggerConfiguration Trace(
            this LoggerSinkConfiguration sinkConfiguration,
            ITextFormatter formatter,
            LogEventLevel restrictedToMinimumLevel = LevelAlias.Minimum,
            LoggingLevelSwitch? levelSwitch = null)
        {
            if (sinkConfiguration == null) throw new ArgumentNullException(nameof(sinkConfiguration));
            if (formatter == null) throw new ArgumentNullException(nameof(formatter));

            return sinkConfiguration.Sink(new TraceSink(formatter), restrictedToMinimumLevel, levelSwitch);
        }
    }
}

namespace Serilog.Sinks.DiagnosticTrace
{
    public class TraceSink : ILogEventSink
    {
        private readonly ITextFormatter _textFormatter;
        public TraceSink(ITextFormatter textFormatter)
        {
            if (textFormatter == null) throw new ArgumentNullException(nameof(textFormatter));
            _textFormatter = textFormatter;
        }

        public void Emit(LogEvent logEvent)
        {
            if (logEvent == null) throw new ArgumentNullException(nameof(logEvent));

            var renderSpace = new StringWriter();
            _textFormatter.Format(logEvent, renderSpace);
            // Trimming drops the trailing newline the template produces, so the Trace call, which
            // adds its own line end, does not leave a blank line.
            var message = renderSpace.ToString().Trim();

            if (logEvent.Level == LogEventLevel.Error || logEvent.Level == LogEventLevel.Fatal)
            {
                global::System.Diagnostics.Trace.TraceError(message);
            }
            else if (logEvent.Level == LogEventLevel.Warning)
            {
                global::System.Diagnostics.Trace.TraceWarning(message);
            }
            else if (logEvent.Level == LogEventLevel.Information)
            {
                global::System.Diagnostics.Trace.TraceInformation(message);
            }
            else
            {
                // Verbose and Debug events reach this branch and are written with no severity
                // attached.
                global::System.Diagnostics.Trace.WriteLine(message);
            }
        }
    }
}
