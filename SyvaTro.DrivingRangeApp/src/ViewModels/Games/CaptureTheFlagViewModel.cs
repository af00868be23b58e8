/*
 * A game view model that adds the ball's distance to the pin to each score-card timeline entry.
 * The base class builds the entry, and the game template resolves target info from the score
 * update. FormatDistanceHelper then converts that distance into display units, and the result is
 * rounded to one decimal.
 */
using MvvmCross.Navigation;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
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
    public class CaptureTheFlagViewModel : GameBaseViewModel
    {
        public CaptureTheFlagViewModel(IMvxNavigationService navigationService, ISessionService sessionService, IQuavitoEventService eventService, ISiteService siteService, IGameService gameService, ILogger<GameBaseViewModel> logger, IDebugSettingsService debugSettingsService, ISettingsService settingsService, IMeasurementValueService measurementValueService, IPropertyInfoService propertyInfoService, IParameterService parameterService, ITrajectoryService trajectoryService, IUnitSystemInfoService unitService, IClubService clubService, IDebugService debugService, IUserInteraction userInteraction, IDemoService demoService, IErrorHandlingService errorHandlingService, INavigationFlowService navigationFlowService, ISharedAudioService sharedAudioService, IsKioskAndroidUseCase isKioskAndroidUseCase) : base(navigationService, sessionService, eventService,
                siteService, gameService, logger, debugSettingsService, settingsService, measurementValueService,
                propertyInfoService, trajectoryService, debugService, userInteraction,
                demoService, errorHandlingService, navigationFlowService, sharedAudioService, isKioskAndroidUseCase)

        { }

        protected override ScoreCardTimelineEvent CreateScoreCardTimelineEvent(PlayerScoreUpdatedEventArgs args, List<GameLeaderBoardItem> leaderBoardItems)
        {
            var scoreCardTimelineEvent = base.CreateScoreCardTimelineEvent(args, leaderBoardItems);
            var pinTargetInfo = CurrentGame.Template.GetTargetInfo(args.ScoreUpdatedEventArgs);
            // A negative distance counts as "no distance", so the entry keeps whatever
            // TargetDistance the base set; zero still passes.
            if (pinTargetInfo != null && pinTargetInfo.DistanceToPin >= 0.0)
            {
                // The distance goes through the measurement service as a Total value, then
                // Math.Round rounds it to one decimal, with midpoints going to even. ToString uses
                // the current culture, so the decimal separator follows the device locale. For
                // example, a converted 123.456 becomes "123.5".
                scoreCardTimelineEvent.TargetDistance = Math.Round(FormatDistanceHelper.FormatToDistanceFloat(MeasurementValueService, (float)pinTargetInfo.DistanceToPin), 1).ToString();
            }
            return scoreCardTimelineEvent;
        }
    }
}
