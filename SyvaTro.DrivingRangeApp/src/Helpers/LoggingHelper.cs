/*
 * Places the log folder under the user's Documents folder, builds the base Serilog configuration
 * for it, and packs log files into zip archives. GetLogData zips one day's .clef file, or the
 * newest one, into a byte array and swallows every error. GetPathToZippedLogFiles writes all .clef
 * files plus an optional extra file to a fixed temp zip and lets errors propagate. Both open files
 * with FileShare.ReadWrite so they can read logs the logger still holds open for writing.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Serilog;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    public static class LoggingHelper
    {
        public const string LogFileExtension = ".clef";
        public const string LogFolderRelativePath = "Logs";
        /// <summary>
        /// The ThreadId placeholder relies on the WithThreadId enricher added in
        /// GetDefaultLoggerConfiguration.
        /// </summary>
        public const string DefaultOutputTemplate = "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} {SourceContext:l}:#{ThreadId} [{Level}] {Message}{NewLine}{Exception}";

        public static byte[] GetLogData(DateTimeOffset dateTimeOffset)
        {
            var logFolder = GetLogFolder();
            // Daily files are named from the local date in yyyyMMdd form plus .clef, which is why
            // the offset is converted to local time first.
            var fileName = dateTimeOffset.ToLocalTime().DateTime.ToString("yyyyMMdd") + LogFileExtension;

            try
            {
                var file = new FileInfo(Path.Combine(logFolder, fileName));
                if (!file.Exists)
                {
                    // When that day's file is missing, falls back to the most recently written
                    // .clef file. Non-.clef files are ignored, and if none remain the null check
                    // below returns an empty array.
                    var files = Directory.GetFiles(logFolder);
                    if (!files.Any())
                    {
                        return Array.Empty<byte>();
                    }

                    file = files
                            .Where(f => f.EndsWith(LogFileExtension))
                            .Select(f => new FileInfo(f))
                            .OrderByDescending(fi => fi.LastWriteTimeUtc)
                            .FirstOrDefault();
                }

                // An empty log file yields an empty array rather than a zip holding an empty
                // entry.
                if (file == null || file.Length == 0)
                {
                    return Array.Empty<byte>();
                }

                using var ms = new MemoryStream();
                // The archive must be disposed before ToArray, because disposal writes the zip's
                // central directory. MemoryStream.ToArray still works after the archive has closed
                // the stream.
                using (var archive = new ZipArchive(ms, ZipArchiveMode.Create, false))
                {
                    var zipArchiveEntry = archive.CreateEntry(file.Name, CompressionLevel.Optimal);
                    using var logFileStream = File.Open(file.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    using var entryStream = zipArchiveEntry.Open();
                    logFileStream.CopyTo(entryStream);
                }

                return ms.ToArray();
            }
            catch (Exception)
            {
                // Any failure, such as a missing log folder, yields an empty array.
                return Array.Empty<byte>();
            }
        }

        public static string GetPathToZippedLogFiles(string extraSearchPath = "")
        {
            var logFolder = GetLogFolder();
            // The name is fixed, so each call deletes and replaces the zip made by the previous
            // call.
            var pathToZip = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Logs.zip");
            var dir = new DirectoryInfo(logFolder);

            if (File.Exists(pathToZip))
                File.Delete(pathToZip);

            using (var zipFileStream = new FileStream(pathToZip, FileMode.Create, FileAccess.Write))
            using (var archive = new ZipArchive(zipFileStream, ZipArchiveMode.Create, false))
			{
                //Archive log file
                foreach (var clefFile in dir.GetFiles("*" + LoggingHelper.LogFileExtension))
                {
                    var zipArchiveEntry = archive.CreateEntry(clefFile.Name, CompressionLevel.Optimal);
                    using var logFileStream = File.Open(clefFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    using var entryStream = zipArchiveEntry.Open();
                    logFileStream.CopyTo(entryStream);
                }

                if (!string.IsNullOrEmpty(extraSearchPath))
                {
                    // The entry is named after the text following the last '/', while the file
                    // itself is read from the full path.
                    var parts = extraSearchPath.Split("/");
                    var dbFileName = parts[parts.Length - 1];
                    var zipArchiveEntry = archive.CreateEntry(dbFileName, CompressionLevel.Optimal);
                    using var logFileStream = File.Open(extraSearchPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    using var entryStream = zipArchiveEntry.Open();
                    logFileStream.CopyTo(entryStream);
                }
            }

            return pathToZip;
        }

        public static string GetLogFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), LogFolderRelativePath);
        }

        /// <summary>
        /// Creates the log folder if it is missing and returns a configuration with every level,
        /// including the overridden namespaces, at Verbose and with no sinks; callers add outputs.
        /// </summary>
        public static LoggerConfiguration GetDefaultLoggerConfiguration()
        {
            var logFolder = GetLogFolder();

            Console.WriteLine("-------------- Log directory: " + logFolder);

            if (!Directory.Exists(logFolder))
                Directory.CreateDirectory(logFolder);

            return new LoggerConfiguration()
                   .MinimumLevel.Verbose()
                   .Enrich.FromLogContext()
                   .Enrich.WithThreadId()
                   .MinimumLevel.Override("Microsoft", Serilog.Events.LogEventLevel.Verbose)
                   .MinimumLevel.Override("System", Serilog.Events.LogEventLevel.Verbose)
                   .MinimumLevel.Override("Xamarin", Serilog.Events.LogEventLevel.Verbose);
        }
    }
}
