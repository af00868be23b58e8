/*
 * Posts an ended Bullseye game straight to the server's REST endpoints, as the bay's device would,
 * with a leaderboard built around the golfer's id. It then signs the golfer in through the app and
 * checks the leaderboard tab. One test ranks two players. The other puts a first page of 25 tied
 * players above the golfer and checks that loading more brings in the 26th row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using Xunit;

namespace SyvaTro.Tests.App.Jobs
{
    [Collection("App")]
    public class LeaderboardTests
    {
        /// <summary>
        /// Ends a Bullseye game on the range (posted by the bay's device) whose leaderboard is made
        /// from the golfer's id.
        /// </summary>
        private static async Task EndGameAsync(AppTestHost app, System.Func<string, IEnumerable<object>> leaderBoardOf)
        {
            // A client of its own, separate from the app, authorised with a bearer token from a
            // password grant for the golfer.
            using var http = new HttpClient { BaseAddress = app.ServerUrl };
            var token = await http.PostAsync("connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "password", ["username"] = Golfer.Email, ["password"] = Golfer.Password, ["client_id"] = "tests"
            }));
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)JsonNode.Parse(await token.Content.ReadAsStringAsync())["access_token"]);
            // Posts JSON, throws on any non-success status through EnsureSuccessStatusCode, and
            // parses the body; a failing step stops the setup there.
            async Task<JsonNode> Post(string path, object body) => JsonNode.Parse(await (await http.PostAsJsonAsync(path, body)).EnsureSuccessStatusCode().Content.ReadAsStringAsync());
            // Creates a session, then a Game activity of the Bullseye type in it, then places that
            // activity on bay 1.
            var session = (string)(await Post("api/sessions", new { }))["sessionId"];
            var game = (string)(await Post($"api/sessions/{session}/activities", new { kind = "Game", type = "urn:syvatro:dr:bulls-eye:1" }))["id"];
            await Post("api/bays/bay-1/players", new { activityId = game });
            // The profile's sub claim is used as the golfer's player id, so the app can mark that
            // leaderboard row as the golfer's own.
            var golfer = (string)JsonNode.Parse(await http.GetStringAsync("api/account/profile"))["sub"];
            var leaderBoard = leaderBoardOf(golfer);
            // The leaderboard travels as the payload of an ActivityData message, posted before the
            // game is ended.
            await Post($"api/activities/{game}/messages", new { message = new { type = "ActivityData", payload = new { leaderBoard } } });
            await Post($"api/activities/{game}/end", new { });
        }

        /// <summary>
        /// A Bullseye game ended on the range (posted by the bay's device) ranks its players on
        /// the cloud's leaderboard; the golfer's tab lists them in order, with the golfer's own row.
        /// </summary>
        [Fact]
        public async Task AnEndedGameRanksItsPlayersOnTheLeaderboardTab()
        {
            // The game is ended before the golfer signs in, so the tab finds it on its first load.
            await using var app = await AppTestHost.StartAsync();
            // The guest scores 900 and the golfer 700, so the golfer ranks second.
            await EndGameAsync(app, golfer => new object[] { new { player = new { id = golfer, nickname = "Golfer" }, value1 = 700 }, new { player = new { id = "guest-1", nickname = "Guest" }, value1 = 900 } });

            await Golfer.SignInAsync(app);
            await app.Send("FragmentInfo 3");
            var tab = await app.WaitFor<GamesLeaderboardsViewModel>();
            await AppTestHost.WaitUntil(() => tab.Leaderboard.Count == 2);
            // Rows come in descending score order with names upper-cased, and only the golfer's
            // row has IsMe set.
            Assert.Equal(new[] { ("GUEST", 900, false), ("GOLFER", 700, true) }, tab.Leaderboard.Select(r => (r.PlayerName, r.PlayerScore, r.IsMe)));
            // The golfer's own summary: rank "2" as a string, with 700.
            Assert.Equal(("2", 700), (tab.PlayerNumber, tab.PlayerScore));
        }

        /// <summary>
        /// A full first page of players tied at the top: loading more fetches the rows after them.
        /// </summary>
        [Fact]
        public async Task LoadingMoreAfterAPageTiedAtTheTopFetchesTheNextRows()
        {
            await using var app = await AppTestHost.StartAsync();
            // Twenty-five guests at 900, then the golfer at 700: 26 entries, with the golfer alone
            // below the tie.
            await EndGameAsync(app, golfer => Enumerable.Range(1, 25).Select(i => (object)new { player = new { id = $"guest-{i}", nickname = $"Guest {i}" }, value1 = 900 })
                .Append(new { player = new { id = golfer, nickname = "Golfer" }, value1 = 700 }));

            await Golfer.SignInAsync(app);
            await app.Send("FragmentInfo 3");
            var tab = await app.WaitFor<GamesLeaderboardsViewModel>();
            // A full first page is 25 rows, all tied at 900; the wait also needs LoadMoreCommand
            // to be executable, showing more rows are offered.
            await AppTestHost.WaitUntil(() => tab.Leaderboard.Count == 25 && tab.LoadMoreCommand.CanExecute());
            await app.Send("LoadMoreCommand");
            // After loading more there must be 26 rows and no load in progress, so the fetch
            // continued past the tied rows.
            await AppTestHost.WaitUntil(() => tab.Leaderboard.Count == 26 && !tab.IsLoading);
            // Index 25, the 26th row, is the golfer's.
            Assert.Equal(("GOLFER", 700, true), (tab.Leaderboard[25].PlayerName, tab.Leaderboard[25].PlayerScore, tab.Leaderboard[25].IsMe));
        }
    }
}
