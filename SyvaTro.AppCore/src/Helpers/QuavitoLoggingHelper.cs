/*
 * Finds or creates the app's log folder under the documents folder, builds a Serilog configuration
 * at the most verbose level, and packs one log file into an in-memory zip for export. The logger
 * classes adapt Microsoft.Extensions.Logging onto an MvvmCross IMvxLogProvider: the factory
 * creates a named QuavitoMvxLogger for each category, the generic logger takes its name from T,
 * and both map log levels and forward messages and scopes to the provider.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Logging;
using Serilog;
using Serilog.Events;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace SyvaTro.AppCore.Helpers
{
    public class QuavitoLoggingHelper
    {
        public const string LogFileExtension = ".txt";
        public const string LogFolderRelativePath = "Logs";

        public static byte[] GetLogData(DateTimeOffset dateTimeOffset)
        {
            var logsPath = GetLogFolder();

            // The file name is the local date, formatted as year, month and day, followed by .txt.
            var fileName = dateTimeOffset.ToLocalTime().DateTime.ToString("yyyyMMdd") + LogFileExtension;

            try {
                var latestFileInfo = new FileInfo(Path.Combine(logsPath, fileName));

                // When there is no file for that date, the most recently written .txt file in the
                // folder is used instead.
                if (!latestFileInfo.Exists) {
                    var logFiles = Directory.GetFiles(logsPath);

                    if (logFiles == null || !logFiles.Any())
                        return null;

                    var files = logFiles.Where(f => f.EndsWith(LogFileExtension))
                                        .Select(f => new FileInfo(f));

                    latestFileInfo = files.OrderByDescending(fi => fi.LastWriteTimeUtc).FirstOrDefault();
                }

                // A file with zero length is treated the same as having no log.
                if (latestFileInfo == null || latestFileInfo.Length == 0)
                    return null;

                using (var oStream = new MemoryStream()) {
                    // With leaveOpen set to false, disposing the archive closes oStream; ToArray
                    // still works on a closed MemoryStream.
                    using (var archive = new ZipArchive(oStream, ZipArchiveMode.Create, false)) {
                        // The file is stored in the zip without compression.
                        var responseFileArchiveEntry = archive.CreateEntry(latestFileInfo.Name, CompressionLevel.NoCompression);

                        // FileShare.ReadWrite lets the file be read while a logger still has it
                        // open for writing.
                        using (var iStream = File.Open(latestFileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                            using (var archiveStream = responseFileArchiveEntry.Open()) {
                                iStream.CopyTo(archiveStream);
                            }
                        }
                    }

                    // ToArray runs after the archive is disposed, which is when the zip's central
                    // directory is written, so the bytes form a complete zip.
                    return oStream.ToArray();
                }
            } catch (Exception) {
                // Any I/O or zip error gives null, the same result as having no log.
                return null;
            }
        }

        public static string GetLogFolder()
        {
            var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var logsPath = Path.Combine(documentsPath, LogFolderRelativePath);

            return logsPath;
        }

        public static LoggerConfiguration GetDefaultLoggerConfiguration()
        {
            var logsPath = GetLogFolder();

            Console.WriteLine("-------------- Log directory: " + logsPath);

            // Creates the log folder if it is missing.
            if (!Directory.Exists(logsPath))
                Directory.CreateDirectory(logsPath);

            // Every level is enabled, and the overrides for the Microsoft, System and Xamarin
            // sources are also Verbose, so no source is filtered out by level here.
            return new LoggerConfiguration().MinimumLevel.Verbose()
                                            .Enrich.FromLogContext()
                                            .Enrich.WithThreadId()
                                            .MinimumLevel.Override("Microsoft", LogEventLevel.Verbose)
                                            .MinimumLevel.Override("System", LogEventLevel.Verbose)
                                            .MinimumLevel.Override("Xamarin", LogEventLevel.Verbose);
        }
    }

    // use this for Microsoft.Extensions.Logging.ILogger<T> which gets auto injected by the ILoggerProvider
    public class QuavitoMvxLogger<T> : QuavitoMvxLogger, ILogger<T>
    {
        /// <summary>
        /// The base constructor receives a null name, and its log is then replaced by one obtained
        /// for T.
        /// </summary>
        public QuavitoMvxLogger(IMvxLogProvider provider) : base(provider, null)
        {
            MvxLog = Provider.GetLogFor<T>();
        }
    }

    // this will work a generic ILogger, using MvxLog.loggerName
    public class QuavitoMvxLogger : ILogger
    {
        protected IMvxLogProvider Provider { get; }
        protected IMvxLog MvxLog { get; set; }

        public QuavitoMvxLogger(IMvxLogProvider provider, string loggerName = null)
        {
            Provider = provider;
            // A null name becomes the empty string before the provider is asked for a log.
            MvxLog = Provider.GetLogFor(loggerName ?? string.Empty);
        }

        static MvxLogLevel ToMvxLogLevel(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Trace: return MvxLogLevel.Trace;
                case LogLevel.Debug: return MvxLogLevel.Debug;
                case LogLevel.Information: return MvxLogLevel.Info;
                case LogLevel.Warning: return MvxLogLevel.Warn;
                case LogLevel.Critical: return MvxLogLevel.Fatal;
                case LogLevel.Error: return MvxLogLevel.Error;
                default:
                    // LogLevel.None has no mapping, so Log and IsEnabled throw for it.
                    throw new ArgumentOutOfRangeException(nameof(logLevel), logLevel, null);
            }
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // The formatter is wrapped in a lambda, so the message text is built only if the
            // MvvmCross log calls it.
            MvxLog.Log(ToMvxLogLevel(logLevel), () => formatter(state, exception), exception);
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return MvxLog.IsLogLevelEnabled(ToMvxLogLevel(logLevel));
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            // The nested context is named by the type of the state, not by its value.
            return Provider.OpenNestedContext(state.GetType().Name);
        }
    }

    public class QuavitoMvxLoggerFactory : ILoggerFactory
    {
        readonly IMvxLogProvider _provider;
        public QuavitoMvxLoggerFactory(IMvxLogProvider provider)
        {
            _provider = provider;
        }

        public ILogger CreateLogger(string categoryName)
        {
            // A new logger is created on every call; instances are not cached.
            return new QuavitoMvxLogger(_provider, categoryName);
        }

        /// <summary>
        /// Providers passed in are ignored; every logger writes through the provider given to the
        /// constructor.
        /// </summary>
        public void AddProvider(ILoggerProvider provider)
        {
        }

        public void Dispose()
        {
        }
    }
}
