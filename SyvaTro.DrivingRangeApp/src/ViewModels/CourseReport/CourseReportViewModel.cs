/*
 * Turns a played course activity into per-hole rendering data and a scorecard grid, then moves
 * hole selection between them. Prepare must run first: it fills HoleInfoList, the headers and one
 * score row per player, and the players and total columns, all from the activity's scorecard.
 * Initialize then shows hole 0 and prefetches the remaining hole images in the background. The
 * next, previous and change-hole commands work on two positions, a scorecard column index and a
 * hole index. They differ because each nine-hole group ends with a summary column. Every move goes
 * through ChangeHole, which renders the hole, moves the selection highlight and notifies the view.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.SkiaCore.Skia3dRenderings;
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport.Cells;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Exceptions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport.ScoreCard;
using System.Threading;
using SyvaTro.AppCore.ImageLoading;
using SkiaSharp;
using SyvaTro.AppCore.Golf.Renderings.CourseReports;
using SyvaTro.Api.Range.Gql;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Extensions;

namespace SyvaTro.DrivingRangeApp.ViewModels.CourseReport
{
    public partial class CourseReportViewModel : BaseViewModel<CourseReportViewModel.NavigationParameters>
    {
        /// <summary>
        /// Raised on the main thread after each hole change, once the selection flags on headers
        /// and score cells are updated, so the view can refresh its scorecard adapter.
        /// </summary>
        private readonly MvxInteraction _notifyAdapterInteraction = new MvxInteraction();

        public IMvxInteraction NotifyAdapterInteraction => _notifyAdapterInteraction;

        public CourseReportViewModel(
            ILogger<CourseReportViewModel> logger,
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            IUnitSystemInfoService unitSystemInfoService,
            IPropertyInfoService propertyInfoService,
            IPlatformHelperService platformHelperService,
            IClubService clubService,
            ILanguageService languageService,
            IQuavitoImageLoader imageLoader)
            : base(eventService, navigationService)
        {
            _logger = logger;
            _unitSystemInfoService = unitSystemInfoService;
            _propertyInfoService = propertyInfoService;
            _clubService = clubService;
            _imageLoader = imageLoader;

            ShowPreviousHoleCommand = new MvxAsyncCommand(DoShowPreviousHole);
            ShowNextHoleCommand = new MvxAsyncCommand(DoShowNextHole);
            ChangeHoleCommand = new MvxAsyncCommand<int>(DoChangeHoleIndexSelection);
            CloseCommand = new MvxAsyncCommand(DoCloseCommand);

            // The render view model draws the selected hole; ChangeHole hands it one
            // HoleRenderingInformation at a time.
            RenderViewModel = new CourseReportRenderViewModel(new SkiaSceneBaseRenderer(), platformHelperService, languageService, imageLoader);
            ScoreCardViewModel = new ScorecardViewModel();
            PlayersColumnViewModel = new PlayersColumnViewModel(_holeText, _parText);
            // The subtitle starts empty and is set to the course par total by SetCourseTotalScore
            // during Prepare.
            TotalScoreColumnViewModel = new TotalScoreColumnViewModel(TotalText, string.Empty);
        }

        private string _parText => Strings.CourseReport_Par;
        private string _holeText => Strings.CourseReport_Hole;
        public string TotalText => Strings.CourseReport_Total;
        /// <summary>
        /// The unit comes from the format info of the "CarryActual" measurement property, and all
        /// hole and course distances are shown with it.
        /// </summary>
        public string DistanceUnit => _propertyInfoService.GetMeasurementPropertyFormatInfo("CarryActual").ShortUnit;
        #region PROPERTYS

        private string _courseName = string.Empty;
        private List<HoleRenderingInformation> _holeInfoList = new List<HoleRenderingInformation>();

        public string CourseName
        {
            get => _courseName.ToUpper();
            private set => SetProperty(ref _courseName, value);
        }

        /// <summary>
        /// With par 72 and a converted distance of 6000, this reads as the upper-cased par text,
        /// then "72 - 6000" and the distance unit.
        /// </summary>
        public string CourseInfoText => $"{_parText.ToUpper()} {_coursePar} - {_courseTotalDistance} {DistanceUnit}";

        public List<HoleRenderingInformation> HoleInfoList
        {
            get => _holeInfoList;
            set => SetProperty(ref _holeInfoList, value);
        }

        public int SelectedHoleIndex
        {
            get => _selectedHoleIndex;
            private set
            {
                // HoleNumberText and HoleDistanceText are computed from the selected hole, so they
                // are re-raised only when the index actually changes.
                if (SetProperty(ref _selectedHoleIndex, value))
                {
                    RaisePropertyChanged(nameof(HoleNumberText));
                    RaisePropertyChanged(nameof(HoleDistanceText));
                }
            }
        }

        /// <summary>
        /// Indexes HoleInfoList directly, so the hole text properties throw until Prepare has
        /// filled the list, and for any index past its end.
        /// </summary>
        private HoleRenderingInformation _selectedHole => HoleInfoList[SelectedHoleIndex];

        public string HoleNumberText => $"{_holeText.ToUpper()} {_selectedHole.HoleNumber}";

        public string HoleDistanceText => $"{_selectedHole.HoleLength} {DistanceUnit}";

        #endregion

        /// <summary>
        /// Builds everything from the activity in a fixed order. Hole models come first. The
        /// players, header, score and total columns follow, with the main player at row 0 and other
        /// players after. The selection is reset last. A hole without an image aborts the whole
        /// report with an exception.
        /// </summary>
        public override void Prepare(NavigationParameters parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            var activity = parameter.Activity;

            var playerIndex = 0;

            CourseName = activity.scorecard.course.displayName.ToUpperInvariant();
            // Holes with no par add 0, so a course with missing pars shows a lower total.
            _coursePar = activity.scorecard.holes.Sum(h => h.par.GetValueOrDefault());
            var courseDistance = activity.scorecard.holes.Sum(h => h.distance.GetValueOrDefault());
            // Distances are summed in meters before conversion, and the cast truncates. The course
            // total can therefore differ from the sum of the per-hole lengths, which are truncated
            // one by one.
            _courseTotalDistance = (int)_unitSystemInfoService.ConvertMetersToCurrentUnit(courseDistance);

            _logger.LogInformation("Preparing VG Report for {CourseName}. Par {Par}. Distance {Distance}m. Holes {HolesCount}", CourseName, _coursePar, courseDistance, activity.scorecard.holes.Count);

            LogGameSettings(_logger, activity.scorecard.gameSettings);

            // This is an exact, case-sensitive match on the game score name. Any other value
            // leaves Stableford points out of the totals.
            var isStableford = activity.scorecard.gameSettings.gameScore == "Stableford";

            var dropped = Strings.CourseReport_Drop;
            var rehit = Strings.CourseReport_Rehit;
            var toFinish = Strings.CourseReport_ToFinish;
            var canBeAutoFinished = Strings.CourseReport_Auto;
            var needsManualFinish = Strings.CourseReport_Manual;
            var concede = Strings.CourseReport_Concede;
            var pickedUp = Strings.CourseReport_Pickup;

            RaisePropertyChanged(() => CourseInfoText);

            var holeModels = new List<HoleRenderingInformation>();

            foreach (var holePlay in activity.scorecard.holes)
            {
                if (holePlay.image == null)
                {
                    _logger.LogError("Hole {HoleNumber} has no image", holePlay.holeNumber);
                    throw new CourseReportMetadataException("Cannot show report with image being null", activity.scorecard.course.displayName, holePlay.holeNumber, activity.scorecard.holes.Count);
                }

                // Missing shots are only logged, because GetShots turns a null list into an empty
                // sequence and the hole is still shown.
                if (holePlay.shots == null)
                {
                    _logger.LogWarning("Hole {HoleNumber} does not have any strokes", holePlay.holeNumber);
                }

                // Positions use the image-transformed coordinates, so the pin and the shots share
                // the hole image's coordinate space.
                var pinPosition = GetPoint(holePlay.pinPosition);

                var shots = GetShots(holePlay.shots);

                var shotLabels = ShotLabelGenerator.GetLabels(
                    shots,
                    pinPosition,
                    GetPuttsString,
                    GetShotsString,
                    DistanceUnit,
                    dropped,
                    rehit,
                    toFinish,
                    canBeAutoFinished,
                    needsManualFinish,
                    pickedUp,
                    concede,
                    1,
                    1);

                var holeModel = new HoleRenderingInformation(
                    holePlay.holeNumber,
                    (int)_unitSystemInfoService.ConvertMetersToCurrentUnit(holePlay.distance.GetValueOrDefault()),
                    holePlay.image.url,
                    shots,
                    shotLabels,
                    pinPosition
                    );

                holeModels.Add(holeModel);

                holeModel.LogHoleInformation(_logger);
            }

            HoleInfoList = holeModels;

            _logger.LogInformation("Found {HolesCount}", holeModels.Count);

            // Multiplayer is decided only by the presence of other players' scorecards.
            var isMulitplayer = activity.scorecard.otherPlayersScorecards.Count > 0;

            // Sets the total column's subtitle to the course par, summed from the main player's
            // holes.
            SetCourseTotalScore(activity.scorecard.holes);

            if (isMulitplayer)
            {
                // In multiplayer the main player's row never closes the border, since other rows
                // follow it.
                AddPlayer(playerIndex, activity.scorecard.player.name, false);
            }
            else
            {
                AddSinglePlayer(activity.scorecard.player.name);
            }

            AddHeaders(activity.scorecard.holes, ScoreCardViewModel);

            // A single player's row is also the last row, so it draws the closing border.
            AddPlayerScores(playerIndex, activity.scorecard.holes, ScoreCardViewModel, !isMulitplayer);

            AddPlayerTotalScore(activity.scorecard.holes, isStableford);

            //Add each other player if multiplayer
            if (isMulitplayer)
            {
                playerIndex++;

                foreach (var otherPlayer in activity.scorecard.otherPlayersScorecards)
                {
                    // playerIndex starts at 1 for the first other player. It therefore
                    // equals the count only on the final entry, and that entry draws the closing
                    // border.
                    var isLastPlayer = playerIndex == activity.scorecard.otherPlayersScorecards.Count;

                    AddPlayer(playerIndex, otherPlayer.player.name, isLastPlayer);
                    AddPlayerScores(playerIndex, otherPlayer.holes, ScoreCardViewModel, isLastPlayer);
                    AddPlayerTotalScore(otherPlayer.holes, isStableford);

                    playerIndex++;
                }
            }

            _logger.LogInformation("Player count {PlayerCount}", playerIndex + 1);

            // Counted after all headers are added, for example 20 for 18 holes (9 holes, OUT, 9
            // holes, IN) or 10 for a single nine. The navigation commands use this as their bound.
            ScorecardColumnsCount = ScoreCardViewModel.Headers.Count;
            // Column 0 and hole 0 line up for every layout, so both selections can start at zero.
            SelectedHoleIndex = 0;
            UpdateScoreCard(SelectedHoleIndex);


            RaisePropertyChanged(() => CourseInfoText);
            RaisePropertyChanged(() => ScoreCardViewModel);
            RaisePropertyChanged(() => PlayersColumnViewModel);
            RaisePropertyChanged(() => TotalScoreColumnViewModel);
        }

        private static void LogGameSettings(ILogger logger, GameSettings gameSettings)
        {
            logger.LogDebug("Course Report Game Settings: {@GameSettings}", gameSettings);
        }

        public async override Task Initialize()
        {
            // Renders the first hole before anything else so the screen shows content as soon as
            // initialization completes.
            await ChangeHole(0, 0);

            // The prefetch is not awaited, so Initialize returns without waiting for it.
            Task.Run(() => { PreloadImages(); });
        }

        private void PreloadImages()
        {
            // Skips the first hole, whose image ChangeHole(0, 0) has already requested.
            _imageLoader.Prefetch(HoleInfoList.Skip(1).Select(h => h.HoleImageUri).ToArray());
        }

        /// <summary>
        /// The count is passed to TranslateFormat both as the plural selector and as the "count"
        /// substitution.
        /// </summary>
        private static string GetPuttsString(int puttsCount) => Strings.CourseReport_Putts.TranslateFormat(puttsCount, "count", puttsCount.ToString()).ToUpper();

        private static string GetShotsString(int shotsCount) => Strings.ActivityPracticeResult_ShotSuffix.TranslateFormat(shotsCount, "count", shotsCount.ToString()).ToUpper();

        private void SetCourseTotalScore(IEnumerable<ScorecardHole> holes)
        {
            // Summing nullable pars skips the null values, so a hole with no par contributes
            // nothing.
            var totalValue = holes.Sum(s => s.par).GetValueOrDefault();
            TotalScoreColumnViewModel.SubTitle = totalValue.ToString();
        }

        private void AddPlayer(int playerIndex, string playerName, bool isLastPlayer)
        {
            // Player colors are given out in call order, so players must be added with increasing
            // indexes for GetColorForPlayer to hand out distinct colors.
            PlayersColumnViewModel.Values.Add(new EdgeItemViewModel(GetColorForPlayer(playerIndex),
                GetPlayerNameFormatted(playerName), isLastPlayer, ""));
        }

        private void AddSinglePlayer(string playerName)
        {
            AddPlayer(0, playerName, true);
        }

        private void AddPlayerTotalScore(IEnumerable<ScorecardHole> holes, bool isStableford)
        {
            // Stableford points are summed only for Stableford games; otherwise null is passed for
            // the second value.
            TotalScoreColumnViewModel.Values.Add(new EdgeItemViewModel(holes.Sum(s => s.grossScore).GetValueOrDefault(),
                isStableford ? holes.Sum(s => s.stablefordPoint) : null));
        }

        /// <summary>
        /// Keeps the first word and shortens the last to an initial, dropping any middle words.
        /// "pat lee jones" becomes "PAT J.", while "Guest 2" keeps its numeric last part as "GUEST
        /// 2".
        /// </summary>
        private string GetPlayerNameFormatted(string playerName)
        {
            var names = playerName.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);

            // A name that is empty or only spaces is returned unchanged rather than upper-cased.
            if (names.Length == 0)
                return playerName;

            if (names.Length == 1)
                return playerName.ToUpperInvariant();

            var lastName = names.Last();
            if (!int.TryParse(lastName, out _))
            {
                lastName = $"{lastName.Substring(0, 1)}.";
            }

            return $"{names[0]} {lastName}".ToUpperInvariant();
        }

        /// <summary>
        /// Adds one header per hole, then a summary header holding the group's par total. An
        /// 18-hole list is split into OUT and IN groups of nine; any other count forms one group.
        /// </summary>
        private void AddHeaders(List<ScorecardHole> holes, ScorecardViewModel scorecard)
        {
            void AddModels(List<ScorecardHole> scorecardHoles, bool areOutHoles)
            {
                for (var index = 0; index < scorecardHoles.Count; index++)
                {
                    var hole = scorecardHoles[index];
                    // A null par prints as an empty string. The last flag marks the final hole
                    // header in its group.
                    scorecard.Headers.Add(new HoleHeaderViewModel(hole.holeNumber.ToString(), hole.par.ToString(), false, index + 1 == scorecardHoles.Count));
                }

                // The summary's last flag is set only for an IN group, so an OUT summary never
                // closes the grid.
                scorecard.Headers.Add(new HoleHeaderViewModel(areOutHoles ? Strings.CourseReport_Out : Strings.CourseReport_In, scorecardHoles.Sum(s => s.par).ToString(), true, !areOutHoles));

            }

            if (holes.Count == 18)
            {
                //OUT
                AddModels(holes.Take(9).ToList(), true);

                //IN
                AddModels(holes.Skip(9).Take(9).ToList(), false);
            }
            else
            {
                // A lone group starting at hole 1 is labelled OUT and any other start is labelled
                // IN; for example, a back nine beginning at hole 10 gets IN. An empty hole list
                // throws here.
                var areOutHoles = holes.First().holeNumber == 1;

                AddModels(holes, areOutHoles);
            }
        }

        /// <summary>
        /// Builds one player's row with the same column layout as AddHeaders: hole cells followed
        /// by a gross total cell per group. Cell N therefore sits under header N.
        /// </summary>
        private void AddPlayerScores(int playerIndex, IList<ScorecardHole> holes, ScorecardViewModel scorecard, bool isLastPlayer)
        {
            void AddHoleScoreModels(IEnumerable<ScorecardHole> scorecardHoles, bool isLastColumn)
            {
                foreach (var hole in scorecardHoles)
                {
                    scorecard.Scores[playerIndex].Add(new HoleScoreViewModel(hole.holeNumber, hole.isPlayed, hole.par.GetValueOrDefault(),
                        hole.grossScore.GetValueOrDefault(), hole.netScore.GetValueOrDefault(), hole.stablefordPoint.GetValueOrDefault(), hole.hcpStrokes.GetValueOrDefault(), hole.mulligans.GetValueOrDefault(), isLastPlayer, isLastColumn));
                }

                // The group total cell sums gross scores, skipping holes whose gross score is
                // null.
                scorecard.Scores[playerIndex].Add(new HoleScoreViewModel(scorecardHoles.Sum(s => s.grossScore).GetValueOrDefault(), isLastPlayer, isLastColumn));
            }

            // Adds at most one row, so rows must be created in index order (0, 1, 2, …) for
            // playerIndex to match a list position.
            if (scorecard.Scores.Count < playerIndex + 1)
            {
                scorecard.Scores.Add(new List<HoleScoreViewModel>());
            }

            // Only the IN group marks its cells as the last column, matching the split used for
            // the headers.
            if (holes.Count == 18)
            {
                //OUT
                AddHoleScoreModels(holes.Take(9), false);

                //IN
                AddHoleScoreModels(holes.Skip(9).Take(9), true);

                return;
            }

            AddHoleScoreModels(holes, true);
        }

        /// <summary>
        /// Marks the header and each player's cell in the given column as selected, and clears all
        /// other columns. It also records the column as the current one for the navigation
        /// commands.
        /// </summary>
        private void UpdateScoreCard(int selectedHoleIndex)
        {
            for (var index = 0; index < ScoreCardViewModel.Headers.Count; index++)
            {
                var isSelected = index == selectedHoleIndex;
                ScoreCardViewModel.Headers[index].IsSelected = isSelected;

                foreach (var scorecardScore in ScoreCardViewModel.Scores)
                {
                    // A row shorter than the header list is skipped past its end instead of
                    // throwing.
                    if (scorecardScore.Count > index)
                    {
                        scorecardScore[index].IsSelected = isSelected;
                    }
                }
            }
            _selectedScorecardColumnIndex = selectedHoleIndex;
        }

        #region Color methods

        private readonly Color _firstPlayerColor = Colors.GamesPlayerColorBlue;
        readonly IList<Color> _playerColors = Colors.GamesPlayersColors;
        private readonly List<Color> _usedColors = new List<Color>();


        private Color GetColorForPlayer(int playerIndex)
        {
            // Player 0 always gets the first-player color, which is also recorded as used so later
            // players do not repeat it.
            if (playerIndex == 0)
            {
                _usedColors.Add(_firstPlayerColor);
                return _firstPlayerColor;
            }

            // Picks the first palette color not yet used. Once every palette color is taken, First
            // throws InvalidOperationException.
            var newColor = _playerColors.Where(color => _usedColors.All(usedColor => usedColor != color)).First();
            _usedColors.Add(newColor);
            return newColor;
        }

        #endregion

        #region Commands

        public MvxAsyncCommand<int> ChangeHoleCommand { get; }

        public MvxAsyncCommand ShowPreviousHoleCommand { get; }

        public MvxAsyncCommand ShowNextHoleCommand { get; }

        public MvxAsyncCommand CloseCommand { get; }

        /// <summary>
        /// Maps a tapped column to a hole index. In the 18-hole layout columns 0–8 are holes 0–8,
        /// column 9 is OUT and columns 10–18 are holes 9–17. Column 12, for example, selects hole
        /// index 11.
        /// </summary>
        private Task DoChangeHoleIndexSelection(int index, CancellationToken cancellationToken)
        {
            if (!ScoreCardViewModel.Headers[index].ScoreCardCellParams.IsSelectable)
            {
                return Task.CompletedTask;
            }

            // Clamps to the last column, for example 19 for 18 holes.
            if (index > ScorecardColumnsCount - 1)
            {
                index = ScorecardColumnsCount - 1;
            }

            _selectedScorecardColumnIndex = index;
            // Columns after 9 sit past the OUT summary, so one is subtracted to get the hole
            // index.
            if (_selectedScorecardColumnIndex > 9)
            {
                SelectedHoleIndex = _selectedScorecardColumnIndex - 1;
            }
            else
            {
                SelectedHoleIndex = _selectedScorecardColumnIndex;
            }

            return ChangeHole(_selectedScorecardColumnIndex, SelectedHoleIndex, cancellationToken);
        }

        /// <summary>
        /// Steps to the next hole column. If the next header is not selectable it steps over it by
        /// two, so from column 8 it lands on column 10 when the OUT header is not selectable. The
        /// hole index always advances by one.
        /// </summary>
        private Task DoShowNextHole(CancellationToken cancellationToken)
        {
            // Count minus two is the last hole column, since the final column is the closing
            // summary; for 18 holes that is column 18 of 20.
            if (_selectedScorecardColumnIndex == ScorecardColumnsCount - 2)
            {
                return Task.CompletedTask;
            }

            // ElementAtOrDefault returns null instead of throwing when the next column is past the
            // end, and that case is only logged.
            var nextHeader = ScoreCardViewModel.Headers.ElementAtOrDefault(_selectedScorecardColumnIndex + 1);
            if (nextHeader == null)
            {
                var sb = new StringBuilder();
                sb.AppendLine("OutOfRangeHole:");
                sb.AppendLine($"\t_selectedScorecardColumnIndex: {_selectedScorecardColumnIndex}");
                sb.AppendLine($"\tScorecardColumnsCount: {ScorecardColumnsCount}");
                sb.AppendLine($"\tScoreCardViewModel.Headers.Count: {ScoreCardViewModel.Headers.Count}");
                _logger.LogDebug(sb.ToString());

                return Task.CompletedTask;
            }

            var headerSelectable = nextHeader.ScoreCardCellParams.IsSelectable;

            var index = _selectedScorecardColumnIndex + (headerSelectable ? 1 : 2);
            var selectedHoleIndex = SelectedHoleIndex + 1;

            return ChangeHole(index, selectedHoleIndex, cancellationToken);
        }

        /// <summary>
        /// Mirrors DoShowNextHole: it moves back one column, or two when the previous header is not
        /// selectable, and the hole index is clamped at 0.
        /// </summary>
        private Task DoShowPreviousHole(CancellationToken cancellationToken)
        {
            if (_selectedScorecardColumnIndex == 0)
            {
                return Task.CompletedTask;
            }

            var headerSelectable = ScoreCardViewModel.Headers[_selectedScorecardColumnIndex - 1].ScoreCardCellParams.IsSelectable;

            var index = _selectedScorecardColumnIndex - (headerSelectable ? 1 : 2);

            var selectedHoleIndex = SelectedHoleIndex - 1;
            if (selectedHoleIndex < 0)
            {
                selectedHoleIndex = 0;
            }

            return ChangeHole(index, selectedHoleIndex, cancellationToken);
        }

        /// <summary>
        /// Renders the new hole first and only then updates the scorecard selection and
        /// SelectedHoleIndex. Any exception is logged and swallowed, so a failed render leaves the
        /// current highlight in place and the command completes normally.
        /// </summary>
        private async Task ChangeHole(int scorecardIndex, int newHoleIndex, CancellationToken cancellationToken = default)
        {
            try
            {
                _logger.LogInformation("Changing hole to index {HoleIndex}", newHoleIndex);
                // Throws for an index outside HoleInfoList; the catch below turns that into a
                // logged warning.
                await RenderViewModel.ChangeHole(HoleInfoList[newHoleIndex]);

                UpdateScoreCard(scorecardIndex);
                // The adapter refresh is marshalled to the main thread because this method can
                // continue on another thread after the await.
                InvokeOnMainThread(() => _notifyAdapterInteraction.Raise());

                // Set last so the hole number and distance texts update only after the new hole
                // has rendered.
                SelectedHoleIndex = newHoleIndex;

            }
            catch (Exception e)
            {
                _logger.LogWarning(e, $"Failed to change hole to index {newHoleIndex}");
            }

        }

        /// <summary>
        /// Drops mulligan shots, converts each remaining shot to display units and orders them by
        /// shot number, with a missing number counted as 0. The query is deferred, so each
        /// enumeration re-runs it and creates new Shot instances.
        /// </summary>
        private IOrderedEnumerable<Shot> GetShots(List<ScorecardShot> shots)
        {
            if (shots == null || shots.Count < 1)
            {
                // An empty sequence is ordered only to match the IOrderedEnumerable return type.
                return Array.Empty<Shot>().OrderBy(s => s);
            }

            return shots
                .Where(s => s.shotResult != "Mulligan")
                .Select(s => new Shot(s.shotNumber.GetValueOrDefault(), GetPoint(s.launchPosition), GetPoint(s.finalPosition), GetPoint(s.dropPosition), s.club.GetShortName(), s.launchLie, s.finalLie, s.shotResult, (int)_unitSystemInfoService.ConvertMetersToCurrentUnit(s.total.GetValueOrDefault()), s.shotsToAdd.GetValueOrDefault()))
                .OrderBy(s => s.ShotNumber);
        }

        private SKPoint GetPoint(Position position)
        {
            // A missing position or transformation yields SKPoint.Empty, which is (0, 0), instead
            // of throwing.
            if (position == null || position.imageTransformation == null)
            {
                return SKPoint.Empty;
            }

            return new SKPoint(position.imageTransformation.x, position.imageTransformation.y);
        }

        /// <summary>
        /// Pops the whole navigation stack back to its root rather than closing only this view.
        /// </summary>
        private async Task DoCloseCommand()
        {
            await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint());
        }

        #endregion

        #region IActivityNavigation Implementation

        public partial class NavigationParameters : IActivityNavigation
        {
            /// <summary>
            /// Carries the played activity whose scorecard Prepare reads; Prepare checks only the
            /// parameter itself for null.
            /// </summary>
            public NavigationParameters(CoursePlayActivity activity)
            {
                Activity = activity;
            }
        }

        #endregion

    }
}
