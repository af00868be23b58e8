using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;
using SyvaTro.DrivingRangeApp.ViewModels.Player;
using SyvaTro.DrivingRangeApp.ViewModels.Settings;
using SyvaTro.DrivingRangeApp.ViewModels.Settings.Preferences;
using Xunit;

namespace SyvaTro.Tests.App.Jobs
{
    [Collection("App")]
    public class ProfileTests
    {
        /// <summary>
        /// The profile tab shows the account; a changed player name and first name are saved to the login
        /// server and the tab shows it.
        /// </summary>
        [Fact]
        public async Task EditedProfileIsSavedAndShown()
        {
            await using var app = await AppTestHost.StartAsync();
            await Golfer.SignInAsync(app);
            await app.Send("FragmentInfo 0");
            var profile = await app.WaitFor<PlayerProfileTabViewModel>();
            Assert.Equal(("Gill Golfer", "Golfer"), (profile.PlayerName, profile.PlayerNickname));

            await app.Send("ShowEditProfileCommand");
            var edit = await app.WaitFor<EditProfileViewModel>();
            edit.EditProfileModels[1].Value = "GillyG";
            edit.EditProfileModels[2].Value = "Gilly";
            await app.Send("SaveChangesCommand");
            await app.WaitFor<MainActivityViewModel>();

            var saved = await Golfer.ProfileAsync(app.ServerUrl);
            Assert.Equal(("GillyG", "Gilly"), ((string)saved["nickname"], (string)saved["given_name"]));
            await app.Send("FragmentInfo 0");
            profile = await app.WaitFor<PlayerProfileTabViewModel>();
            Assert.Equal(("Gilly Golfer", "GillyG"), (profile.PlayerName, profile.PlayerNickname));
        }

        /// <summary>
        /// A handicap moved by one step of the picker, 18.4 to 18.3, is saved to the login server.
        /// </summary>
        [Fact]
        public async Task AHandicapChangeOfOneStepIsSaved()
        {
            await using var app = await AppTestHost.StartAsync();
            await Golfer.SignInAsync(app);
            await app.Send("FragmentInfo 0");
            await app.WaitFor<PlayerProfileTabViewModel>();
            await app.Send("ShowEditProfileCommand");
            var edit = await app.WaitFor<EditProfileViewModel>();
            edit.EditProfileModels[6].Value = 18.3.ToHandicapText();
            await app.Send("SaveChangesCommand");

            Assert.Equal(18.3, (double)(await Golfer.ProfileAsync(app.ServerUrl))["hcp"]);
        }

        /// <summary>
        /// The bag overview lists the seeded clubs; adding the 5 iron and retiring the 7 iron
        /// is saved and the overview follows.
        /// </summary>
        [Fact]
        public async Task AClubIsAddedAndAnotherRetired()
        {
            await using var app = await AppTestHost.StartAsync();
            await Golfer.SignInAsync(app);
            await app.Send("FragmentInfo 0");
            await app.WaitFor<PlayerProfileTabViewModel>();
            // The bag opens only once the profile service has initialised; a tap before is ignored.
            await AppTestHost.WaitUntil(() => app.Resolve<IProfileService>().InitializeTask?.IsSuccessfullyCompleted == true);
            await app.Send("ShowMyBagCommand");
            var overview = await app.WaitFor<PlayerMyBagOverViewModel>();
            await AppTestHost.WaitUntil(() => Types(overview.ClubList).Count() == 3);
            Assert.Equal(new[] { "Driver", "7Iron", "PitchingWedge" }, Types(overview.ClubList));

            await app.Send("EditMyBagCommand");
            var edit = await app.WaitFor<PlayerEditMyBagViewModel>();
            // The view gets these clubs once, in a state post when it first appears.
            var clubs = (List<BagClubModel>)typeof(PlayerEditMyBagViewModel).GetField("_clubModels", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(edit);
            edit.ClubSelectedCommand.Execute(clubs.Single(c => c.BagClub?.Data.ClubHead.Type == "5Iron"));
            edit.ClubSelectedCommand.Execute(clubs.Single(c => c.BagClub?.Data.ClubHead.Type == "7Iron"));
            await app.Send("ActionCommand");

            Assert.Same(overview, await app.WaitFor<PlayerMyBagOverViewModel>());
            await AppTestHost.WaitUntil(() => Types(overview.ClubList).Contains("5Iron"));
            Assert.Equal(new[] { "Driver", "5Iron", "PitchingWedge", "7Iron" }, Types(overview.ClubList));
            Assert.Equal(new[] { true, true, true, false }, overview.ClubList.Where(c => c.BagClub != null).Select(c => c.IsActive));
        }

        /// <summary>
        /// Friends is off in this build: the profile tab hides it and the privacy settings
        /// have no friends row.
        /// </summary>
        [Fact]
        public async Task FriendsStayOff()
        {
            await using var app = await AppTestHost.StartAsync();
            await Golfer.SignInAsync(app);
            await app.Send("FragmentInfo 0");
            var profile = await app.WaitFor<PlayerProfileTabViewModel>();
            Assert.False(profile.IsFriendsEnabled);

            await app.Send("ShowSettingsCommand");
            await app.WaitFor<SettingsViewModel>();
            await app.Send("ItemSelectedCommand 3"); // account header, profile, password, privacy
            var privacy = await app.WaitFor<PrivacyPreferenceViewModel>();
            Assert.Equal(2, privacy.SettingsStateObservable().Value.Count);
        }

        /// <summary>
        /// The friends list loads from the cloud; with no friends it has no section and no error.
        /// </summary>
        [Fact]
        public async Task FriendsListLoads()
        {
            await using var app = await AppTestHost.StartAsync();
            await Golfer.SignInAsync(app);
            Assert.Empty(await app.Resolve<IFriendsRepository>().GetAllFriends(default));
        }

        private static IEnumerable<string> Types(IEnumerable<BagClubModel> clubs) =>
            (clubs ?? Enumerable.Empty<BagClubModel>()).Where(c => c.BagClub != null).Select(c => c.BagClub.Data.ClubHead.Type);
    }
}
