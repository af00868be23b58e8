/*
 * Runs the warmup screen of the find-my-distance activity. Live trajectory and stroke events from
 * the base flow view model are passed to a TrajectoryModel for drawing, and the latest stroke's
 * total distance is shown through Value, Unit and DistanceTypeLiteral. The TrajectoryModel is
 * built in the constructor against the session's bay and targets, then disposed and nulled in
 * Dispose, so each handler reaches it with a null-conditional call. Strokes hit during warmup are
 * deleted from the session on both exits. Closing starts that deletion without waiting for it. The
 * ready command awaits it before it stops stroke listening and navigates to
 * FindMyDistanceViewModel.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using Microsoft.Extensions.Logging;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Trajectory;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance
{
    public class FindMyDistanceWarmupViewModel
        : BaseTrajectoryFlowViewModel
    {
        private readonly IMeasurementValueService    _measurementValueService;
        private readonly ITrajectoryService          _trajectoryService;
        private readonly ISessionService             _sessionService;
        private readonly IParameterService           _parameterService;
        private readonly IStrokeService              _strokeService;

        protected override bool FinishCurrentActivityOnPop { get; set; }
        protected override bool _shouldQueueMessages => true;

        public TrajectoryModel TrajectoryModel
        {
            get;
            private set;
        }

        public IMvxAsyncCommand IAmReadyCommand    { get; }
        public IMvxCommand      ShowDebugBarCommand { get; }

        public bool ShowDebugBar
        {
            get;
            private set;
        } = false;

        public string IAmReadyText { get; } = Strings.IAmReadyTitle;
        public string WarmupText { get; } = Strings.WarmupTitle;
        public string HitAFewShotsToGetReadyText { get; } = Strings.HitAFewShotsToGetReady;

        private bool _hasShots;

        public bool HasShots
        {
            get => _hasShots;
            private set => SetProperty(ref _hasShots, value);
        }

        private string _value;

        public string Value
        {
            get => _value;
            private set => SetProperty(ref _value, value);
        }

        private string _unit = "YDS"; // Initial value for view

        public string Unit
        {
            get => _unit;
            private set => SetProperty(ref _unit, value);
        }

        private string _distanceTypeLiteral;

        public string DistanceTypeLiteral
        {
            get => _distanceTypeLiteral;
            private set => SetProperty(ref _distanceTypeLiteral, value);
        }

        public FindMyDistanceWarmupViewModel(
            ILogger<FindMyDistanceWarmupViewModel> logger,
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            INavigationFlowService navigationFlowService,
            IMeasurementValueService measurementValueService,
            IClubService clubService,
            ISiteService siteService,
            IAverageService averageService,
            ISettingsService settingsService,
            IParameterService parameterService,
            ITrajectoryService trajectoryService,
            ISessionService sessionService,
            IPropertyInfoService propertyInfoService,
            IDebugService debugService,
            IDebugSettingsService debugSettingsService,
            IStrokeService strokeService)
            : base(eventService, navigationService, navigationFlowService, sessionService, propertyInfoService, debugService, debugSettingsService)
        {
            _measurementValueService = measurementValueService;
            _trajectoryService       = trajectoryService;
            _sessionService          = sessionService;
            _parameterService        = parameterService;
            _strokeService           = strokeService;

            // HasShots stays false until the first stroke launch; it is set through the property
            // so the view is notified.
            HasShots = false;

            _sessionService.IsOutOfBoundsShowing = false;

            // InitializeView runs before UpdateTargets, and both take the session's bay as it is
            // at construction; this view model does not call them again.
            this.TrajectoryModel = new TrajectoryModel(averageService, siteService.CourseService, clubService, settingsService, logger, _trajectoryService);
            this.TrajectoryModel.InitializeView(_sessionService.Bay);
            this.TrajectoryModel.UpdateTargets(siteService.Targets, _sessionService.Bay, _measurementValueService);

            IAmReadyCommand     = new MvxAsyncCommand(DoIAmReadyCommand);
            ShowDebugBarCommand = new MvxCommand(DoShowDebugBarCommand);
        }

        protected override void OnLiveTrajectoryNewEvent(Api.Range.Abstractions.Data.LiveTrajectory liveTrajectory)
        {
            // A default DateTime means the service holds no local start time for this trajectory
            // id, so the trajectory is dropped rather than added with a zero start time.
            var localStartTime = _trajectoryService.GetLiveTrajectoryLocalStartTime(liveTrajectory.Id);
            if (localStartTime == default(DateTime))
                return;
            this.TrajectoryModel?.AddLiveTrajectory(liveTrajectory, localStartTime);
        }

        protected override void OnLiveTrajectoryTotalAnimationCompletedEvent(StrokeWrapper strokeWrapper)
        {
            // Null strokes and strokes flagged FromGuest are ignored, so only the player's own
            // shots update PreviousStroke, the drawing and the shown distance.
            if (strokeWrapper == null)
            {
                return;
            }

            if (strokeWrapper.FromGuest)
                return;

            // PreviousStroke is set only once the total animation has finished, not at launch.
            PreviousStroke = strokeWrapper;

            TrajectoryModel?.OnLiveTrajectoryTotalAnimationCompletedEvent(strokeWrapper);

            UpdateStrokeData(strokeWrapper);
        }

        protected override void OnLiveTrajectoryCarryAnimationCompletedEvent(StrokeWrapper strokeWrapper)
        {
            if (strokeWrapper == null)
            {
                return;
            }

            if (strokeWrapper.FromGuest)
                return;

            TrajectoryModel?.OnLiveTrajectoryTotalAnimationCompletedEvent(strokeWrapper);
        }

        protected override void OnLiveTrajectory(Api.Range.Abstractions.Data.LiveTrajectory liveTrajectory)
        {
            this.TrajectoryModel?.UpdateLiveTrajectory(liveTrajectory);
        }

        /// <summary>
        /// Formats the stroke's current measurement on the fixed "Total" curve with the current
        /// culture into Value. The unit and short title come from the base class's GetFormatInfo
        /// over the available parameters. When that returns null, Value is still updated, but Unit
        /// and DistanceTypeLiteral keep their previous values; Unit starts as YDS.
        /// </summary>
        private void UpdateStrokeData(StrokeWrapper strokeWrapper)
        {
            Value = "-";

            const string curveId = "Total";

            var measurement = strokeWrapper.CurrentMeasurement;

            Value = _measurementValueService.ValueFromMeasurement(measurement, strokeWrapper, curveId, CultureInfo.CurrentCulture);

            var formatInfo = GetFormatInfo(_parameterService.AvailableParameters);
            if (formatInfo == null)
            {
                return;
            }

            Unit = formatInfo.ShortUnit;

            DistanceTypeLiteral = formatInfo.TitleShort;
        }

        protected override void OnStrokeFinal(StrokeWrapper strokeWrapper)
        {
            if (strokeWrapper == null)
            {
                return;
            }

            if (strokeWrapper.FromGuest)
                return;

            // A final stroke only updates the drawing; the shown distance is set at launch and
            // again when the total animation completes.
            TrajectoryModel?.OnMeasurement(strokeWrapper);
        }

        /// <summary>
        /// Launch is where HasShots first becomes true and the shown distance is first filled in.
        /// </summary>
        protected override void OnStrokeLaunch(StrokeWrapper strokeWrapper)
        {
            TrajectoryModel?.OnMeasurement(strokeWrapper);

            HasShots = true;

            UpdateStrokeData(strokeWrapper);
        }

        /// <summary>
        /// Reset runs first. Stroke deletion is then started on the thread pool without being
        /// awaited, so the close navigation does not wait for the deletes to finish.
        /// </summary>
        protected override Task DoCloseCommand()
        {
            Reset();

            Task.Run(DeleteAllStrokes);

            return NavigationService?.Close(this);
        }

        /// <summary>
        /// The steps run in this order: the warmup strokes are deleted and awaited first, then
        /// stroke listening stops and long-lived event subscriptions are released so this screen
        /// stops reacting, and only then is the next view model recorded in the shared onboarding
        /// parameters and opened.
        /// </summary>
        private async Task DoIAmReadyCommand()
        {
            Reset();

            await DeleteAllStrokes();

            _sessionService?.StopListeningStrokes();

            DisposeLonglifeEvents();

            OnboardingParameters.FindMyDistanceParameters.NextFindMyDistanceViewModel = typeof(FindMyDistanceViewModel);

            await NavigationService.Navigate<FindMyDistanceViewModel, ActivityOnboardingParameters>(OnboardingParameters);
        }

        private Task DeleteAllStrokes()
        {
            // Select is lazy. Task.WhenAll enumerates it and starts one DeleteShot per stroke in
            // ListOfStrokes, all running together. With no strokes, the returned task is already
            // complete.
            var tasks = _strokeService.ListOfStrokes.Select(s => _sessionService.DeleteShot(s));
            return Task.WhenAll(tasks);
        }

        private void DoShowDebugBarCommand()
        {
            // ShowDebugBar is reset to false and becomes true only when IsDebugEnabled; a change
            // notification is raised only in the true case.
            ShowDebugBar = false;

            if (IsDebugEnabled)
            {
                ShowDebugBar = true;

                RaisePropertyChanged(() => ShowDebugBar);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only a managed dispose releases the TrajectoryModel. Nulling it makes the
            // null-conditional calls in the event handlers do nothing for events that arrive
            // afterwards.
            if (disposing)
            {
                TrajectoryModel?.Dispose();
                TrajectoryModel = null;
            }
            base.Dispose(disposing);
        }
    }
}
