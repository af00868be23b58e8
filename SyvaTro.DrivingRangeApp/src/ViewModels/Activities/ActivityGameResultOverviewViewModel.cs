/*
 * Shows one finished activity as a course view plus a leaderboard. Prepare copies display values
 * from the parameter and builds the leaderboard on a background task. The first appearance builds
 * one game model from the parameter's rendering type. The RefreshOverview command then places
 * targets and walks the strokes in time order on that model, adding ball overlays and feeding each
 * stroke's matching score event. Rendering changes go through the main-thread dispatcher. Calls
 * must run in the order Prepare, first appearance, refresh: DoRefreshOverview takes
 * GameModels.First(), which throws while the list is empty.
 */
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Games.GameModels;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.Games.Leaderboard;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities
{
    public class ActivityGameResultOverviewViewModel : BaseViewPagerChildViewModel<ActivityGameResultParameter>
	{
		#region Fields

		private readonly IPropertyInfoService _propertyInfoService;
		private readonly ITrajectoryService _trajectoryService;
		private readonly IMeasurementValueService _measurementValueService;
		private readonly IMvxMainThreadAsyncDispatcher _mainThreadDispatcher;
		private readonly IUserInteraction _userInteraction;
		private readonly ILogger<ActivityGameResultOverviewViewModel> _logger;

		/// <summary>
		/// Ball colour for this player's strokes when the overview is not in replay mode.
		/// </summary>
		private System.Drawing.Color _playerColor;

		private string _statPrimaryTitle;
		private string _statSecondaryTitle;
		private string _statValue;
		private string _statUnit;
		private bool _hideInfoBox;

		#endregion

		public MvxAsyncCommand RefreshOverview { get; }

		/// <summary>
		/// Holds one model at most in the shown code: LoadGameModel adds it, and it only runs while
		/// the list is empty.
		/// </summary>
		public List<IGameModel> GameModels { get; private set; } = new List<IGameModel>();

		public ActivityGameResultOverviewViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService, IPropertyInfoService propertyInfoService, ITrajectoryService trajectoryService, IMeasurementValueService measurementValueService, IMvxMainThreadAsyncDispatcher mainThreadDispatcher, IUserInteraction userInteraction, ILogger<ActivityGameResultOverviewViewModel> logger)
			: base(eventService, navigationService)
		{
			_propertyInfoService = propertyInfoService;
			_trajectoryService = trajectoryService;
			_measurementValueService = measurementValueService;
			_mainThreadDispatcher = mainThreadDispatcher;
			_userInteraction = userInteraction;
			_logger = logger;

			RefreshOverview = new MvxAsyncCommand(DoRefreshOverview);
			ShowDebugInformationCommand = new MvxCommand(DoShowDebugInformationCommand);
		}

		/// <summary>
		/// This method is async void, so the caller cannot observe a failure in LoadGameModel. The
		/// base call runs only after the model has been added.
		/// </summary>
		protected override async void ViewAppearingInitially()
		{
			if (!GameModels.Any())
			{
				await LoadGameModel();
			}

			base.ViewAppearingInitially();
		}

		#region Properties

		public override bool ShowDemoButtons => false;

		public override string TestIdentifier => "ActivityGameResult_GameResult_OverviewID";

		public override string Title => Strings.ActivityGameOverviewTitle;

		public override string LogoNormal => string.Empty;

		public override string LogoSelected => string.Empty;

		public List<GameLeaderBoardItem> LeaderBoard { get; private set; }

		public ActivityGameResultParameter Parameter { get; private set; }

		public string GameName { get; private set; }

		public ActivityType GameType { get; private set; }

		public int TotalRounds { get; private set; }

		public int CurrentRound { get; private set; }

		public string ScoreUnit { get; private set; }

		/// <summary>
		/// Stays false until Prepare sets Parameter. It also switches DoRefreshOverview into replay
		/// mode.
		/// </summary>
		public bool DebugEnabled => Parameter?.IsDebugEnabled ?? false;

		public MvxCommand ShowDebugInformationCommand { get; }

		public Color PlayerColor
		{
			get => _playerColor;
			private set => SetProperty(ref _playerColor, value);
		}

		public PlayerScoreUpdatedEventArgs ScoreUpdatedArgs { get; private set; }

		public string StatPrimaryTitle { get => _statPrimaryTitle; private set => SetProperty(ref _statPrimaryTitle, value); }

		public string StatSecondaryTitle { get => _statSecondaryTitle; private set => SetProperty(ref _statSecondaryTitle, value); }

		public string StatValue { get => _statValue; private set => SetProperty(ref _statValue, value); }

		public string StatUnit { get => _statUnit; private set => SetProperty(ref _statUnit, value); }

		public bool HideInfoBox { get => _hideInfoBox; private set => SetProperty(ref _hideInfoBox, value); }

        #endregion

        #region Lifecycle

        /// <summary>
        /// The parameter and its GameTemplate must be non-null, because both are dereferenced
        /// without checks.
        /// </summary>
        public override void Prepare(ActivityGameResultParameter parameter)
		{
			Parameter = parameter;

			GameName = ActivityTypeId.NameFromId(Parameter.Type);
			GameType = ActivityTypeId.TypeFromId(Parameter.Type);
			// Only an exact empty string hides the box. A null value leaves HideInfoBox false.
			HideInfoBox = parameter.ActivityInfoBoxValue == string.Empty;
			PlayerColor = Parameter.PlayerColor;

			StatPrimaryTitle = parameter.GameTemplate.ActivityInfoBoxPrimaryTitle;
			StatSecondaryTitle = parameter.GameTemplate.ActivityInfoBoxSecondaryTitle;
			StatValue = parameter.ActivityInfoBoxValue;
			StatUnit = parameter.GameTemplate.ScoreShortUnit;

			// Fire-and-forget, so exceptions are discarded. LeaderBoard is null until the task
			// finishes, and the change notification is raised from the worker thread.
			_ = Task.Run(() =>
			{
				LeaderBoard = GetLeaderBoard(Parameter);
				RaisePropertyChanged(() => LeaderBoard);
			});
		}

		#endregion

		/// <summary>
		/// Dereferences Bay, Strokes, ScoreEvents and Targets directly, so any null among them
		/// throws before the alert is shown.
		/// </summary>
		private void DoShowDebugInformationCommand()
		{
			var newline = Environment.NewLine;
			var stringBuilder = new StringBuilder();
			stringBuilder.AppendLine($"SiteId: {Parameter.SiteId}{newline}");
			stringBuilder.AppendLine($"Bay: {Parameter.Bay.Name}{newline}");
			stringBuilder.AppendLine($"Type: {Parameter.ActivityType}{newline}");
			stringBuilder.AppendLine($"Strokes Count: {Parameter.Strokes.Count}{newline}");
			stringBuilder.AppendLine($"Score Events Count: {Parameter.ScoreEvents.Count}{newline}");
			stringBuilder.AppendLine($"Targets Count: {Parameter.Targets.Count}{newline}");
			_userInteraction.Alert(stringBuilder.ToString(), default, "Debug Info", "OK", false);
		}

		/// <summary>
		/// Runs synchronously and returns a completed task. GetTitleForTarget is passed in as the
		/// callback the model uses to label targets.
		/// </summary>
		private Task LoadGameModel()
		{
			var gameModel = GameModelHelper.GetCourseModelForType(Parameter.GameRendering.Type, Parameter.CourseService, _trajectoryService, _measurementValueService, _propertyInfoService, _logger, GetTitleForTarget);
			gameModel.InitializeView(Parameter.Bay);
			gameModel.UpdateDistanceMode(Parameter.Game.IsTotalGame());
			gameModel.SetCurrentGame(Parameter.Game);
			GameModels.Add(gameModel);
			RaisePropertyChanged(() => GameModels);
			return Task.CompletedTask;
		}

		/// <summary>
		/// Targets are placed first, so the stroke overlays from the replay are added after them.
		/// In debug mode there is a one-second pause, and the replay then runs with replay set to
		/// true.
		/// </summary>
		public async Task DoRefreshOverview()
		{
			var gameModel = GameModels.First();
			await InvokeOnMainThreadAsync(() => UpdateTargets(Parameter.Targets, Parameter.GameTemplate.UsesTargets, Parameter.ScoreEvents, gameModel));
			if (DebugEnabled)
			{
				await Task.Delay(1000);
			}
			await ReplayScoreEvents(Parameter.ScoreEvents, gameModel, Parameter, PlayerColor, _mainThreadDispatcher, DebugEnabled);
		}

		/// <summary>
		/// Has two modes. Without replay, only strokes that have a matching score event are
		/// handled, and a ball is drawn in the player colour for non-guest strokes when the
		/// template shows all user strokes. With replay, every stroke is handled, a bay marker is
		/// added first, and each ball takes its leaderboard player's colour.
		/// </summary>
		private async Task ReplayScoreEvents(IEnumerable<PlayerScoreUpdatedEventArgs> events, IGameModel gameModel, ActivityGameResultParameter parameter, Color playerColor, IMvxMainThreadAsyncDispatcher dispatcher, bool replay)
		{
			if (events is null || gameModel is null || dispatcher is null || parameter is null)
			{
				return;
			}

			// The comparison is case-sensitive, so "demo" does not count as a demo.
			var isDemo = parameter.Kind == "DEMO";

			// Overlays of the removed types are cleared before any ball is added.
			await dispatcher.ExecuteOnMainThreadAsync(() =>
			{
				foreach (var overlayType in parameter.GameTemplate.OverlayViewTypesRemovedInActivity)
				{
					gameModel.CourseModel.Rendering.RemoveAllOverlayViewsWithType(overlayType);
				}

				if (replay)
				{
					var siteLocation = parameter.Bay.SiteLocation;
					var bayOverlay = OverlayCreator.CreateSkiaBayRendering((float)siteLocation.X, (float)siteLocation.Y, (float)siteLocation.Z, false);
					gameModel.CourseModel.Rendering.AddSkiaOverlay(bayOverlay);
				}
			});

			// Matches any case, so "Total" gives true and "Carry" gives false. The flag selects
			// the total position over the carry position; a null DistanceType throws here.
			var useTotal = parameter.Game.DistanceType.ToLowerInvariant()
			   .Contains("total");
			var nonEmptyEvents = events.Where(item => item != null)
				.ToArray();

			// Sorting by Time makes the replay follow the order of play.
			var orderedStrokes = parameter.Strokes
				.OrderBy(st => st.Time)
				.ToArray();

			foreach (var stroke in orderedStrokes)
			{
				// Takes the first event with a non-null payload for this stroke id and this
				// player. Any later duplicates are ignored.
				var scoreEvent = nonEmptyEvents.FirstOrDefault(
					ev => ev.ScoreUpdatedEventArgs.Payload != null
						&& ev.ScoreUpdatedEventArgs.StrokeId == stroke.Id
						&& ev.Player.PlayerId == stroke.Stroke.Player.Id);

				if (scoreEvent == null && !replay)
				{
					continue;
				}

				// Waits one second per stroke in a non-demo replay. For example, 10 strokes take
				// about 10 s, plus the initial 1 s in DoRefreshOverview.
				if (replay && !isDemo)
				{
					await Task.Delay(1000);
				}

				await dispatcher.ExecuteOnMainThreadAsync(() =>
				{
					if (replay)
					{
						var playerId = stroke.Stroke.Player.Id;
						// A player missing from the leaderboard gets no ball, but their score
						// event is still applied below.
						var leaderboardRow = parameter.Leaderboard.FirstOrDefault(
							lb => lb.Player.Id == playerId);

						if (leaderboardRow != null)
						{
							var newStrokeColor = leaderboardRow.Player.Color;
							var overlay = CreateBalloverlay(newStrokeColor, useTotal, stroke, isDemo);
							if (overlay != null)
							{
								gameModel.CourseModel.Rendering.OverlayViews.Add(overlay);
							}
						}
					}
					else if (!stroke.FromGuest && parameter.GameTemplate.ActivityShowAllUserStrokes)
					{
						var overlay = CreateBalloverlay(playerColor, useTotal, stroke, isDemo);
						if (overlay != null)
						{
							gameModel.CourseModel.Rendering.OverlayViews.Add(overlay);
						}
					}

					// The score is applied in the same main-thread callback, right after the ball
					// overlay is added.
					if (scoreEvent != null)
					{
						gameModel.PlayerScoreUpdated(scoreEvent);
					}
				});
			}
		}

		/// <summary>
		/// Only demo balls are wired to this handler. Their Id is the stroke Guid as a string, so
		/// the Guid.Parse round-trips.
		/// </summary>
		private void OnBallTapped(object obj)
		{
			if (obj is OverlayViewModel overlayViewModel)
			{
				var id = overlayViewModel.Id;
				var stroke = Parameter.Strokes.FirstOrDefault(str => str.Id == Guid.Parse(id));
				if (stroke != null)
				{
					var resultText = new StringBuilder();
					resultText.AppendLine($"Stroke: {id}");
					resultText.AppendLine($"Carry: {stroke.Measurement.Carry.Value}");
					resultText.AppendLine($"Total: {stroke.Measurement.Total.Value}");
					var result = resultText.ToString();
					_logger.LogInformation("\n------------------ Tapped ball: ------------------\n" + result + "\n--------------------------------------------------");
					_userInteraction.Alert(result, default, "Touched a ball", "OK", false);
				}
			}
		}

		/// <summary>
		/// Returns null when the stroke is null or lacks the chosen carry or total position. In
		/// demo mode the ball becomes clickable and calls OnBallTapped.
		/// </summary>
		private OverlayViewModel CreateBalloverlay(Color strokeColor, bool shouldUseTotal, StrokeWrapper stroke, bool isDemo)
		{
			var strokePosition = (shouldUseTotal ? stroke?.SiteTotalBallPosition : stroke?.SiteCarryBallPosition);
			if (!strokePosition.HasValue)
				return null;

			var overlayView = OverlayCreator.CreateBallView(strokePosition.Value.X, strokePosition.Value.Y, strokePosition.Value.Z, stroke.Id, strokeColor, false);

            if (isDemo)
            {
				overlayView.OverlayType = OverlayViewType.ClickableBall;
				overlayView.Id = stroke.Id.ToString();
				overlayView.OnTapAction = OnBallTapped;
			}

			return overlayView;
		}

		/// <summary>
		/// Does nothing unless the template uses targets and both targets and the model exist. The
		/// events must be non-null, because ToList is called on them.
		/// </summary>
		private static void UpdateTargets(List<Target> targets, bool usesTargets, IEnumerable<PlayerScoreUpdatedEventArgs> events, IGameModel gameModel)
		{
			if (!usesTargets || targets is null || gameModel is null)
			{
				return;
			}

			gameModel.UpdateTargets(targets, events.ToList());
		}

		/// <summary>
		/// Find returns null for an unknown id, so Name would throw. Titles of three characters or
		/// fewer are returned unchanged.
		/// </summary>
		private string GetTitleForTarget(string targetId)
		{
			var returnTitle = Parameter.Targets.Find(x => x.Id == targetId).Name;
			if (string.IsNullOrWhiteSpace(returnTitle) || returnTitle.Length <= 3)
			{
				return returnTitle;
			}

			var shortTitle4KMatch = SessionService.ShortTitleExtractor4K.Match(returnTitle);
			// A failed match returns Match.Empty. A count of 3 means the whole match plus two
			// captures, and only that case is shortened, by joining capture 1 and capture 2.
			if (shortTitle4KMatch == Match.Empty || shortTitle4KMatch.Groups.Count != 3)
			{
				return returnTitle;
			}

			var originalTitle = returnTitle;
			returnTitle = $"{shortTitle4KMatch.Groups[1]}{shortTitle4KMatch.Groups[2]}";
			_logger.LogTrace($"Target {originalTitle} shortened to {returnTitle}");

			return returnTitle;
		}

		/// <summary>
		/// Sorts rows by SortOrder and drops rows without Value1. For example, sort orders 2, 1, 3,
		/// where row 3 lacks Value1, give rows 1 and 2. Every item starts inactive.
		/// </summary>
		private static List<GameLeaderBoardItem> GetLeaderBoard(ActivityGameResultParameter parameter)
		{
			return parameter.Leaderboard.OrderBy(i => i.SortOrder)
				.Where(item => item.Value1.HasValue)
				.Select(item => new GameLeaderBoardItem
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
	}
}
