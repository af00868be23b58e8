using System;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using SyvaTro.Tests.App;
using Xunit;

namespace SyvaTro.Tests.Host
{
    [Collection("App")]
    public class HostTests
    {
        [Fact]
        public async Task FreshStartShowsWhatsNewAndATypedCommandMovesToTheNextScreen()
        {
            await using var app = await AppTestHost.StartAsync(server: false);
            await app.Send("CloseCommand");
            await app.WaitFor<GetStartedViewModel>();

            var screens = app.Output;
            var whatsNew = screens.IndexOf("=== WhatsNewViewModel ===", StringComparison.Ordinal);
            Assert.True(whatsNew >= 0, screens);
            Assert.True(screens.IndexOf("=== GetStartedViewModel ===", whatsNew, StringComparison.Ordinal) > whatsNew, screens);
        }
    }
}
