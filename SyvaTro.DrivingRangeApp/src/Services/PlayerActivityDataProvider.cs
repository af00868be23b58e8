/*
 * Turns a stored player activity into the navigation parameters that open its report screen,
 * choosing a builder by the activity's kind. Practice and game activities are rebuilt from their
 * strokes and site metadata: a bay from the first stroke, landing targets, the clubs used (matched
 * against the default bag) and wrapped strokes. Games also rebuild a Game with its template,
 * settings, players and filtered score events, then load course assets from the site. Session
 * activities only wrap their strokes, while course-play, test and combine-test activities are
 * passed through almost unchanged.
 */
using System;
using SyvaTro.DrivingRangeApp.Extensions;
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Gql;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Mappers;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Games.GameSettings;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using Bay = SyvaTro.Api.Range.Abstractions.Models.Bay;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class PlayerActivityDataProvider : IPlayerActivityDataProvider
    {
        private readonly IActivityService _activityService;
        private readonly IGameService _gameService;
        private readonly CourseService.Factory _courseServiceFactory;
        private readonly IDebugSettingsService _debugSettingsService;
        private readonly ISettingsService _settingsService;
        private readonly IDataNormalizationService _dataNormalizationService;
        private readonly IBagRepository _bagRepository;
        private readonly IsTabletUseCase _isTabletUseCase;
        private readonly ILogger<PlayerActivityDataProvider> _logger;

        /// <summary>
        /// All dependencies are injected and only stored; no work happens until PrepareReportData
        /// is called.
        /// </summary>
        public PlayerActivityDataProvider(IActivityService activityService, IBagRepository bagRepository, IGameService gameService, IDebugSettingsService debugSettingsService, IsTabletUseCase isTabletUseCase, ILogger<PlayerActivityDataProvider> logger, ISettingsService settingsService, CourseService.Factory courseServiceFactory, IDataNormalizationService dataNormalizationService)
        {
            _activityService = activityService;
            _gameService = gameService;
            _debugSettingsService = debugSettingsService;
            _isTabletUseCase = isTabletUseCase;
            _logger = logger;
            _settingsService = settingsService;
            _courseServiceFactory = courseServiceFactory;
            _dataNormalizationService = dataNormalizationService;
            _bagRepository = bagRepository;
        }

        /// <summary>
        /// Returns null for a null activity or an unlisted kind, so callers must handle a null
        /// result; only the game branch awaits anything.
        /// </summary>
        public async Task<IActivityNavigation> PrepareReportData(PlayerActivity playerActivity)
        {
            // With a null activity the switch value is null, which matches no case and falls to
            // the default.
            switch (playerActivity?.kind)
            {
                case ActivityKind.SESSION:
                    return PrepareShotAnalysisData(playerActivity as SessionActivity);
                case ActivityKind.RANGE_BULLS_EYE:
                case ActivityKind.RANGE_HIT_IT:
                case ActivityKind.RANGE_CAPTURE_THE_FLAG:
                    return await PrepareGameData(playerActivity as RangeGameActivity);
                case ActivityKind.COURSE_PLAY:
                    // Course play is the only branch that builds its parameters straight from the
                    // activity, with no mapping here.
                    return new CourseReportViewModel.NavigationParameters((CoursePlayActivity)playerActivity);
                case ActivityKind.TEST:
                    var testActivity = playerActivity as TestActivity;
                    return new ActivityPracticeResultParameter
                    {
                        PlayerActivity = testActivity,
                        ActivityDate = playerActivity.time
                    };
                case ActivityKind.COMBINE_TEST:
                    var combineActivity = playerActivity as CombineTestActivity;
                    return new ActivityPracticeResultParameter
                    {
                        PlayerActivity = combineActivity,
                        ActivityDate = playerActivity.time
                    };
                case ActivityKind.RANGE_PRACTICE:
                case ActivityKind.RANGE_FIND_MY_DISTANCE:
                    var rangeActivity = playerActivity as RangeActivityInterface;
                    return PreparePracticeData(rangeActivity);
                // Any other kind yields null instead of throwing, so new kinds produce no report
                // until they are added here.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds a practice result from range strokes and site metadata; no empty check is made,
        /// so First() throws if strokes is empty.
        /// </summary>
        private ActivityPracticeResultParameter PreparePracticeData(RangeActivityInterface rangeActivity)
        {
            // The bay takes its position from the first stroke, with a freshly generated GUID as
            // its id and a fixed name.
            var bay = GenericActivityMapper.GetBay(rangeActivity.strokes.First().bayPosition, Guid.NewGuid().ToString(), "Whatever");
            var targets = GenericActivityMapper.GetTargetsForStroke(rangeActivity.siteMetadata.landing).ToList();
            // Used clubs are resolved against the default bag, converted to clubs, not the
            // player's stored bag.
            var bagClubs = _bagRepository.GetDefaultClubs().Select(bagClub => ClubMapper.ToClub(bagClub));
            var usedClubs = GenericActivityMapper.GetUsedClubs(rangeActivity.strokes, bagClubs).ToList();
            // The top view layout depends on whether the tablet check reports a tablet.
            var topView = ActivityDataMapper.CreateViewFromMetadata(GenericActivityMapper.GetTopViewInfo(rangeActivity.siteMetadata.top, _isTabletUseCase.Run()));

            var strokeWrappers = GenericActivityMapper.GetStrokeWrappersFromRangeStrokes(
            rangeActivity.strokes,
                targets, usedClubs,
                bay, _activityService.PlayerId,
                _settingsService.Normalized).ToList();

            return new ActivityPracticeResultParameter{
                SiteName = rangeActivity.siteMetadata.courseName,
                ActivityDate = rangeActivity.time,
                Bay = bay,
                Targets = targets,
                UsedClubs = usedClubs,
                Strokes = strokeWrappers,
                TopView = topView
            };
        }

        /// <summary>
        /// Throws a plain Exception when the activity has no strokes, no player-assigned strokes,
        /// no received event messages or no landing targets, so callers must catch to avoid a
        /// failed report.
        /// </summary>
        private async Task<ActivityGameResultParameter> PrepareGameData(RangeGameActivity rangeActivity)
        {
            // This guard also keeps the later First() call on strokes from failing.
            if (rangeActivity.strokes == null || !rangeActivity.strokes.Any())
            {
                throw new Exception("No strokes on activity");
            }

            var playersWithStrokes = GameActivityMapper.GetPlayersWithStrokes(rangeActivity.strokes);
            if (!playersWithStrokes.Any())
            {
                throw new Exception("No strokes with assigned player found");
            }

            var receivedEventsActivityMessages = GameActivityMapper.GetReceivedEventsActivityMessages(rangeActivity.activityEvents);
            if (!receivedEventsActivityMessages.Any())
            {
                throw new Exception("No activity messages found");
            }

            // The template is picked from the game service's loaded templates by activity kind.
            var gameTemplate = GameActivityMapper.GetGameTemplateFromActivity(_gameService.GameTemplates, rangeActivity.kind);

            var gameSettingsDict = GameActivityMapper.GetGameSettingsDictionary(receivedEventsActivityMessages);
            var gameSettings = gameTemplate.GameSettings;
            // Settings recorded in the events replace the template defaults as a whole list, not
            // merged; with no recorded dictionary the template's settings are kept.
            if (gameSettingsDict != null)
            {
                gameSettings = gameSettingsDict.Select(pair => GameSettingFactory.GameSettingFromKey(pair.Key, pair.Value)).ToList();
            }

            // A larger per-player stroke count than total strokes, e.g. 12 against 10, is logged
            // and then reconciled against the leaderboard.
            if (playersWithStrokes.Count > rangeActivity.strokes.Count)
            {
                _logger.LogWarning($"Activity {rangeActivity.id} has more strokes ({playersWithStrokes.Count}) than total strokes in game ({rangeActivity.strokes.Count})");
                playersWithStrokes = GameActivityMapper.SanitizeStrokes(playersWithStrokes, rangeActivity.leaderboard);
            }
            var bay = GenericActivityMapper.GetBay(rangeActivity.strokes.First().bayPosition, Guid.NewGuid().ToString(), "Whatever");
            var targets = GenericActivityMapper.GetTargetsForStroke(rangeActivity.siteMetadata.landing).ToList();
            if (!targets.Any())
            {
                throw new Exception("No targets found for activity");
            }
            var bagClubs = _bagRepository.GetDefaultClubs().Select(bagClub => ClubMapper.ToClub(bagClub));
            var usedClubs = GenericActivityMapper.GetUsedClubs(rangeActivity.strokes, bagClubs).ToList();
            // Unlike practice data, wrappers here also get the per-player stroke mapping, so each
            // stroke can be tied to its player.
            var strokeWrappers = GenericActivityMapper.GetStrokeWrappersFromRangeStrokes(playersWithStrokes, rangeActivity.strokes, targets, usedClubs, bay, _activityService.PlayerId, _settingsService.Normalized).ToList();

            var game = new Game
            {
                Template = gameTemplate,
                GameId = rangeActivity.id,
                GameSettings = gameSettings,
            };

            // The patched leaderboard is stored in the result, while players and colours are added
            // from a second call to the same method.
            var patchedLeaderboard = rangeActivity.GetPatchedLeaderboard();
            // Adding players mutates the game and returns the colour picked for the current player
            // id.
            var playerColor = GameActivityMapper.AddPlayersToGame(rangeActivity.GetPatchedLeaderboard(), game, _activityService.PlayerId);

            // Score events are read with the raw, unpatched leaderboard.
            var scoreEvents = GameActivityMapper.GetScoreEvents(receivedEventsActivityMessages, rangeActivity.leaderboard, game);

            // Keeps only events whose stroke id matches a wrapped stroke; with events for strokes
            // A, B and C and wrappers for A and C, two events remain.
            var filteredScoreEvents = scoreEvents.Where(se => strokeWrappers.Any(sw => sw.Stroke.Id == se.ScoreUpdatedEventArgs.StrokeId)).ToList();

            // The info box value is computed from the filtered events, so dropped events never
            // count toward it.
            var infoBoxValue = GameActivityMapper.GetInfoBoxValue(gameTemplate, filteredScoreEvents, _activityService.PlayerId);
            // Course assets for the activity's site are loaded last, after all mapping has
            // succeeded.
            var courseService = await RetrieveCourseServiceData(rangeActivity.siteMetadata.siteId);

            return new ActivityGameResultParameter {
                CourseService = courseService,
                ScoreEvents = filteredScoreEvents,
                Type = ActivityTypeId.TypeIdFromActivityKind(rangeActivity.kind),
                Game = game,
                GameRendering = GameActivityMapper.GetGameRendering(rangeActivity.kind),
                GameTemplate = gameTemplate,
                Targets = targets,
                Bay = bay,
                Strokes = strokeWrappers,
                PlayerColor = playerColor,
                PlayerId = _activityService.PlayerId,
                ActivityInfoBoxValue = infoBoxValue,
                Leaderboard = patchedLeaderboard,
                IsDebugEnabled = _debugSettingsService.IsDebugEnabled
            };
        }

        /// <summary>
        /// Session strokes are wrapped with the normalization setting, default bag clubs and the
        /// normalization service; no targets, top view or site data are attached.
        /// </summary>
        private ActivityPracticeResultParameter PrepareShotAnalysisData(SessionActivity sessionActivity)
        {
            var strokeWrappers = GenericActivityMapper.GetStrokeWrappersFromProStrokes(
                sessionActivity.strokes,
                _settingsService.Normalized,
                _bagRepository.GetDefaultClubs().Select(bagClub => ClubMapper.ToClub(bagClub)),
                _dataNormalizationService).ToList();
            return new ActivityPracticeResultParameter
            {
                Strokes = strokeWrappers,
                Bay = new Bay { SiteLocation = new SiteCoordinate() },
                ActivityDate = sessionActivity.time.LocalDateTime
            };
        }

        /// <summary>
        /// Creates a course service for one site and loads its metadata and top views before
        /// handing it back.
        /// </summary>
        private async Task<ICourseService> RetrieveCourseServiceData(string siteId)
        {
            // The download delegate captures siteId, so every asset the service requests is
            // fetched for this site through the activity service.
            var courseService = _courseServiceFactory(
                (type, ct) => _activityService.DownloadAssetAsync(siteId, type, ct),
                siteId,
                false,
                false);

            // Metadata is awaited before top views are requested, keeping the two loads sequential
            // and in this order.
            await courseService
                .SetCourseMetaData()
                .ConfigureAwait(false);

            // With ConfigureAwait(false) the rest of the method, and the return to
            // PrepareGameData, may run off the caller's synchronization context.
            await courseService
                .DownloadTopViews()
                .ConfigureAwait(false);

            return courseService;
        }
    }
}
