/*
 * Tests Bullseye in three ways. A demo game checks that one simulated shot raises the active
 * player's score. A signed-in lobby checks that adding a guest fails when requests for guest
 * tokens throw, and that the app prints its generic error text. A direct call to
 * BullsEyeGame.ScoreFromStroke checks which target a landed ball is scored against.
 */
using System;
using System.Net.Http;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Games.Templates;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using SyvaTro.DrivingRangeApp.ViewModels.Home;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection;
using Xunit;

namespace SyvaTro.Tests.App.Jobs
{
    [Collection("App")]
    public class GamesTests
    {
        [Fact]
        public async Task ABullseyeShotScoresForThePlayer()
        {
            await using var app = await DemoRange.StartAtHomeAsync();
            var home = (HomeViewModel)app.Current;
            // The Bullseye template is passed from Home; the lobby and the how-to screen each take
            // one StartGameCommand.
            await DemoRange.StartActivityAsync(app, home.StartGameCommand.ExecuteAsync(home.BullsEyeTemplate));
            await app.WaitFor<GamesLobbyViewModel>();
            await app.Send("StartGameCommand");
            await app.WaitFor<GameHowToViewModel>();
            await app.Send("StartGameCommand");
            var game = await app.WaitFor<BullsEyeViewModel>();
            Assert.Equal(0, game.ActivePlayer.TotalScore);

            // The shot scores when its carry has flown, seconds after it reaches the screen.
            game.DemoSimulateShotCommand.Execute();
            // Polls because the score arrives after the carry has flown; any total of 50 or more
            // passes.
            await AppTestHost.WaitUntil(() => game.ActivePlayer.TotalScore >= 50);
        }

        /// <summary>
        /// A guest that the range can't create is reported to the player in the lobby.
        /// </summary>
        [Fact]
        public async Task AGuestTheRangeCannotCreateIsReported()
        {
            // The expiry is seeded as an ISO 8601 round-trip string ("O") here, not as a
            // DateTimeOffset.
            await using var app = await AppTestHost.StartAsync(changeSeed: seed => seed["account"]["membershipExpiresAt"] = DateTimeOffset.UtcNow.AddDays(1).ToString("O"));
            await Golfer.SignInAsync(app);
            await app.Send("FragmentInfo 2");
            await app.Send("PlayOnRangeCommand");
            await app.WaitFor<HomeViewModel>();
            // The template is named as a command argument here, unlike the demo test, which passes
            // home.BullsEyeTemplate directly.
            await app.Send("StartGameCommand BullsEyeTemplate");
            await app.WaitFor<BaySelectionViewModel>();
            await app.Send("SelectedBayItemChangedCommand 0");
            await app.WaitFor<GamesLobbyViewModel>();
            await app.Send("ShowChildViewModelsCommand");
            await app.Send("back");
            // Opens the lobby's child views, then goes back and waits for the players tab, where
            // AddPlayerCommand is sent.
            await app.WaitFor<GamesPlayerTabViewModel>();

            // The range stops handing out guest tokens; the rest of it still answers.
            HttpExtensions.ReplaceHttpClient(new HttpClient(new NoGuestTokens { InnerHandler = new HttpClientHandler() }));
            await app.Send("AddPlayerCommand");
            // The thrown HttpRequestException must surface as the unknown-error text in the app's
            // output.
            await AppTestHost.WaitUntil(() => app.Output.Contains(Strings.ErrorHandlingServiceUnknownError));
        }

        /// <summary>
        /// Throws for any request whose path ends in /temptoken, as an unreachable host would;
        /// every other request is passed on to a plain HttpClientHandler.
        /// </summary>
        private class NoGuestTokens : DelegatingHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
                request.RequestUri.AbsolutePath.EndsWith("/temptoken") ? throw new HttpRequestException("The range is unreachable.") : base.SendAsync(request, cancellationToken);
        }

        /// <summary>
        /// The best score counts: a ball in the 150 m target's circle that lies nearer the pin of a
        /// missed target scores the circle's points.
        /// </summary>
        [Fact]
        public void ABallInAFarTargetsCircleScoresItsPoints()
        {
            // Builds a target at a site position from X and Z only.
            Target At(string id, double x, double z) => new Target { Id = id, SiteLocation = new SiteCoordinate { X = x, Z = z } };
            // The ball lands at (135, 0, 6), with the bay at the origin. The near pin (130, 20) is
            // about 14.9 away (5 in x, 14 in z) and the far pin (150, 0) about 16.2 (15 in x, 6 in
            // z). So the near pin is closer, yet the ball lies in the far target's circle.
            var result = new BullsEyeGame().ScoreFromStroke(new LandedStroke(new Vector3(135, 0, 6)), new Bay { SiteLocation = new SiteCoordinate() },
                new[] { At("near", 130, 20), At("far", 150, 0) }, null, "Carry", null, new GamePlayer());
            // Expects the far target and 400 points: its circle's score beats the missed near
            // target.
            Assert.Equal(("far", 400), (result.Target.Id, result.Score));
        }

        /// <summary>
        /// A StrokeWrapper with only its first and carry positions set: the ball starts at the
        /// origin and lands at the given point.
        /// </summary>
        private class LandedStroke : StrokeWrapper
        {
            public LandedStroke(Vector3 carry) : base(false, null, null)
            {
                SiteFirstBallPosition = Vector3.Zero;
                SiteCarryBallPosition = carry;
            }
        }
    }
}
