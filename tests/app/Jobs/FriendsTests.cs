/*
 * Signs the golfer in, turns friends on through the debug settings service, and uses the app's
 * screens to find a second seeded player and send him a request. His side is played through
 * Golfer.GraphqlAsync with his own credentials: reading received requests, accepting the first
 * one, and later reading his accepted friends. The test then walks back to the same friends
 * screen, checks it shows one accepted section with the friend, and opens his profile by a command
 * path.
 */
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Gql.Models;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Models.Friends;
using SyvaTro.DrivingRangeApp.ViewModels.Friends;
using SyvaTro.DrivingRangeApp.ViewModels.Player;
using Xunit;

namespace SyvaTro.Tests.App.Jobs
{
    [Collection("App")]
    public class FriendsTests
    {
        /// <summary>
        /// Credentials of the second seeded account, used in this file only for the GraphQL calls
        /// made as that player's own device.
        /// </summary>
        private const string Alex = "alex@example.com";
        private const string AlexPassword = "range-alex-1";

        /// <summary>
        /// With friends switched on in the debug settings, the golfer finds the seeded Alex and
        /// sends a request; once Alex accepts on his own device, each has the other on his friends
        /// list.
        /// </summary>
        [Fact]
        public async Task ARequestAcceptedMakesTwoFriends()
        {
            await using var app = await AppTestHost.StartAsync();
            await Golfer.SignInAsync(app);
            // As the debug menu's Friends screen saves it.
            app.Resolve<IDebugSettingsService>().IsFriendsFeatureEnabled = true;
            // Selects the tab that the next line waits for, the player profile.
            await app.Send("FragmentInfo 0");
            await app.WaitFor<PlayerProfileTabViewModel>();
            await app.Send("NavigateToFriendsCommand");
            var friends = await app.WaitFor<FriendsViewModel>();
            friends.OnSearchCardClicked();
            var search = await app.WaitFor<FriendsSearchViewModel>();
            // The search runs asynchronously, so its state is polled next until it is a Success
            // holding at least one friend.
            search.OnSearchChanged("albatross");
            await AppTestHost.WaitUntil(() => search.FriendsSearchState().Value is FriendsSearchState.Success { Friends: var found } && found.Any());
            // Exactly one match is expected, and its title is checked.
            var alex = Assert.Single(((FriendsSearchState.Success)search.FriendsSearchState().Value).Friends);
            Assert.Equal("Alex Albatross", alex.Title);
            await search.NavigateToCommand.ExecuteAsync(alex);
            var profile = await app.WaitFor<FriendsProfileViewModel>();
            await app.Send("AddFriendCommand");
            // Waits for the Pending status, so the request is known to exist on the server before
            // the GraphQL read below indexes the first received request.
            await AppTestHost.WaitUntil(() => profile.FriendProfileStateObservable().Value is FriendsProfileState.ProfileState { Friend.FriendStatus: FriendsStatus.Pending });

            var received = await Golfer.GraphqlAsync(app.ServerUrl, Alex, AlexPassword, "friends-all.graphql", new { });
            // Takes the id of the first received request; with only this request pending, it is
            // the golfer's.
            var request = (string)received["me"]["friends"]["received"][0]["id"];
            await Golfer.GraphqlAsync(app.ServerUrl, Alex, AlexPassword, "friends-accept.graphql", new { friendshipId = request });
            await app.Send("back");
            await app.Send("back");
            // Two backs leave the profile and the search; Assert.Same checks the app returned to
            // the existing friends view model, whose state is then awaited to turn into the list.
            Assert.Same(friends, await app.WaitFor<FriendsViewModel>());
            await AppTestHost.WaitUntil(() => friends.FriendsStateObservable().Value is FriendsState.FriendsListState);
            var section = Assert.Single(((FriendsState.FriendsListState)friends.FriendsStateObservable().Value).FriendsSections);
            // The single section must be Accepted and hold just the one friend.
            Assert.Equal((FriendsStatus.Accepted, "Alex Albatross"), (section.Section.Status, section.Friends.Single().Title));
            var alexsFriends = await Golfer.GraphqlAsync(app.ServerUrl, Alex, AlexPassword, "friends-all.graphql", new { });
            // Checks the acceptance from the other side: the second player's first accepted friend
            // has the golfer's player name.
            Assert.Equal("Golfer", (string)alexsFriends["me"]["friends"]["accepted"][0]["friends"][0]["person"]["playerName"]);
            // A tap on the friend's row, by its path in the posted sections, opens his profile.
            await app.Send("NavigateToCommand FriendsSections[0].Friends[0]");
            var friend = await app.WaitFor<FriendsProfileViewModel>();
            // The profile's state loads after the screen appears, so it is polled until it names
            // the friend.
            await AppTestHost.WaitUntil(() => friend.FriendProfileStateObservable().Value is FriendsProfileState.ProfileState { Friend.Title: "Alex Albatross" });
        }
    }
}
