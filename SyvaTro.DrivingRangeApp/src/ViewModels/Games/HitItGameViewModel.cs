/*
 * Hit-it game screen built on the shared game view model. After base initialization it finds the
 * HitItModel and listens for its live distance changes. It writes each usable distance into the
 * matching trajectory event on the main lane until the carry or total animation has finished. On
 * each score update it places a formatted distance counter right after the stroke's trajectory
 * event, or at the end of the lane when there is no such event. Score cards appear only for a
 * positive score level.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross.Navigation;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Games.GameModels;
using SyvaTro.DrivingRangeApp.Models.Games.TimelineEvents;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.AppCore.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.ViewModels.Games
{
    public class HitItGameViewModel : GameBaseViewModel
    {
        private HitItModel _hitItModel;
        public HitItGameViewModel(IMvxNavigationService navigationService,
            ISessionService sessionService,
            IQuavitoEventService eventService,
            ISiteService siteService,
            IGameService gameService,
            ILogger<GameBaseViewModel> logger,
            IDebugSettingsService debugSettingsService,
            ISettingsService settingsService,
            IMeasurementValueService measurementValueService,
            IPropertyInfoService propertyInfoService,
            ITrajectoryService trajectoryService,
            IDebugService debugService,
            IUserInteraction userInteraction,
            IDemoService demoService,
            IErrorHandlingService errorHandlingService,
            INavigationFlowService navigationFlowService,
            ISharedAudioService sharedAudioService,
            IsKioskAndroidUseCase isKioskAndroidUseCase)
            : base(navigationService, sessionService, eventService, siteService, gameService, logger, debugSettingsService,
                settingsService, measurementValueService, propertyInfoService, trajectoryService, debugService, userInteraction, demoService, errorHandlingService, navigationFlowService, sharedAudioService, isKioskAndroidUseCase)
        {
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // If no HitItModel is present, no distance handler is attached and trajectory
            // distances are never updated here.
            _hitItModel = GameModels.FirstOrDefault(m => m is HitItModel) as HitItModel;
            if (_hitItModel != null)
            {
                _hitItModel.OnDistanceChangedEvent += OnDistanceChanged;
            }
        }

        private void UpdateTrajectoryTimelineEvent(Guid id, int distance)
        {
            // The events are copied to an array before searching. A missing id, or an event that
            // is not a trajectory, is ignored.
            if(!(MainLane.Events.ToArray().FirstOrDefault(e=>e.Id == id) is TrajectoryTimelineEvent trajectoryTimelineEvent))
            {
                return;
            }

            trajectoryTimelineEvent.Distance = distance;
        }

        private void OnDistanceChanged(object sender, DistanceChangedEventArgs args)
        {
            // Updates stop once the relevant animation is done: the carry animation for carry
            // games, the total animation for total games.
            if (!IsTotalGame && IsCarryAnimationFinished)
            {
                return;
            }

            if (IsTotalGame && IsTotalAnimationFinished)
            {
                return;
            }
            
            // The raw distance is converted to the user's unit as an integer. Zero or negative
            // results are dropped.
            var convertedDistance = MeasurementValueService.FormatToDistanceInt(args.Distance);
            
            if (convertedDistance <= 0)
            {
                return;
            }
            
            UpdateTrajectoryTimelineEvent(args.Id, convertedDistance);
        }
        
        protected override void OnPlayerScoreUpdated(PlayerScoreUpdatedEventArgs args, bool replay)
        {
            base.OnPlayerScoreUpdated(args, replay);
            
            // Matched by stroke id. The result can be null, which is handled below.
            var trajectoryTimelineEvent = MainLane.Events.ToArray().FirstOrDefault(e=>e.Id == args.ScoreUpdatedEventArgs.StrokeId) as TrajectoryTimelineEvent;
            
            // Rounded away from zero, so 152.5 becomes 153 and 152.4 becomes 152, then formatted
            // by the game template.
            var roundedDistance = (int)Math.Round(args.ScoreUpdatedEventArgs.Distance, MidpointRounding.AwayFromZero);
            var distanceCounterUpdateTimelineEvent = new DistanceCounterUpdateTimelineEvent(CurrentGame.Template.GetFormattedScore(CurrentGame, roundedDistance));

            try
            {
                // Without a matching trajectory, the counter is simply appended to the lane.
                if (trajectoryTimelineEvent == null)
                {
                    MainLane.AddEvent(distanceCounterUpdateTimelineEvent);
                    return;
                }

                try
                {
                    // Start and end are cleared to default values before the counter is inserted
                    // after the trajectory. If that insert throws ArgumentOutOfRangeException, the
                    // counter is appended with the current start time instead.
                    distanceCounterUpdateTimelineEvent.StartTime = default(DateTime);
                    distanceCounterUpdateTimelineEvent.EndTime = default(DateTime);
                    
                    MainLane.AddEventAfter(distanceCounterUpdateTimelineEvent, trajectoryTimelineEvent);
                }
                catch (ArgumentOutOfRangeException)
                {
                    distanceCounterUpdateTimelineEvent.StartTime = DateTime.Now;
                    MainLane.AddEvent(distanceCounterUpdateTimelineEvent);
                }
            }
            catch (ArgumentException)
            {
                // If trajectory and distance update are added too close to each other
                // in the lane e.g. Golf Game, the counter is not added to the lane
                // and can be ignored
            }
        }

        protected override ScoreCardTimelineEvent CreateScoreCardTimelineEvent(PlayerScoreUpdatedEventArgs args, System.Collections.Generic.List<Models.Games.Leaderboard.GameLeaderBoardItem> leaderBoardItems)
        {
            var scoreItems = args.ScoreUpdatedEventArgs?.ScoreItems;
            // Score items may be null when the update carries no score event args. A score level
            // of zero or below suppresses the score card by returning null.
            var scoreLevel = CurrentGame.Template.ScoreLevel(CurrentGame.LatestScore, scoreItems);
            
            return scoreLevel <= 0 ? null : base.CreateScoreCardTimelineEvent(args, leaderBoardItems);
        }

        /// <summary>
        /// Result texts for the game's end: a great game, a new personal best on two lines, or no
        /// hit.
        /// </summary>
        public string GreatGameText => Strings.CTF_Great;
        public string PersonalBestText => $"{Strings.YourNewMessageText}{Environment.NewLine}{Strings.GamesHitItPersonalBestText}";
        public string BetterLuckText => Strings.GamesCaptureNoFlagText;
    }
}
