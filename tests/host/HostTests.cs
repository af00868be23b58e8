using System;
using System.IO;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Host;
using Xunit;

namespace SyvaTro.Tests.Host
{
    // The host sets the process's IoC container and data folder, so no other test runs beside it.
    [CollectionDefinition(nameof(HostTests), DisableParallelization = true)]
    [Collection(nameof(HostTests))]
    public class HostTests
    {
        [Fact]
        public async Task FreshStartShowsWhatsNewAndATypedCommandMovesToTheNextScreen()
        {
            var previousDataFolder = Environment.GetEnvironmentVariable(Program.DataDirectory);
            var previousHome = Environment.GetEnvironmentVariable("HOME");
            var dataFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var closedPort = "http://localhost:1/";
            var output = new StringWriter();
            try
            {
                await Program.RunAsync(
                    new[] { "--DataDir=" + dataFolder, "--SiteBaseUrl=" + closedPort, "--CloudAPIBaseUrl=" + closedPort, "--CloudLoginBaseUrl=" + closedPort },
                    new StringReader("CloseCommand\nquit\n"),
                    output);
            }
            finally
            {
                Environment.SetEnvironmentVariable(Program.DataDirectory, previousDataFolder);
                Environment.SetEnvironmentVariable("HOME", previousHome);
            }

            var screens = output.ToString();
            var whatsNew = screens.IndexOf("=== WhatsNewViewModel ===", StringComparison.Ordinal);
            Assert.True(whatsNew >= 0, screens);
            Assert.True(screens.IndexOf("=== GetStartedViewModel ===", whatsNew, StringComparison.Ordinal) > whatsNew, screens);
        }
    }
}
