using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using SyvaTro.DrivingRangeApp.ViewModels.Home;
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
            await DemoRange.StartActivityAsync(app, home.StartGameCommand.ExecuteAsync(home.BullsEyeTemplate));
            await app.WaitFor<GamesLobbyViewModel>();
            await app.Send("StartGameCommand");
            await app.WaitFor<GameHowToViewModel>();
            await app.Send("StartGameCommand");
            var game = await app.WaitFor<BullsEyeViewModel>();
            Assert.Equal(0, game.ActivePlayer.TotalScore);

            // The shot scores when its carry has flown, seconds after it reaches the screen.
            game.DemoSimulateShotCommand.Execute();
            await AppTestHost.WaitUntil(() => game.ActivePlayer.TotalScore >= 50);
        }
    }
}
