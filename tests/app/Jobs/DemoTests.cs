/*
 * Runs demo mode as a guest with no server, starting each test through DemoRange, which reaches
 * Home and then picks the fixed range and its first bay. One test records which site the welcome
 * screen names on the way into practice, then has a simulated shot reach the screen. The other
 * waits for the practice top view to hold its distance markers.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Presenters;
using SyvaTro.DrivingRangeApp.Host;
using SyvaTro.DrivingRangeApp.Platforms.Console;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.ViewModels.Home;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using SyvaTro.DrivingRangeApp.ViewModels.Practice;
using Xunit;

namespace SyvaTro.Tests.App.Jobs
{
    [Collection("App")]
    public class DemoTests
    {
        [Fact]
        public async Task DemoLoadsItsAssetWelcomesToTheDemoFacilityAndASimulatedShotReachesPractice()
        {
            await using var app = await DemoRange.StartAtHomeAsync();
            var home = (HomeViewModel)app.Current;
            Assert.True(home.DemoModeEnabled);
            var presenter = (ConsolePresenter)app.Resolve<IMvxViewPresenter>();
            string welcomedTo = null;
            // Subscribed before practice starts so the welcome screen, passed through on the way,
            // is seen; ??= keeps the first site name found and ignores every later change.
            presenter.Changed += (sender, e) => welcomedTo ??= (presenter.Current as WelcomeViewModel)?.SiteName;

            // The command's task is passed unawaited; StartActivityAsync awaits it before waiting
            // for bay type selection.
            await DemoRange.StartActivityAsync(app, home.StartPracticeCommand.ExecuteAsync());
            var practice = await app.WaitFor<PracticeViewModel>();
            // The demo service's manifest id shows the fixed-range demo asset was loaded.
            Assert.Equal("demo_fixed_range", app.Resolve<IDemoService>().Manifest.Id);
            // Checked first so that a missing resource fails here instead of through ToUpper on
            // null in the next assertion.
            Assert.NotNull(Strings.DemoMultiLevelSiteButtonText);
            // The welcome screen's site name is the multi-level site button text, upper-cased.
            Assert.Equal(Strings.DemoMultiLevelSiteButtonText.ToUpper(), welcomedTo);

            // The shot's trajectory plays for seconds after it reaches the screen; the test waits for the screen only.
            _ = practice.DemoSimulateShotCommand.ExecuteAsync();
            // A non-null current stroke is taken as the shot having reached the screen.
            await AppTestHost.WaitUntil(() => practice.CurrentStroke != null);
            // No question may be waiting on the console; if one is, the failure message is the
            // app's captured output.
            Assert.False(app.Resolve<PlatformConsole>().HasQuestion, app.Output);
        }

        /// <summary>
        /// The practice's top view marks the distance from the bay every 40 units, out to 400.
        /// </summary>
        [Fact]
        public async Task ThePracticeTopViewMarksTheDistancesFromTheBay()
        {
            await using var app = await DemoRange.StartAtHomeAsync();
            await DemoRange.StartActivityAsync(app, ((HomeViewModel)app.Current).StartPracticeCommand.ExecuteAsync());
            var practice = await app.WaitFor<PracticeViewModel>();

            var overlays = practice.DispersionModel.CourseModel.Rendering.OverlayViews;
            // Polls because markers are added over time, taking a snapshot with ToList on each
            // poll; every 40 out to 400 gives 40, 80, … 400, ten markers.
            await AppTestHost.WaitUntil(() => overlays.ToList().Count(o => o.OverlayType == OverlayViewType.DistanceMarker) == 10);
        }
    }
}
