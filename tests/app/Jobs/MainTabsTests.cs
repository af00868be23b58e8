/*
 * Drives the main tabs through the test host: each test starts an app, sends commands by name as a
 * user would and waits for the screen model it expects. Quick login is checked for a guest and for
 * a signed-in golfer with a kiosk PIN, the facility tab before and after a range connection, and
 * Home for leaving out virtual golf.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using SyvaTro.DrivingRangeApp.Models.Facility;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Facility;
using SyvaTro.DrivingRangeApp.ViewModels.Home;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen.QuickLogin;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using SyvaTro.DrivingRangeApp.ViewModels.Player;
using Xunit;

namespace SyvaTro.Tests.App.Jobs
{
    [Collection("App")]
    public class MainTabsTests
    {
        /// <summary>
        /// Quick login needs an account; a guest who confirms is sent to the profile tab.
        /// </summary>
        [Fact]
        public async Task QuickLoginSendsAGuestToTheProfileTab()
        {
            await using var app = await AppTestHost.StartAsync(server: false);
            await PlayAsGuestAsync(app);

            // Send returns the text the app printed, so the not-signed-in prompt can be checked;
            // replying 1 picks the option that leads to the profile tab.
            Assert.Contains(Strings.QuickLoginNotSignedInText, await app.Send("ShowQuickLoginCommand"));
            await app.Send("1");
            await app.WaitFor<PlayerProfileTabViewModel>();
        }

        /// <summary>
        /// A signed-in golfer enters a kiosk's PIN and is connected to it.
        /// </summary>
        [Fact]
        public async Task QuickLoginConnectsToAKioskByPin()
        {
            await using var app = await AppTestHost.StartAsync();
            await Golfer.SignInAsync(app);
            // The PIN is fetched from the server, so it names a kiosk the app can reach.
            var pin = await Golfer.KioskPinAsync(app.ServerUrl);
            await app.Send("FragmentInfo 2");
            await app.WaitFor<QuickLoginConnectViewModel>();
            await app.Send("ShowQuickLoginCommand");
            await app.WaitFor<QuickLoginViewModel>();
            await app.Send("PinEnteredCommand " + pin);
            await app.WaitFor<QuickLoginConnectedViewModel>();
        }

        /// <summary>
        /// The facility tab offers the maker's web page until a range is connected, then the
        /// range's own contact methods.
        /// </summary>
        [Fact]
        public async Task FacilityTabShowsTheConnectedRangesContacts()
        {
            await using var app = await AppTestHost.StartAsync();
            await app.Send("CloseCommand");
            await app.Send("PlayAsGuestCommand");
            await app.WaitFor<MainActivityViewModel>();
            // Tab index 4 is the facility tab; with no range connected it lists only a website and
            // no contact header.
            await app.Send("FragmentInfo 4");
            var facility = await app.WaitFor<FacilityTabViewModel>();
            Assert.Equal(FacilityContactMethodKind.Website, facility.ContactMethods.Single().Kind);
            Assert.False(facility.ShowContactHeader);

            await app.Send("back");
            await app.Send("FragmentInfo 2");
            await app.WaitFor<QuickLoginConnectViewModel>();
            await app.Send("PlayOnRangeCommand");
            await app.WaitFor<HomeViewModel>();
            // Starting a practice connects to the range even for a guest, who then stops at the
            // sign-in gate.
            await app.Send("StartPracticeCommand");
            await app.WaitFor<MandatorySignInViewModel>();
            // The tab is switched by a presentation hint straight from the sign-in screen, without
            // backing out of it.
            await app.Resolve<IMvxNavigationService>().ChangePresentation(new MvxChangeTabPresentationHint(typeof(FacilityTabViewModel)));

            facility = await app.WaitFor<FacilityTabViewModel>();
            Assert.True(facility.ShowContactHeader);
            Assert.Equal(new[] { (FacilityContactMethodKind.Email, "range@example.com"), (FacilityContactMethodKind.PhoneNumber, "+45 00 00 00 00") },
                facility.ContactMethods.Select(c => (c.Kind, c.Value)));
        }

        /// <summary>
        /// Virtual golf is not in this build: Home has no tile for it, and its command only
        /// says that the app is missing.
        /// </summary>
        [Fact]
        public async Task VirtualGolfIsNotOffered()
        {
            await using var app = await AppTestHost.StartAsync(server: false);
            await PlayAsGuestAsync(app);
            await app.Send("PlayOnRangeCommand");
            var home = await app.WaitFor<HomeViewModel>();
            // Tiles sit in a row's Items or inside its groups; a null Items or Groups counts as
            // empty, so every tile on Home is searched.
            var tiles = home.Rows.SelectMany(r => (r.Items ?? new()).Concat(r.Groups?.SelectMany(g => g.GroupItems) ?? Enumerable.Empty<HomeCard.ItemViewModel>()));
            // Tiles are matched by command instance: no tile may be bound to any of the three
            // virtual golf commands.
            Assert.DoesNotContain(tiles, t => t.ClickCommand == home.StartOnCoursePracticeCommand || t.ClickCommand == home.StartCoursesCommand || t.ClickCommand == home.StartCTPCommand);

            Assert.Contains(Strings.VirtualGolfIsNotInstalledMessage, await app.Send("StartOnCoursePracticeCommand"));
            await app.Send("OK");
            // Home is still the same instance after OK, so the command navigated nowhere.
            Assert.Same(home, app.Current);
        }

        /// <summary>
        /// Dismisses the start screen, continues as a guest and opens the quick-login tab, index 2.
        /// </summary>
        private static async Task PlayAsGuestAsync(AppTestHost app)
        {
            await app.Send("CloseCommand");
            await app.Send("PlayAsGuestCommand");
            await app.WaitFor<MainActivityViewModel>();
            await app.Send("FragmentInfo 2");
            await app.WaitFor<QuickLoginConnectViewModel>();
        }
    }
}
