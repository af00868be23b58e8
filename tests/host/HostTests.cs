using System;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Models.Demo.Api;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection;
using SyvaTro.DrivingRangeApp.ViewModels.Practice;
using SyvaTro.Tests.App;
using SyvaTro.Tests.App.Jobs;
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

        /// <summary>
        /// What the Android views do beyond commands: the cards that what's new posts as states
        /// show, a screen method is called, and on the demo's dynamic range the spot of a launched
        /// ball is tapped on the render, through a path, and claimed.
        /// </summary>
        [Fact]
        public async Task StatesShowAMethodRunsAndARenderSpotIsTappedAndClaimed()
        {
            await using var app = await AppTestHost.StartAsync(server: false);
            await AppTestHost.WaitUntil(() => app.Output.Contains(Strings.WhatsNewConnectBody));
            Assert.Contains("SelectedIndex = 4", await app.Send("UpdateSelectedIndex 4"));

            await DemoRange.StartAtHomeAsync(app);
            await app.Send("StartPracticeCommand");
            await app.WaitFor<BayTypeSelectionViewModel>();
            await app.Send("SelectDynamicRangeCommand");
            var location = await app.WaitFor<DynamicBayLocationViewModel>();
            // The screen listens for launched balls once it has appeared; a shot before that is no launch.
            await AppTestHost.WaitUntil(() => ((DemoRangeClient)app.Resolve<ISiteService>().RangeClient).DemoSessionApi.SubscribedToDynamicBayLaunchMeasurements);
            await app.Send("DemoSimulateShotCommand");
            await AppTestHost.WaitUntil(() => location.CanClearShots);
            Assert.Contains("CanIdentify = True", await app.Send("RenderViewModel[0]"));
            await app.Send("YesCommand");
            await app.WaitFor<PracticeViewModel>();
        }
    }
}
