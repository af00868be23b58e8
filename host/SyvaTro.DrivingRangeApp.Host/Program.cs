using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Serilog;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Services;

namespace SyvaTro.DrivingRangeApp.Host
{
    /// <summary>
    /// Starts the app on the console. Settings come from the command line (--Name=value) or else the
    /// environment: SiteBaseUrl, CloudAPIBaseUrl, CloudLoginBaseUrl and PortalBaseUrl, written into the
    /// app's settings before it starts, and the data folder, --DataDir or SYVATRO_DATA_DIR.
    /// </summary>
    public static class Program
    {
        public const string DataDirectoryVariable = "SYVATRO_DATA_DIR";

        public static Task<int> Main(string[] args)
        {
            return RunAsync(args, Console.In, Console.Out);
        }

        public static async Task<int> RunAsync(string[] args, TextReader input, TextWriter output)
        {
            string Setting(string name, string variable = null) => args.Where(a => a.StartsWith($"--{name}="))
                .Select(a => a.Substring(name.Length + 3)).LastOrDefault() ?? Environment.GetEnvironmentVariable(variable ?? name);

            var dataDirectory = Setting("DataDir", DataDirectoryVariable);
            Environment.SetEnvironmentVariable(DataDirectoryVariable, dataDirectory);
            if (!string.IsNullOrEmpty(dataDirectory))
            {
                // The app keeps its logs, demo assets and course cache in the home folder's Documents.
                Environment.SetEnvironmentVariable("HOME", dataDirectory);
                Directory.CreateDirectory(Path.Combine(dataDirectory, "Documents"));
            }

            Log.Logger = LoggingHelper.GetDefaultLoggerConfiguration()
                .WriteTo.File(Path.Combine(LoggingHelper.GetLogFolder(), LoggingHelper.LogFileExtension), outputTemplate: LoggingHelper.DefaultOutputTemplate, rollingInterval: RollingInterval.Day, shared: true)
                .CreateLogger();
            var settings = new SettingsService();
            foreach (var (name, set) in new (string, Action<Uri>)[]
            {
                (nameof(settings.SiteBaseUrl), uri => settings.SiteBaseUrl = uri),
                (nameof(settings.CloudAPIBaseUrl), uri => settings.CloudAPIBaseUrl = uri),
                (nameof(settings.CloudLoginBaseUrl), uri => settings.CloudLoginBaseUrl = uri),
                (nameof(settings.PortalBaseUrl), uri => settings.PortalBaseUrl = uri)
            })
            {
                if (!string.IsNullOrEmpty(Setting(name)))
                {
                    set(new Uri(Setting(name)));
                }
            }

            await new ConsoleHost(input, output).RunAsync();
            return 0;
        }
    }
}
