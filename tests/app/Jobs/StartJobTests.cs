using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Models.WhatsNew;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using SyvaTro.DrivingRangeApp.ViewModels.Player;
using Xunit;

namespace SyvaTro.Tests.App.Jobs
{
    /// <summary>
    /// What the app shows as it starts: what's new, the ways in, and the forced update.
    /// </summary>
    [Collection("App")]
    public class StartJobTests
    {
        /// <summary>
        /// The five cards of a first launch are paged through; the last one turns the button
        /// into Continue, and going on leads a signed-out user to Get started.
        /// </summary>
        [Fact]
        public async Task WhatsNewPagesToItsLastCardAndThenLeadsToGetStarted()
        {
            await using var app = await AppTestHost.StartAsync(server: false);
            var whatsNew = Assert.IsType<WhatsNewViewModel>(app.Current);
            WhatsNewState.WhatsNewPagerState pager = null;
            whatsNew.WhatsNewState().Observe(state => pager = state as WhatsNewState.WhatsNewPagerState ?? pager);
            await AppTestHost.WaitUntil(() => pager != null);
            Assert.Equal((0, Strings.ButtonTextNext, true), (pager.SelectedIndex, pager.PrimaryButtonText, pager.ShowSkip));

            for (var card = 1; card < 5; card++)
            {
                await app.Send("ShowNextCommand");
            }

            Assert.Equal((4, Strings.Continue, false), (pager.SelectedIndex, pager.PrimaryButtonText, pager.ShowSkip));
            await app.Send("ShowNextCommand");
            await app.WaitFor<GetStartedViewModel>();
        }

        /// <summary>
        /// A guest goes straight to the main tabs and is offered to sign in on the profile
        /// tab; signing in there on the login page fills the tab with the account's profile.
        /// </summary>
        [Fact]
        public async Task AGuestReachesTheMainTabsAndSignsInFromTheProfileTab()
        {
            await using var app = await AppTestHost.StartAsync();
            await app.Send("CloseCommand");
            await app.WaitFor<GetStartedViewModel>();
            await app.Send("PlayAsGuestCommand");
            await app.WaitFor<MainActivityViewModel>();
            await app.Send("FragmentInfo 0");
            var profile = await app.WaitFor<PlayerProfileTabViewModel>();
            Assert.True(profile.TemporaryUser);

            await app.Send("SignInCommand");
            await app.WaitFor<LoginViewModel>();
            await app.Send("ExecuteOidcCommand");
            await app.Answer(Golfer.Email);
            await app.Answer(Golfer.Password);
            Assert.Same(profile, await app.WaitFor<PlayerProfileTabViewModel>());
            await AppTestHost.WaitUntil(() => profile.PlayerName == "Gill Golfer");
            Assert.False(profile.TemporaryUser);
        }

        /// <summary>
        /// After an update what's new shows again (VersionTracking keeps this run's first
        /// launch); closing it leads a signed-in golfer to the main tabs.
        /// </summary>
        [Fact]
        public async Task AfterAnUpdateWhatsNewLeadsASignedInGolferToTheMainTabs()
        {
            await using var app = await AppTestHost.StartAsync();
            await Golfer.SignInAsync(app);
            await app.RestartAsync();
            await app.Send("CloseCommand");
            await app.WaitFor<MainActivityViewModel>();
        }

        /// <summary>
        /// A cloud whose minimum app version is above the app's sends the app to the update
        /// screen once the main tabs bring up the profile service, and that screen can't be closed.
        /// </summary>
        [Fact]
        public async Task AMinimumVersionAboveTheAppsRequiresAnUpdate()
        {
            await using var app = await AppTestHost.StartAsync(changeSeed: seed => seed["minAppVersion"] = "99.0.0");
            await app.Send("CloseCommand");
            await app.Send("PlayAsGuestCommand");
            var update = await app.WaitFor<UpdateRequiredViewModel>();
            Assert.False(update.CloseCommand.CanExecute());
        }
    }
}
