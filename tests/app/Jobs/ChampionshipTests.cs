/*
 * Drives the app through the signed-in golfer's path from Home into a championship game. Before
 * start, the server's seed is changed so the account has a membership and the app configuration
 * switches the Bullseye championship on until a date ten days ahead. The test then checks the Home
 * card and its date, and follows bay selection and the rules screen to the game.
 */
using System;
using System.Globalization;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Models.Games.Templates;
using SyvaTro.DrivingRangeApp.Repository.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Championship;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using SyvaTro.DrivingRangeApp.ViewModels.Home;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection;
using Xunit;

namespace SyvaTro.Tests.App.Jobs
{
    [Collection("App")]
    public class ChampionshipTests
    {
        /// <summary>
        /// The cloud's app configuration turns the championship on until a date; Home shows
        /// the card with that date, and the signed-in golfer starts it through its rules.
        /// </summary>
        [Fact]
        public async Task TheServedChampionshipShowsUntilItsDateAndStartsAChampionshipGame()
        {
            // One value is used as both the membership end and the championship end, so the card's
            // date can be compared with exactly what was seeded; ten days ahead keeps it in the
            // future for the whole run.
            var expires = DateTimeOffset.UtcNow.AddDays(10);
            await using var app = await AppTestHost.StartAsync(changeSeed: seed =>
            {
                seed["account"]["membershipExpiresAt"] = expires;
                // Sets the switch and its expiry date together under the app's configuration key
                // in the seed.
                seed["appConfigurations"]["syvatro-golf-app"] = new JsonObject { ["enableBullsEyeTournaments"] = true, ["bullsEyeTournamentsExpirationDate"] = expires };
            });
            await Golfer.SignInAsync(app);
            // The app fetches the configuration in the background when it starts.
            await AppTestHost.WaitUntil(() => app.Resolve<IAppConfigurationRepository>().IsBullseyeChampionshipAvailable());
            // Sent before PlayOnRangeCommand, in the same order the other signed-in tests use to
            // reach Home.
            await app.Send("FragmentInfo 2");
            await app.Send("PlayOnRangeCommand");
            var home = (HomeViewModel)app.Current;
            Assert.True(home.IsChampionshipCardVisible);
            // The title must end with the expiry in local time, formatted "MMMM dd" (full month
            // name, two-digit day) in the current culture and upper-cased.
            Assert.EndsWith(expires.LocalDateTime.ToString("MMMM dd", CultureInfo.CurrentCulture).ToUpper(), home.BullseyeChampionshipTitle);

            await home.StartChampionshipCommand.ExecuteAsync();
            await app.WaitFor<BaySelectionViewModel>();
            // Picks the first bay in the list, index 0; the rules screen is awaited only after a
            // bay is chosen.
            await app.Send("SelectedBayItemChangedCommand 0");
            await app.WaitFor<BullseyeChampionshipRulesViewModel>();
            await app.Send("ContinueCommand");
            var game = await app.WaitFor<BullsEyeViewModel>();
            // Reaching the Bullseye screen alone doesn't show a championship was started, so the
            // current game's template type is checked.
            Assert.IsType<BullsEyeChampionship>(game.CurrentGame.Template);
        }
    }
}
