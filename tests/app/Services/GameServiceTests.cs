/*
 * Drives a game invitation end to end against the host's server. The app signs in, connects to the
 * site and sets up its session, while a second HttpClient acts as another player with a temporary
 * token of its own. That player opens a session, a bulls-eye game activity and an invitation for
 * this app's player. The app's prompt is answered with Accept and leads to bay selection. Game
 * messages are then posted for the activity, one of them with a repeated correlation id.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection;
using Xunit;

namespace SyvaTro.Tests.App.Services
{
    [Collection("App")]
    public class GameServiceTests
    {
        [Fact]
        public async Task AnotherPlayersInvitationIsAskedAndAcceptedAndEachGameMessageAppliesOnce()
        {
            await using var app = await AppTestHost.StartAsync();
            await app.SignInAsync();
            var site = app.Resolve<ISiteService>();
            await site.ConnectAsync();
            var sessions = app.Resolve<ISessionService>();
            await sessions.SetupSessionAndTryResume(site);
            var games = app.Resolve<IGameService>();
            var me = sessions.CurrentSession.PlayerId;

            // Another player, on a device of its own, starts a game and invites this one.
            using var rival = new HttpClient { BaseAddress = new Uri(app.ServerUrl, "api/") };
            // Posts JSON, throws on a status that is not a success and parses the reply body, so
            // any step the server rejects stops the test there.
            async Task<JsonNode> Post(string path, object body) =>
                JsonNode.Parse(await (await rival.PostAsJsonAsync(path, body)).EnsureSuccessStatusCode().Content.ReadAsStringAsync());
            rival.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)(await Post("temptoken", new { playerName = "Rival" }))["access_token"]);
            var session = await Post("sessions", new { });
            var activity = (string)(await Post($"sessions/{session["sessionId"]}/activities", new { kind = "Game", type = "urn:syvatro:dr:bulls-eye:1" }))["id"];
            await Post($"activities/{activity}/invitations", new { playerId = me });

            await app.Answer("Accept");
            Assert.Contains("Game Invitation: You have been invited to", app.Output);
            await app.WaitFor<BaySelectionViewModel>();
            var game = games.GetOrCreateGame(activity, null);
            Assert.False(game.Players[me].HasJoined);

            Task Message(string correlationId, string type, object payload) =>
                Post($"activities/{activity}/messages", new { correlationId, message = new { type, payload } });
            await Message("rename-1", "PlayerNameChanged", new { playerId = me, name = "ACE" });
            // Reuses the correlation id of the rename above with another name. The final check
            // that the name is still ACE shows this second message was not applied.
            await Message("rename-1", "PlayerNameChanged", new { playerId = me, name = "BOGEY" });
            await Message("start-1", "GameStarted", new { gameSettings = new { } });
            await AppTestHost.WaitUntil(() => game.IsStarted);
            Assert.Equal("ACE", game.Players[me].Name);
        }
    }
}
