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
        /// A Bullseye game ended on the range (posted by the bay's device) ranks its players on
        /// the cloud's leaderboard; the golfer's tab lists them in order, with the golfer's own row.
        /// </summary>
        [Fact]
        public async Task AnEndedGameRanksItsPlayersOnTheLeaderboardTab()
        {
            await using var app = await AppTestHost.StartAsync();
            using (var http = new HttpClient { BaseAddress = app.ServerUrl })
            {
                var token = await http.PostAsync("connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["grant_type"] = "password", ["username"] = Golfer.Email, ["password"] = Golfer.Password, ["client_id"] = "tests"
                }));
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)JsonNode.Parse(await token.Content.ReadAsStringAsync())["access_token"]);
                async Task<JsonNode> Post(string path, object body) => JsonNode.Parse(await (await http.PostAsJsonAsync(path, body)).EnsureSuccessStatusCode().Content.ReadAsStringAsync());
                var session = (string)(await Post("api/sessions", new { }))["sessionId"];
                var game = (string)(await Post($"api/sessions/{session}/activities", new { kind = "Game", type = "urn:syvatro:dr:bulls-eye:1" }))["id"];
                await Post("api/bays/bay-1/players", new { activityId = game });
                var golfer = (string)JsonNode.Parse(await http.GetStringAsync("api/account/profile"))["sub"];
                var leaderBoard = new[] { new { player = new { id = golfer, nickname = "Golfer" }, value1 = 700 }, new { player = new { id = "guest-1", nickname = "Guest" }, value1 = 900 } };
                await Post($"api/activities/{game}/messages", new { message = new { type = "ActivityData", payload = new { leaderBoard } } });
                await Post($"api/activities/{game}/end", new { });
            }

            await Golfer.SignInAsync(app);
            await app.Send("FragmentInfo 3");
            var tab = await app.WaitFor<GamesLeaderboardsViewModel>();
            await AppTestHost.WaitUntil(() => tab.Leaderboard.Count == 2);
            Assert.Equal(new[] { ("GUEST", 900, false), ("GOLFER", 700, true) }, tab.Leaderboard.Select(r => (r.PlayerName, r.PlayerScore, r.IsMe)));
            Assert.Equal(("2", 700), (tab.PlayerNumber, tab.PlayerScore));
        }
    }
}
