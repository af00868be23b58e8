/*
 * A game view model that adds to each score-card timeline entry where the ball came to rest
 * relative to the target it scored on. It reuses the base entry and then attaches a zone built in
 * three lookups: the game template maps the score update to target info, the site's target list
 * supplies that target's location by Id, and the template supplies the target radii. If any lookup
 * comes back empty, the zone is left null.
 */
using MvvmCross.Navigation;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Games.Leaderboard;
using SyvaTro.DrivingRangeApp.Models.Games.TimelineEvents;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Games
{
    public class BullsEyeViewModel : GameBaseViewModel
    {
        public BullsEyeViewModel(IMvxNavigationService navigationService, ISessionService sessionService, IQuavitoEventService eventService, ISiteService siteService, IGameService gameService, ILogger<GameBaseViewModel> logger, IDebugSettingsService debugSettingsService, ISettingsService settingsService, IMeasurementValueService measurementValueService, IPropertyInfoService propertyInfoService, IParameterService parameterService, ITrajectoryService trajectoryService, IUnitSystemInfoService unitService, IClubService clubService, IDebugService debugService, IUserInteraction userInteraction, IDemoService demoService, IErrorHandlingService errorHandlingService, INavigationFlowService navigationFlowService, ISharedAudioService sharedAudioService, IsKioskAndroidUseCase isKioskAndroidUseCase) : base(navigationService, sessionService, eventService,
                siteService, gameService, logger, debugSettingsService, settingsService, measurementValueService,
                propertyInfoService, trajectoryService, debugService, userInteraction, demoService, errorHandlingService, navigationFlowService, sharedAudioService, isKioskAndroidUseCase)
        {
            ShowGameInfo = false;
        }

        /// <summary>
        /// Starts from the base entry so all shared fields stay filled, and adds only the zone,
        /// which may be null.
        /// </summary>
        protected override ScoreCardTimelineEvent CreateScoreCardTimelineEvent(PlayerScoreUpdatedEventArgs args, List<GameLeaderBoardItem> leaderBoardItems)
        {
            var scoreCardTimelineEvent = base.CreateScoreCardTimelineEvent(args, leaderBoardItems);
            scoreCardTimelineEvent.BallTargetZone = GetBallTargetZoneFromScore(args.ScoreUpdatedEventArgs);
            return scoreCardTimelineEvent;
        }

        private BallTargetZone GetBallTargetZoneFromScore(SyvaTro.DrivingRangeApp.Models.Events.Game.Activity.ScoreUpdatedEventArgs args)
        {
            // A missing score update gives no zone instead of failing on the template lookup.
            if (args == null)
            {
                return null;
            }

            // The template decides which target this score belongs to; when it finds none, there
            // is no zone to draw.
            var targetInfo = CurrentGame.Template.GetTargetInfo(args);

            if (targetInfo == null)
            {
                return null;
            }

            // The site target is matched by Id. If no site target has that Id, this yields null,
            // and the entry is left without a zone.
            var siteTarget = SiteService.Targets.FirstOrDefault(target =>
                target.Id == targetInfo.Id);

            if (siteTarget == null)
            {
                return null;
            }

            // The ball position is an offset from the target centre on the ground plane, so world
            // Z becomes the zone's Y. For example, a ball at X=12.5, Z=80 and a target at X=10,
            // Z=78 give (2.5, 2). The radius is the first one the template returns, or the default
            // value if it returns none.
            return new BallTargetZone()
            {
                RelativeBallPositionX = (float)(targetInfo.BallX - siteTarget.SiteLocation.X),
                RelativeBallPositionY = (float)(targetInfo.BallZ - siteTarget.SiteLocation.Z),
                MaxTargetRadius = CurrentGame.Template.GetTargetRadii(siteTarget, _sessionService.Bay,
                        _gameService.PlayerScoreUpdatedEvents)
                    .FirstOrDefault()
            };
        }
    }
}
