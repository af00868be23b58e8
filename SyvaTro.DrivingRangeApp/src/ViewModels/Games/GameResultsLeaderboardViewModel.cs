/*
 * Extends the results screen with a list of game models, created empty, and a command that closes
 * this screen. Two helpers feed data into those models. One replays player score updates into
 * every model. The other hands target updates to every model on the main thread.
 */
namespace SyvaTro.DrivingRangeApp.ViewModels.Games
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using MvvmCross.Commands;
    using MvvmCross.Navigation;
    using MvvmCross.ViewModels;
    using SyvaTro.Api.Range.Abstractions.Models;
    using SyvaTro.AppCore.Services.Interfaces;
    using SyvaTro.DrivingRangeApp.Models.Events.Game;
    using SyvaTro.DrivingRangeApp.Models.Events.Session;
    using SyvaTro.DrivingRangeApp.Models.Games.GameModels;
    using SyvaTro.DrivingRangeApp.Services.Interfaces;

    public class GameResultsLeaderboardViewModel : GameResultsViewModel
    {
        public List<IGameModel> GameModels { get; }

        public IMvxAsyncCommand CloseCommand { get; }

        public GameResultsLeaderboardViewModel(
            IPropertyInfoService propertyInfoService,
            IMvxNavigationService navigationService,
            IQuavitoEventService eventService,
            IUserInteraction userInteraction,
            IGameService gameService,
            IProgressHudService progressHudService,
            IErrorHandlingService errorHandlingService,
            ISettingsService settingsService)
        : base(navigationService, eventService, userInteraction, gameService, progressHudService, errorHandlingService, settingsService)
        {
            GameModels = new List<IGameModel>();

            CloseCommand = new MvxAsyncCommand(DoCloseCommand);
        }

        private Task DoCloseCommand()
        {
            return NavigationService.Close(this);
        }

        /// <summary>
        /// Null event sequences and null entries are skipped, as are events with no player or a
        /// blank PlayerId. Each remaining event goes to every model in turn, so gameModels must not
        /// be null.
        /// </summary>
        private static void ReplayScoreEvents(IEnumerable<PlayerScoreUpdatedEventArgs> events, IEnumerable<IGameModel> gameModels)
        {
            if (events == null)
            {
                return;
            }

            foreach (var eventArgs in events.Where(item => item != null))
            {
                if (string.IsNullOrWhiteSpace(eventArgs.Player?.PlayerId))
                {
                    continue;
                }

                foreach (var gameModel in gameModels)
                {
                    gameModel.PlayerScoreUpdated(eventArgs);
                }
            }
        }

        /// <summary>
        /// Does nothing unless the game uses targets and both targets and bay are present; bay is
        /// only checked here, not passed on.
        /// </summary>
        private void UpdateTargets(List<Target> targets, bool usesTargets, Bay bay, IEnumerable<PlayerScoreUpdatedEventArgs> events, IEnumerable<IGameModel> gameModels)
        {
            if (!usesTargets)
            {
                return;
            }

            if (targets == null || bay == null)
            {
                return;
            }

            // Model updates are marshalled to the main thread. Events is turned into a fresh list
            // for each model, so it must not be null.
            InvokeOnMainThread(() =>
            {
                foreach (var gameModel in gameModels)
                {
                    gameModel.UpdateTargets(targets, events.ToList());
                }
            });
        }
    }
}
