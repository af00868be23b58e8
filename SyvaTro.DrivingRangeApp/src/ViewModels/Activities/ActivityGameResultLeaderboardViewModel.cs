/*
 * Shows a game result's leaderboard as one page of a view pager. Prepare stores the navigation
 * parameter, and Initialize builds the rows from it afterwards, so Prepare has to come first.
 * MvvmCross calls them in that order. The rows are built on a thread-pool task. A property change
 * is then raised so the view rebinds. Each row comes from one leaderboard entry that has a primary
 * value, and the game template formats it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Games.Leaderboard;
using SyvaTro.DrivingRangeApp.Resources;
using MvvmCross.Navigation;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities
{
    public class ActivityGameResultLeaderboardViewModel : Bases.BaseViewPagerChildViewModel<ActivityGameResultParameter>
    {
        #region Constructors
        public ActivityGameResultLeaderboardViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService) : base(eventService, navigationService)
        {

        }
        #endregion

        public override string TestIdentifier => "ActivityGameResult_GameResult_LeaderboardID";

        public override string Title => Strings.ActivityGameLeaderboardTitle;
        public override string LogoNormal => string.Empty;
        public override string LogoSelected => string.Empty;


        #region Properties

        /// <summary>
        /// This returns a constant false, so the base constructor's virtual call already sees false
        /// and never subscribes to demo mode changes for this page.
        /// </summary>
        public override bool ShowDemoButtons => false;

        public ActivityGameResultParameter Parameter
        {
            get;
            private set;
        }

        public List<GameLeaderBoardItem> LeaderBoard
        {
            get;
            private set;
        }

        /// <summary>
        /// This yields null while Parameter or its GameTemplate is null, for example before Prepare
        /// has run.
        /// </summary>
        public string ScoreShortUnit
        {
            get
            {
                return Parameter?.GameTemplate?.ScoreShortUnit;
            }
        }

        public string MaxScoreString
        {
            get
            {
                return Parameter?.GameTemplate?.MaxScoreString;
            }
        }
        #endregion

        #region Overrides
        public override void Prepare(ActivityGameResultParameter parameter)
        {
            Parameter = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // This task is not awaited, so Initialize returns before LeaderBoard is set.
            // LeaderBoard stays null until then. The change notification is raised from the
            // background thread.
            Task.Run(() =>
            {
                LeaderBoard = GetLeaderBoard(Parameter);
                RaisePropertyChanged(() => LeaderBoard);
            });
        }
        #endregion

        #region Helper methods
        private static List<GameLeaderBoardItem> GetLeaderBoard(ActivityGameResultParameter parameter)
        {
            // Sorting happens before filtering, so entries keep their SortOrder sequence. For
            // example, entries with SortOrder 2, 1 and 3, where 3 has no Value1, give rows for 1
            // then 2. Every row starts with IsActive false, and the score is formatted with a null
            // first argument.
            return parameter.Leaderboard.OrderBy(i => i.SortOrder).Where(item => item.Value1.HasValue).Select(item => new GameLeaderBoardItem()
            {
                UsesFlagIcon = parameter.GameTemplate.GameUsesFlagIcon,
                PlayerId = item.Player.Id,
                Color = item.Player.Color,
                CurrentRankString = item.Position,
                Name = item.Player.Nickname,
                PrimaryScore = parameter.GameTemplate.GetFormattedScore(null, item.Value1.Value),
                ScoreUnit = parameter.GameTemplate.ScoreUnit,
                ScoreShortUnit = parameter.GameTemplate.ScoreShortUnit,
                ShotsTaken = item.NumberOfStrokes,
                ShotsPerRound = item.NumberOfStrokesPerRound,
                IsActive = false
            }).ToList();
        }
        #endregion
    }
}
