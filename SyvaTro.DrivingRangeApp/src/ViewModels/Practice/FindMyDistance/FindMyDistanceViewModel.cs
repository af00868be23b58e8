/*
 * Runs a practice flow in which the player hits a series of shots with each selected club in turn.
 * Each shot's carry or total distance is recorded per club, and a report is produced at the end.
 * Prepare loads the enabled selected clubs in sorted order and the chosen target, and it must run
 * before Initialize, which throws without them. Initialize then sets the club and target on the
 * session and loads the earlier per-club distances. Live trajectory and animation events are
 * filtered by start time, guest status and club: strokes hit with the current club become entries
 * in ShotsTaken, while strokes hit with other clubs only feed the rolling per-club distance lists.
 * The club index, the shot list, the per-club distances and the accumulated strokes are shared
 * state that the commands for next club, skip, delete and undo move forward until EndActivity
 * sends and stores the results.
 */
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Units;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Equipment;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Mappers;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Models.Events.Settings;
using SyvaTro.DrivingRangeApp.Models.Practice.FindMyDistance;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Shared.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;
using BaseTrajectoryFlowViewModel = SyvaTro.DrivingRangeApp.ViewModels.Bases.BaseTrajectoryFlowViewModel;
using TrajectoryModel = SyvaTro.DrivingRangeApp.ViewModels.Practice.Trajectory.TrajectoryModel;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance
{
    /// <summary>
    /// Works against the base trajectory flow, overriding its stroke and trajectory hooks to keep
    /// only the current club's shots on screen.
    /// </summary>
    public class FindMyDistanceViewModel : BaseTrajectoryFlowViewModel
    {
        /// <summary>
        /// State of the main action button, recomputed by UpdateActionButtonState from the shot
        /// count and whether the current club is the last one; OnNextClubRequested switches on it
        /// to decide what the button does.
        /// </summary>
        public enum FindMyDistanceActionButtonState
        {
            NextClub,
            Done,
            Disabled
        }

        private readonly ILogger<FindMyDistanceViewModel>       _logger;
        private readonly IMeasurementValueService               _measurementValueService;
        private readonly ISiteService                           _siteService;
        private readonly ISettingsService                       _settingsService;
        private readonly ITrajectoryService                     _trajectoryService;
        private readonly ISessionService                        _sessionService;
        private readonly IParameterService                      _parameterService;
        private readonly IUserInteraction                       _userInteraction;
        private readonly IProfileService                        _profileService;
        private readonly IStrokeService                         _strokeService;
        private readonly IErrorHandlingService                  _errorHandlingService;
        private readonly IActivityRepositoryService             _activityRepositoryService;
        private readonly IBagRepository                         _bagRepository;
        private readonly IClubSortingService                    _clubSortingService;
        private readonly INavigationProvider                    _navigationProvider;
        private readonly IAnalyticsService                      _analyticsService;
        private readonly IsIosUseCase                           _isIosUseCase;
        private readonly IsAndroidUseCase                       _isAndroidUseCase;
        private readonly IsTabletUseCase                        _isTabletUseCase;
        private readonly IsKioskUseCase                         _isKioskUseCase;
        private readonly ISelectedClubsRepository               _selectedClubsRepository;
        /// <summary>
        /// Caps each club's distance list: once a list holds 30 entries, the oldest is removed
        /// before a new one is appended. A list that was loaded from the repository with more
        /// entries keeps its length, because exactly one value is removed for each one added.
        /// </summary>
        private const int _maxShotsPerClub                      = 30;
        /// <summary>
        /// The action button stays Disabled until the current club has this many shots. For
        /// example, 5 shots give Disabled, and 6 give NextClub, or Done on the last club.
        /// </summary>
        private const int MINIMUM_SHOTS                         = 6;
        /// <summary>
        /// Sent as the Source of the activity data message.
        /// </summary>
        private const string DataSource                         = "RangeApp";
        /// <summary>
        /// Set at the end of Initialize from the local clock. Strokes measured earlier and live
        /// trajectories started earlier are ignored. Until it is set it holds the default value, so
        /// the time comparisons skip nothing except trajectories with an unknown start time.
        /// </summary>
        private DateTime _initializationTime;
        /// <summary>
        /// Ordered session clubs, filled once in Prepare; _currentClubIndex indexes into this list.
        /// </summary>
        private readonly List<BagClubModel>                     _clubModels           = new List<BagClubModel>();
        /// <summary>
        /// Strokes from finished clubs and strokes hit with non-current clubs. It is used to avoid
        /// recording another club's stroke twice and to build the report.
        /// </summary>
        private readonly List<StrokeWrapper>                    _allStrokes           = new List<StrokeWrapper>();
        /// <summary>
        /// Recent distances in meters keyed by bag club id. The empty dictionary is replaced in
        /// Initialize by the repository's latest values, then appended to and saved when the
        /// activity ends.
        /// </summary>
        private Dictionary<string, List<double>> _shotsDistancesPerClub;

        /// <summary>
        /// Starts true; the background task in UpdateUI sets it to false after the club has been
        /// set and a two-second delay has passed.
        /// </summary>
        private bool _isTransitioning = true;
        private bool _showPopover = true;
        private bool _isSignInClicked;
        private Target _selectedTarget;
        /// <summary>
        /// Position the last deleted shot had in ShotsTaken. It is set to -1 on a club change, so
        /// undo after a club change is refused.
        /// </summary>
        private int _deletedIndex;
        private bool _didTransition;
        private int _currentClubIndex;
        private string _clubTitle;
        private string _clubIndexText;
        private string _currentClubText;
        private string _actionButtonText;
        private bool _isGeneratingReportOverlayVisible;
        private int _restoredIndex;
        private FindMyDistanceShotModel _selectedShotModel;
        private FindMyDistanceShotModel _deletedShotModel;
        private FindMyDistanceActionButtonState _actionButtonState;

        /// <summary>
        /// Returns null instead of throwing when the index is outside the club list; Initialize and
        /// OnClubSkipped treat null as an error.
        /// </summary>
        private MyBagClub CurrentBagClub
        {
            get
            {
                if (_currentClubIndex < 0)
                {
                    return null;
                }

                if (_currentClubIndex >= _clubModels.Count)
                {
                    return null;
                }

                return _clubModels[_currentClubIndex].BagClub;
            }
        }

        public TrajectoryModel TrajectoryModel { get; set; }

        /// <summary>
        /// With 3 clubs, index 2 is the last; with an empty club list, Count - 1 is -1, so this is
        /// false at index 0.
        /// </summary>
        public bool IsLastClub => _currentClubIndex == _clubModels.Count - 1;

        public MvxObservableCollection<FindMyDistanceShotModel> ShotsTaken { get; } = new MvxObservableCollection<FindMyDistanceShotModel>();

        /// <summary>
        /// The side effects run before SetProperty and so also run when the value does not change.
        /// The popover shows only when not transitioning and not on the last club, and the target
        /// line and selection are shown only while not transitioning.
        /// </summary>
        public bool IsTransitioning
        {
            get => _isTransitioning;
            set
            {
                ShowPopover = !value && !IsLastClub;
                ToggleTargetOverlays(!value);
                SetProperty(ref _isTransitioning, value);
            }
        }

        /// <summary>
        /// The next and skip commands read _didTransition through _canExecuteCommand, so they
        /// re-query CanExecute whenever this changes.
        /// </summary>
        public bool DidTransition
        {
            get => _didTransition;
            set
            {
                SetProperty(ref _didTransition, value);
                NextClubCommand.RaiseCanExecuteChanged();
                SkipClubCommand.RaiseCanExecuteChanged();
            }
        }

        public bool ShowPopover
        {
            get => _showPopover;
            set => SetProperty(ref _showPopover, value);
        }

        public string GeneratingYourReportText { get; } = Strings.FindMyDistance_GeneratingYourReportText;

        public string ReportsUnderActivitiesText { get; } = Strings.FindMyDistance_ReportsUnderActivitiesText;

        public string ClubTitle
        {
            get => _clubTitle;
            set => SetProperty(ref _clubTitle, value);
        }

        public string BallConversionName { get; } = Strings.Convert.ToUpper();

        public string HomeName { get; } = Strings.MenuHomeText.ToUpper();

        public string NextClubText { get; } = Strings.FindMyDistance_NextClubText.ToUpper();

        public string DoneText { get; } = Strings.DoneText.ToUpper();

        public string PopoverActionText { get; } = Strings.FindMyDistance_PopoverActionText;

        public string PopoverText { get; } = Strings.FindMyDistance_PopoverText;

        public string SnackbarText { get; } = Strings.Snackbar_StrokeDeleted;

        public string SnackbarActionText { get; } = Strings.Snackbar_Undo.ToUpper();

        /// <summary>
        /// Notifies ClubTitle and IsLastClub only when the index actually changes; the title text
        /// itself is refreshed by UpdateClubOverlays.
        /// </summary>
        public int CurrentClubIndex
        {
            get => _currentClubIndex;
            set
            {
                if (SetProperty(ref _currentClubIndex, value))
                {
                    RaisePropertyChanged(() => ClubTitle);
                    RaisePropertyChanged(() => IsLastClub);
                }
            }
        }

        public string ClubIndexText
        {
            get => _clubIndexText;
            set => SetProperty(ref _clubIndexText, value);
        }

        public string CurrentClubText
        {
            get => _currentClubText;
            set => SetProperty(ref _currentClubText, value);
        }

        /// <summary>
        /// Showing the report overlay hides the popover, and hiding the overlay lets the popover
        /// show again.
        /// </summary>
        public bool IsGeneratingReportOverlayVisible
        {
            get => _isGeneratingReportOverlayVisible;
            set
            {
                ShowPopover = !value;
                SetProperty(ref _isGeneratingReportOverlayVisible, value);
            }
        }

        /// <summary>
        /// Raises a change even when the value is the same, so every undo is reported to the view.
        /// </summary>
        public int RestoredIndex
        {
            get => _restoredIndex;
            set
            {
                _restoredIndex = value;
                RaisePropertyChanged(() => RestoredIndex);
            }
        }

        /// <summary>
        /// Keeps at most one shot marked IsSelected: the previous selection is cleared before the
        /// new one is flagged.
        /// </summary>
        public FindMyDistanceShotModel SelectedShotModel
        {
            get => _selectedShotModel;
            set
            {
                if (_selectedShotModel != null)
                {
                    _selectedShotModel.IsSelected = false;
                }

                if (value != null)
                {
                    value.IsSelected = true;
                }

                _selectedShotModel = value;
                RaisePropertyChanged(() => SelectedShotModel);
            }
        }

        public FindMyDistanceShotModel DeletedShotModel
        {
            get => _deletedShotModel;
            set
            {
                _deletedShotModel = value;
                RaisePropertyChanged(() => DeletedShotModel);
            }
        }

        public string ActionButtonText
        {
            get => _actionButtonText;
            set => SetProperty(ref _actionButtonText, value);
        }

        /// <summary>
        /// Notifies IsLastClub before storing the new state.
        /// </summary>
        public FindMyDistanceActionButtonState ActionButtonState
        {
            get => _actionButtonState;
            set
            {
                RaisePropertyChanged(() => IsLastClub);
                SetProperty(ref _actionButtonState, value);
            }
        }

        /// <summary>
        /// Backed by the settings service rather than a field, so the value is shared with anything
        /// else that reads that setting.
        /// </summary>
        public bool Normalized
        {
            get => _settingsService.Normalized;
            set
            {
                _settingsService.Normalized = value;
                RaisePropertyChanged(nameof(Normalized));
            }
        }

        public bool IsSignInClicked
        {
            get => _isSignInClicked;
            set => SetProperty(ref _isSignInClicked, value);
        }

        /// <summary>
        /// On iOS the next and skip commands can always execute; on other platforms they wait until
        /// DidTransition is true.
        /// </summary>
        bool _canExecuteCommand => _didTransition || _isIosUseCase.Run();

        public IMvxCommand<FindMyDistanceShotModel> ShotDeletedCommand { get; private set; }

        public IMvxCommand ToggleBallConversionCommand { get; private set; }

        public IMvxAsyncCommand NextClubCommand { get; private set; }

        public IMvxCommand SkipClubCommand { get; private set; }

        public IMvxAsyncCommand EndSessionCommand { get; private set; }

        public IMvxCommand UndoDeletedShotCommand { get; private set; }

        public IMvxAsyncCommand ConfirmDeletedShotCommand { get; private set; }

        /// <summary>
        /// Only the skip and next-club commands carry a CanExecute guard; the others always run.
        /// The shot list subscription keeps the action button in sync and is removed again in
        /// Dispose.
        /// </summary>
        public FindMyDistanceViewModel(ILogger<FindMyDistanceViewModel> logger, AppCore.Services.Interfaces.IQuavitoEventService eventService, IMvxNavigationService navigationService, INavigationFlowService navigationFlowService, IMeasurementValueService measurementValueService, IClubService clubService, ISiteService siteService, IAverageService averageService, ISettingsService settingsService, ITrajectoryService trajectoryService, ISessionService sessionService, IDebugSettingsService debugSettingsService, IDebugService debugService, IPropertyInfoService propertyInfoService, IParameterService parameterService, IUserInteraction userInteraction, IProfileService profileService, IStrokeService strokeService, IErrorHandlingService errorHandlingService, IActivityRepositoryService activityRepositoryService, IBagRepository bagRepository, IClubSortingService clubSortingService, INavigationProvider navigationProvider, IAnalyticsService analyticsService, ISelectedClubsRepository selectedClubsRepository, IsIosUseCase isIosUseCase, IsAndroidUseCase isAndroidUseCase, IsTabletUseCase isTabletUseCase, IsKioskUseCase isKioskUseCase) : base(eventService, navigationService, navigationFlowService, sessionService, propertyInfoService, debugService, debugSettingsService)
        {
            _logger = logger;
            _measurementValueService = measurementValueService;
            _siteService = siteService;
            _settingsService = settingsService;
            _trajectoryService = trajectoryService;
            _sessionService = sessionService;
            _parameterService = parameterService;
            _userInteraction = userInteraction;
            _profileService = profileService;
            _strokeService = strokeService;
            _errorHandlingService = errorHandlingService;
            _activityRepositoryService = activityRepositoryService;
            _bagRepository = bagRepository;
            _clubSortingService = clubSortingService;
            _navigationProvider = navigationProvider;
            _analyticsService = analyticsService;
            _isIosUseCase = isIosUseCase;
            _isAndroidUseCase = isAndroidUseCase;
            _isTabletUseCase = isTabletUseCase;
            _isKioskUseCase = isKioskUseCase;
            _selectedClubsRepository = selectedClubsRepository;
            _sessionService.IsOutOfBoundsShowing = false;

            SkipClubCommand = new MvxCommand(OnClubSkipped, () => _canExecuteCommand);
            NextClubCommand = new MvxAsyncCommand(OnNextClubRequested, () => _canExecuteCommand);
            ShotDeletedCommand = new MvxCommand<FindMyDistanceShotModel>(OnShotDeleted);
            ToggleBallConversionCommand = new MvxCommand(OnBallConversionToggled);
            EndSessionCommand = new MvxAsyncCommand(EndSession);
            DemoSimulateShotCommand = new MvxAsyncCommand(DemoSimulateShot);
            UndoDeletedShotCommand = new MvxCommand(OnDeletedShotRestored);
            ConfirmDeletedShotCommand = new MvxAsyncCommand(OnDeleteShotConfirmed);
            _shotsDistancesPerClub = new Dictionary<string, List<double>>();

            // Every add, remove, insert or clear of ShotsTaken recomputes the action button text
            // and state.
            ShotsTaken.CollectionChanged += OnShotsTakenChanged;
            TrajectoryModel = new TrajectoryModel(averageService, _siteService.CourseService, clubService, _settingsService, _logger, _trajectoryService);
        }


        /// <summary>
        /// The order matters. The guards need Prepare to have filled the clubs and the target, and
        /// UpdateUI starts setting the club in the background. The initialization time is recorded
        /// last, so strokes measured during setup are ignored.
        /// </summary>
        public override async Task Initialize()
        {
            SetupEvents();

            if (CurrentBagClub == null)
            {
                throw new InvalidOperationException("CurrentClubItem cannot be null, when Initializing");
            }

            if (_selectedTarget == null)
            {
                throw new InvalidOperationException("_selectedTarget cannot be null, when Initializing");
            }

            // Decides from the club type and the two user settings whether shots for this club
            // show carry or total distance.
            DistanceType = (CurrentBagClub.Type).DetermineDistanceType(_settingsService.WedgesAndIronsUseTotal, _settingsService.WoodsHybridDriverUseTotal);

            UpdateUI();
            // Awaited, so a failure prompt with retry or exit must be resolved before base
            // initialization continues.
            await TrySetTarget(_selectedTarget);
            await base.Initialize();

            // Replaces the empty dictionary created in the constructor with the stored recent
            // distances.
            _shotsDistancesPerClub = await _activityRepositoryService.GetLatestStrokesDistancesPerClub();
            // Uses local time, matching the local measurement times and trajectory start times it
            // is later compared with.
            _initializationTime = DateTime.Now;
            _logger.LogInformation($"Finished Init at: {_initializationTime}");
        }

        /// <summary>
        /// A null parameter returns before anything is loaded, which leaves the club list empty and
        /// makes Initialize throw. Only enabled selected clubs are used, in the order given by the
        /// sorting service.
        /// </summary>
        public override void Prepare(ActivityOnboardingParameters parameter)
        {
            if (parameter == null)
            {
                return;
            }

            base.Prepare(parameter);
            // Written after base.Prepare has received the parameter.
            parameter.Activity = _sessionService.CurrentActivity;

            MvxObservableCollection<BagClubModel> availableClubs = new MvxObservableCollection<BagClubModel>(_selectedClubsRepository.GetSelectedClubs().Where(c => c.IsEnabled));
            _clubModels.AddRange(_clubSortingService.GetFmdOrderedSelectedClubItems(availableClubs));
            _selectedTarget = parameter.FindMyDistanceParameters.SelectedTarget;

            SetupTrajectoryModel();
            SetupTargetLine();
        }

        /// <summary>
        /// In demo mode the demo bay replaces the one passed in; a null bay leaves the view and
        /// targets unchanged.
        /// </summary>
        protected override void UpdateBay(Bay bay)
        {
            if (DemoService.Enabled)
            {
                bay = DemoService.GetDemoBay();
            }

            _logger.LogTrace($"UpdateBay in PracticeViewModel[{GetHashCode()}] to bay: {bay?.Id} - {bay?.Name}");

            if (bay == null)
            {
                return;
            }

            TrajectoryModel.InitializeView(bay);
            TrajectoryModel.UpdateTargets(_siteService.Targets, bay, _measurementValueService);
        }

        /// <summary>
        /// Sends the activity message, which also stores the per-club distances, then updates the
        /// bag averages. After that it resets the view model, clears the stats of a temporary
        /// account, ends the session activity and stops stroke listening.
        /// </summary>
        protected override async Task EndActivity()
        {
            await SendActivityMessage();
            _bagRepository.UpdateLastBagAverageDistances(_shotsDistancesPerClub);

            Reset();

            if (_settingsService.TemporaryAccount)
            {
                _profileService.ClearAccountStats();
            }

            // The token cancels after ten seconds.
            await _sessionService.EndActivity(new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);
            _sessionService.StopListeningStrokes();
        }

        /// <summary>
        /// The popover is hidden for every new trajectory, including ones then ignored because they
        /// started before initialization.
        /// </summary>
        protected override void OnLiveTrajectoryNewEvent(LiveTrajectory liveTrajectory)
        {
            ShowPopover = false;
            var startTime = _trajectoryService.GetLiveTrajectoryLocalStartTime(liveTrajectory.Id);

            if (WasTrajectoryStartedBeforeViewModel(liveTrajectory.Id))
            {
                return;
            }

            TrajectoryModel.AddLiveTrajectory(liveTrajectory, startTime);
            base.OnLiveTrajectoryNewEvent(liveTrajectory);
        }

        /// <summary>
        /// Adds a shot only when this club is measured by total distance, so each stroke yields one
        /// shot, from either this handler or the carry handler.
        /// </summary>
        protected override void OnLiveTrajectoryTotalAnimationCompletedEvent(StrokeWrapper strokeWrapper)
        {
            if (ShouldSkipClub(strokeWrapper)) return;

            TrajectoryModel.OnLiveTrajectoryTotalAnimationCompletedEvent(strokeWrapper);

            // Compares against the string returned by DetermineDistanceType, which is either
            // "Total" or "CarryActual".
            if (DistanceType == "Total")
            {
                PreviousStroke = strokeWrapper;
                UpdateStrokeData(strokeWrapper);
            }
        }

        /// <summary>
        /// Counterpart of the total handler: adds a shot only when the club is measured by carry.
        /// </summary>
        protected override void OnLiveTrajectoryCarryAnimationCompletedEvent(StrokeWrapper strokeWrapper)
        {
            if (ShouldSkipClub(strokeWrapper)) return;

            TrajectoryModel.OnLiveTrajectoryCarryAnimationCompletedEvent(strokeWrapper);

            if (DistanceType == "CarryActual")
            {
                PreviousStroke = strokeWrapper;
                UpdateStrokeData(strokeWrapper);
            }
        }

        /// <summary>
        /// Updates the drawn trajectory only for trajectories started after initialization.
        /// </summary>
        protected override void OnLiveTrajectory(LiveTrajectory liveTrajectory)
        {
            if (WasTrajectoryStartedBeforeViewModel(liveTrajectory.Id))
            {
                return;
            }

            TrajectoryModel.UpdateLiveTrajectory(liveTrajectory);
        }

        /// <summary>
        /// Clubless and guest strokes never reach the trajectory model as a final measurement.
        /// </summary>
        protected override void OnStrokeFinal(StrokeWrapper strokeWrapper)
        {
            if (strokeWrapper.Club == null || strokeWrapper.FromGuest)
            {
                return;
            }

            if (strokeWrapper.FromGuest)
            {
                return;
            }

            TrajectoryModel.OnMeasurement(strokeWrapper);
        }

        /// <summary>
        /// Launch measurements are forwarded without the club or guest filtering used for final
        /// strokes.
        /// </summary>
        protected override void OnStrokeLaunch(StrokeWrapper strokeWrapper)
        {
            TrajectoryModel.OnMeasurement(strokeWrapper);
        }

        /// <summary>
        /// Any distance type other than "Total", such as "CarryActual", selects carry display.
        /// </summary>
        protected override void OnDistanceTypeChanged(string distanceType)
        {
            TrajectoryModel.UpdateDistanceType(distanceType == "Total");
        }

        private void SetupEvents()
        {
            // The handler runs on the main thread, and the token is kept in LonglifeEventTokens
            // with the base class's other subscriptions.
            LonglifeEventTokens.Add(EventService.GetEvent<SettingsNormalizationChangedEvent>().Subscribe(OnNormalizationChanged, AppCore.Models.EventService.ThreadOption.MainThread));
        }

        private void SetupTrajectoryModel()
        {
            UpdateBay(_sessionService.Bay);

            // Draws all strokes in one group with total distance, final trajectories and ball
            // drawings on the foreground layer, and no dispersion ellipse.
            TrajectoryModel.UpdateStrokeCollectionSettings(new StrokeCollectionSettings
            {
                GroupBy = StrokeCollectionGroupingSettings.All,
                Total = true,
                ShowDispersionEllipse = false,
                AddBallDrawingsOnForegroundLayer = true,
                UseSkiaBallDrawings = true,
                ShowFinalTrajectory = true
            });
        }

        /// <summary>
        /// Sets the counter, short club name and title. For example, index 1 of 4 clubs gives
        /// "2/4". Nothing changes when the index is past the end.
        /// </summary>
        private void UpdateClubOverlays()
        {
            if (_currentClubIndex < _clubModels.Count && CurrentBagClub != null)
            {
                ClubIndexText = (_currentClubIndex + 1).ToString() + "/" + _clubModels.Count.ToString();
                CurrentClubText = CurrentBagClub?.GetShortName();
                ClubTitle = GetClubTitle();
            }
        }

        /// <summary>
        /// Index 0 takes precedence, so a single-club session shows the first-club title even
        /// though that club is also the last.
        /// </summary>
        private string GetClubTitle()
        {
            if (_currentClubIndex == 0)
            {
                return Strings.FindMyDistance_FirstClubText.ToUpper();
            }

            return IsLastClub ? Strings.FindMyDistance_LastClubText.ToUpper() : Strings.FindMyDistance_NextClubText.ToUpper();
        }

        private void SetupTargetLine()
        {
            TrajectoryModel.CourseModel.IsTargetLineDotted = true;
            TrajectoryModel.CourseModel.IsTargetLineStretched = false;
        }

        private void ToggleTargetOverlays(bool isVisible)
        {
            if (isVisible)
            {
                ShowTargetOverlays();
                return;
            }

            HideTargetOverlays();
        }

        /// <summary>
        /// Re-applies the selected target to the course each time the overlays are shown, using the
        /// session's title for that target.
        /// </summary>
        private void ShowTargetOverlays()
        {
            if (_selectedTarget == null)
            {
                return;
            }

            TrajectoryModel.CourseModel.ShowTargetLine = true;
            TrajectoryModel.SetTarget(_selectedTarget, _sessionService.Bay, _sessionService.GetTitleForTarget(_selectedTarget.Id), _measurementValueService);
        }

        private void HideTargetOverlays()
        {
            TrajectoryModel.CourseModel.ShowTargetLine = false;
            TrajectoryModel.DeselectTarget();
        }

        private void UpdateActionButton()
        {
            UpdateActionButtonText();
            UpdateActionButtonState();
        }

        private void UpdateActionButtonText()
        {
            ActionButtonText = IsLastClub ? DoneText : NextClubText;
        }

        /// <summary>
        /// With 0 shots the button is Disabled. With 1 to 5 shots it is also Disabled. With 6 or
        /// more shots it is Done on the last club and NextClub otherwise.
        /// </summary>
        private void UpdateActionButtonState()
        {
            if (ShotsTaken.Count == 0)
            {
                ActionButtonState = FindMyDistanceActionButtonState.Disabled;
                return;
            }

            if (IsLastClub)
            {
                ActionButtonState = ShotsTaken.Count >= MINIMUM_SHOTS ? FindMyDistanceActionButtonState.Done : FindMyDistanceActionButtonState.Disabled;
                return;
            }

            ActionButtonState = ShotsTaken.Count < MINIMUM_SHOTS ? FindMyDistanceActionButtonState.Disabled : FindMyDistanceActionButtonState.NextClub;
        }

        /// <summary>
        /// For a temporary account, Dismiss aborts, and Ok (the sign-in option) marks the sign-in
        /// click and ends the activity without closing the view. Any other answer falls through to
        /// the normal end prompt. Cancelling that prompt leaves the session running.
        /// </summary>
        private async Task EndSession()
        {
            if (_settingsService.TemporaryAccount)
            {
                UserInteractionResultType result = await _userInteraction.ConfirmAsync(Strings.PracticeMenuView_SaveSessionMessage, Strings.TempUserWarningTitle, Strings.LifetimeSignInOption, Strings.PracticeMenuView_NoThanks);

                if (result == UserInteractionResultType.Dismiss)
                {
                    return;
                }
                else if (result == UserInteractionResultType.Ok)
                {
                    IsSignInClicked = true;
                    await EndActivity();
                    return;
                }
            }

            if (_isAndroidUseCase.Run())
            {
                await Task.Delay(100);
            }

            UserInteractionResultType endResult = await _userInteraction.ConfirmAsync(string.Empty, Strings.EndActivityPromptMessage, Strings.Confirm, Strings.Cancel);
            if (endResult == UserInteractionResultType.Ok)
            {
                await EndActivity();
                CloseCommand.Execute();
            }
        }

        /// <summary>
        /// Refreshes the overlays and button synchronously, then sets the club on the thread pool.
        /// The continuation clears IsTransitioning two seconds after the club call, whether that
        /// task succeeded or faulted. The task is not awaited, so callers return at once.
        /// </summary>
        private void UpdateUI()
        {
            UpdateClubOverlays();
            UpdateActionButton();
            Task.Run(async () =>
                {
                    await TrySetClub(CurrentBagClub?.ToClub());
                    await Task.Delay(2000);

                    return;
                }).ContinueWith(task

                => IsTransitioning = false);
        }

        /// <summary>
        /// On failure the user is asked to retry or exit. Retry recurses until it succeeds or the
        /// user exits, and Exit ends the activity and closes. Any other answer leaves the target
        /// unset. No prompt is shown once the activity has ended or in demo mode.
        /// </summary>
        private async Task TrySetTarget(Target selectedTarget)
        {
            try
            {
                await _sessionService.SetTarget(selectedTarget);
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Could not select target {0}", selectedTarget?.Id);

                if (ActivityEnded || DemoModeEnabled)
                {
                    return;
                }

                if (_isAndroidUseCase.Run())
                {
                    await Task.Delay(100);
                }

                var retry = await _userInteraction.ConfirmAsync(string.Empty, Strings.FindMyDistance_SetTargetFailedText, Strings.FindMyDistance_RetryText, Strings.FindMyDistance_ExitText);

                if (retry == UserInteractionResultType.Cancel)
                {
                    await EndActivity();
                    CloseCommand.Execute();
                }

                if (retry == UserInteractionResultType.Ok)
                {
                    await TrySetTarget(selectedTarget);
                }
            }
        }

        /// <summary>
        /// The session service reports a failure by returning an exception rather than throwing it,
        /// so it is rethrown here to reach the same catch block. The retry and exit handling
        /// matches TrySetTarget.
        /// </summary>
        private async Task TrySetClub(Club club)
        {
            try
            {
                var exception = await _sessionService.TrySetClub(club);
                if (exception != null)
                {
                    // ExceptionDispatchInfo rethrows the exception while keeping its original
                    // stack trace.
                    ExceptionDispatchInfo.Capture(exception).Throw();
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Could not select club: {0} with id: {1}", club?.Name, club?.Id);

                if (ActivityEnded || DemoModeEnabled)
                {
                    return;
                }

                if (_isAndroidUseCase.Run())
                {
                    await Task.Delay(100);
                }

                var retry = await _userInteraction.ConfirmAsync(string.Empty, Strings.FindMyDistance_SetClubFailedText, Strings.FindMyDistance_RetryText, Strings.FindMyDistance_ExitText);

                if (retry == UserInteractionResultType.Cancel)
                {
                    await EndActivity();
                    CloseCommand.Execute();
                }

                if (retry == UserInteractionResultType.Ok)
                {
                    await TrySetClub(club);
                }
            }
        }

        /// <summary>
        /// Does nothing without a current activity. Any failure is tracked and logged but never
        /// propagated, so EndActivity always continues to store averages and end the session.
        /// </summary>
        private async Task SendActivityMessage()
        {
            if (_sessionService.CurrentActivity == null)
            {
                return;
            }

            try
            {
                var message = await GenerateActivityData().ConfigureAwait(false);
                if (message != null)
                {
                    await _sessionService.SendActivityData(message).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                _errorHandlingService.TrackHandledException(e);
                _logger.LogError(e, "Failed to generate and send ActivityDataPracticeMessage");
            }
        }

        /// <summary>
        /// The stroke count comes from the stroke service list and is 0 when that list is null.
        /// UsedClubIds lists every session club in order, including skipped ones. Because the
        /// distance store is updated inside the same try block, a failure there discards the
        /// message and returns null, so nothing is sent.
        /// </summary>
        private async Task<ActivityDataMessage> GenerateActivityData()
        {
            ActivityDataFindMyDistanceMessage result;
            try
            {
                result = new ActivityDataFindMyDistanceMessage
                {
                    ActivityDataRevision = 1,
                    SiteConfigurationId = _siteService.SiteConfigurationId,
                    TotalNumberOfStrokes = _strokeService.ListOfStrokes?.Count ?? 0,
                    Source = DataSource,
                    UsedClubIds = _clubModels.Select(c => c.BagClub.Id).ToArray(),
                    UsedTargets = new[] { new ActivityDataTarget { Id = _selectedTarget?.Id, SiteLocation = _selectedTarget?.SiteLocation?.ToArray() } },
                    StrokesDistancesPerClub = _shotsDistancesPerClub,
                    KioskModeEnabled = _isKioskUseCase.Run()
                };

                await _activityRepositoryService.UpdateLatestStrokesDistancesPerClub(_shotsDistancesPerClub).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to generate activity message.");
                return null;
            }

            return result;
        }

        /// <summary>
        /// Returns true when a stroke must not be added for the current club. Strokes without a
        /// club, guest strokes and strokes measured before initialization are skipped without
        /// recording anything. Strokes whose club type matches the current club are kept. Any other
        /// stroke is added once to _allStrokes, its distance is recorded, and it is skipped.
        /// </summary>
        bool ShouldSkipClub(StrokeWrapper strokeWrapper)
        {
            // A stroke without a measurement time gives a null comparison, which is false, so it
            // is not skipped by this rule.
            bool IsStrokeBeforeInit(DateTime? time) => time < _initializationTime;

            // Compares club types, not ids, so a different club of the same type counts as the
            // current club.
            bool IsStrokeClubCurrentClub() => strokeWrapper.Club?.Type == CurrentBagClub?.Type;

            bool IsStrokeInAllStrokes() => _allStrokes.Contains(strokeWrapper);

            var measurementTime = strokeWrapper.Measurement?.Time.ToLocalTime();
            _logger.LogInformation($"ShouldSkipClub {strokeWrapper.Stroke?.Id} " +
                $"\n\tMeasurement Time: {measurementTime}" +
                $"\n\tInitTime: {_initializationTime}");
            if (strokeWrapper.Club == null || strokeWrapper.FromGuest || IsStrokeBeforeInit(measurementTime))
            {
                return true;
            }

            if (IsStrokeClubCurrentClub())
            {
                return false;
            }

            if (!IsStrokeInAllStrokes())
            {
                _allStrokes.Add(strokeWrapper);
                UpdateStrokesDistances(strokeWrapper);
            }
            return true;
        }

        /// <summary>
        /// An unknown start time, which is the default value, is treated as started before this
        /// view model and the trajectory is ignored.
        /// </summary>
        private bool WasTrajectoryStartedBeforeViewModel(Guid liveTrajectoryId)
        {
            var startTime = _trajectoryService.GetLiveTrajectoryLocalStartTime(liveTrajectoryId);
            return (startTime == default || _initializationTime > startTime);
        }

        /// <summary>
        /// The distance is recorded before the format check, so a missing format still stores the
        /// distance but adds no visible shot. The new shot becomes the selected one.
        /// </summary>
        void UpdateStrokeData(StrokeWrapper strokeWrapper)
        {
            if (strokeWrapper.Club == null || strokeWrapper.FromGuest)
                return;

            UpdateStrokesDistances(strokeWrapper);

            var formatInfo = GetFormatInfo(_parameterService.AvailableParameters);
            if (formatInfo == null)
            {
                return;
            }
            ResetCurrentSelectedShot();
            var unit = formatInfo.ShortUnit;

            var findMyDistanceShotModel = new FindMyDistanceShotModel(_measurementValueService, strokeWrapper, DistanceType, unit)
            {
                Normalized = Normalized
            };
            ShotsTaken.Add(findMyDistanceShotModel);
            SelectedShotModel = findMyDistanceShotModel;
        }

        /// <summary>
        /// Only strokes whose club id matches a session club are recorded. The carry or total
        /// choice uses fixed flags, false and true, rather than the user settings, so the stored
        /// distance type can differ from the one shown. Values are meters. For example, a list
        /// already holding 30 values drops its first value before the new one is appended.
        /// </summary>
        void UpdateStrokesDistances(StrokeWrapper strokeWrapper)
        {
            if (strokeWrapper.Club == null || strokeWrapper.FromGuest)
                return;

            var bagClub = _clubModels.FirstOrDefault(cm => cm?.BagClub.Id == strokeWrapper.Club?.Id)?.BagClub;
            if (bagClub == null)
            {
                return;
            }

            var clubId = bagClub.Id;

            Measure<Length, Meters>? strokeDistance;


            if (ClubExtensions.DetermineDistanceType(bagClub.Type, false, true) == "CarryActual")
            {
                strokeDistance = strokeWrapper.ProBallMeasurement?.CarryActual;
            }
            else
            {
                strokeDistance = strokeWrapper.ProBallMeasurement?.Total;
            }
            // A missing carry or total measurement ends here without changing the lists.
            var distance = strokeDistance is null ? null : (double?)strokeDistance.GetValueOrDefault().Value;
            if (distance == null)
            {
                return;
            }

            // The first distance for a club creates its list; later ones append under the 30-entry
            // cap.
            if (!_shotsDistancesPerClub.TryGetValue(clubId, out var distances))
            {
                distances = new List<double> { distance.Value };
                _shotsDistancesPerClub.Add(clubId, distances);
            }
            else
            {
                if (distances.Count >= _maxShotsPerClub)
                {
                    distances.RemoveAt(0);
                }

                distances.Add(distance.Value);
            }
        }

        /// <summary>
        /// Uses the same fixed carry or total choice as UpdateStrokesDistances, so it removes the
        /// same kind of value that was recorded. The last equal value is removed by exact double
        /// comparison. If two shots have identical distances, the later entry goes, which leaves
        /// the same contents. If the value has already been dropped by the cap, nothing is removed.
        /// </summary>
        private void RemoveStrokeDistance(StrokeWrapper strokeWrapper)
        {
            var bagClub = _clubModels.FirstOrDefault(cm => cm?.BagClub.Id == strokeWrapper?.Club?.Id)?.BagClub;
            if (bagClub == null || !_shotsDistancesPerClub.TryGetValue(bagClub.Id, out var distances))
            {
                return;
            }

            Measure<Length, Meters>? measure = ClubExtensions.DetermineDistanceType(bagClub.Type, false, true) == "CarryActual"
                ? strokeWrapper.ProBallMeasurement?.CarryActual
                : strokeWrapper.ProBallMeasurement?.Total;
            if (measure is null)
            {
                return;
            }

            var index = distances.LastIndexOf(measure.GetValueOrDefault().Value);
            if (index >= 0)
            {
                distances.RemoveAt(index);
            }
        }

        void ResetCurrentSelectedShot()
        {
            if (SelectedShotModel != null)
            {
                SelectedShotModel.IsSelected = false;
            }
        }

        void OnShotsTakenChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            UpdateActionButton();
        }

        /// <summary>
        /// Deletion happens only from the confirmation callback; cancelling leaves the shot in
        /// place.
        /// </summary>
        void OnShotDeleted(FindMyDistanceShotModel shotModel)
        {
            _userInteraction.Confirm(string.Empty, () => DeleteShot(shotModel), Strings.FindMyDistance_ConfirmDeleteShotText, Strings.Confirm, Strings.Cancel);
        }

        /// <summary>
        /// Removes the shot locally and keeps it in DeletedShotModel for undo; the server deletion
        /// waits for ConfirmDeletedShotCommand. When the newest shot is removed, for example index
        /// 3 of 4 leaving 3, the index equals the new count. The live measurement is then cleared
        /// and the selection moves to the new last shot.
        /// </summary>
        void DeleteShot(FindMyDistanceShotModel shotModel)
        {
            _deletedIndex = ShotsTaken.IndexOf(shotModel);

            if (_deletedIndex < 0)
            {
                return;
            }

            ShotsTaken.RemoveAt(_deletedIndex);
            RemoveStrokeDistance(shotModel.StrokeWrapper);

            if (_deletedIndex == ShotsTaken.Count)
            {
                TrajectoryModel.OnMeasurement(null);
                TrajectoryModel.OnCurrentStrokeDeleted();
                SelectedShotModel = ShotsTaken.LastOrDefault();
            }

            TrajectoryModel.OnStrokeDeleted(shotModel.StrokeWrapper.Id);
            DeletedShotModel = shotModel;
        }

        /// <summary>
        /// Clears the pending undo, marks the transition (which hides the popover and targets) and
        /// advances the index. It throws when there is no next club. Current shots move to
        /// _allStrokes for the report, and clearing the list recomputes the button for the new
        /// club. UpdateUI then sets the new club in the background.
        /// </summary>
        void OnClubSkipped()
        {
            DeletedShotModel = null;
            _deletedIndex = -1;
            IsTransitioning = true;
            CurrentClubIndex++;

            if (CurrentBagClub == null)
            {
                throw new InvalidOperationException("CurrentClubItem null in OnClubSkipped");
            }
            DistanceType = (CurrentBagClub.Type).DetermineDistanceType(_settingsService.WedgesAndIronsUseTotal, _settingsService.WoodsHybridDriverUseTotal);
            _allStrokes.AddRange(ShotsTaken.Select(x => x.StrokeWrapper));
            ShotsTaken.Clear();
            SelectedShotModel = null;
            TrajectoryModel.RemoveAllBallDrawings();
            UpdateUI();
        }

        /// <summary>
        /// Uses the button state that UpdateActionButtonState computed from the shot count and club
        /// position.
        /// </summary>
        Task OnNextClubRequested()
        {
            switch (_actionButtonState)
            {
                case FindMyDistanceActionButtonState.Disabled:
                    return Task.CompletedTask;
                case FindMyDistanceActionButtonState.NextClub:
                    OnClubSkipped();
                    return Task.CompletedTask;
                case FindMyDistanceActionButtonState.Done:
                    // On tablets, Done closes and ends the activity without generating a report.
                    if (_isTabletUseCase.Run()) return EndFmdTablet();
                    IsGeneratingReportOverlayVisible = true;
                    return NavigateToPracticeReport();
                default:
                    return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Closes the view first, then ends the activity.
        /// </summary>
        private async Task EndFmdTablet()
        {
            await CloseCommand.ExecuteAsync();
            await EndActivity();
        }

        /// <summary>
        /// The report parameters are captured before EndActivity, so they reflect the shots as they
        /// are now. Navigation happens only when a top view could be built, while the activity is
        /// ended in either case.
        /// </summary>
        private async Task NavigateToPracticeReport()
        {
            if (ShotsTaken.Count == 0)
            {
                return;
            }

            ActivityPracticeResultParameter practiceReportParameters = GetPracticeReportParameters();

            await Task.Delay(TimeSpan.FromSeconds(1));

            // Set before EndActivity so that the base flow does not finish the activity again when
            // this view is popped.
            FinishCurrentActivityOnPop = false;
            await EndActivity();
            if (practiceReportParameters != null)
            {
                await _navigationProvider.NavigateToFMDPracticeResult(practiceReportParameters).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Adds the current club's shots to _allStrokes. Strokes are deduplicated by stroke id and
        /// clubs by club id, each keeping the first entry. Returns null when there is no course
        /// service, or when no top view can be made, in which case the failure is reported to
        /// analytics with view details.
        /// </summary>
        private ActivityPracticeResultParameter GetPracticeReportParameters()
        {
            _allStrokes.AddRange(ShotsTaken.Select(x => x.StrokeWrapper));
            var siteName = _siteService.SiteInfo?.DisplayName ?? string.Empty;
            var courseService = _siteService.CourseService;
            if (courseService != null)
            {
                var view = courseService.GetView(ViewType.Top, _sessionService.Bay);
                var topView = view.CreateViewFromCourseService(courseService.NativeImagePath);

                if (topView != null)
                {
                    return new ActivityPracticeResultParameter
                    {
                        ActivityDate = _sessionService.CurrentActivity?.CreatedAt ?? DateTime.Now,
                        Bay = _sessionService.Bay ?? new Bay { SiteLocation = new SiteCoordinate { X = 0, Y = 0, Z = 0 } },
                        SiteName = siteName,
                        Strokes = _allStrokes.GroupBy(s => s.Id).Select(s => s.First()).ToList(),
                        Targets = new List<Target> { _selectedTarget ?? _sessionService.Target },
                        UsedClubs = _allStrokes.Where(c => c.Club != null).GroupBy(c => c.Club?.Id).Select(g => g.FirstOrDefault()?.Club).ToList(),
                        TopView = topView
                    };
                }

                _analyticsService.TrackEvent("Unable to open report after FMD, topView is null", new Dictionary<string, string>
                {
                    {"Bay", $"{_sessionService.Bay}"},
                    {"view", $"{view}"},
                    {"view.Camera", $"{view?.Camera}"},
                    {"view.Image", $"{view?.Image}"},
                    {"view.Image.FileName", view?.Image?.FileName ?? ""},
                    {"courseService.NativeImagePath", courseService.NativeImagePath ?? ""},
                });
            }

            return null;
        }

        /// <summary>
        /// Once the last club is in the Done state, a forced close does nothing and the base close
        /// flow is skipped.
        /// </summary>
        protected override Task DoForceCloseActivityFlow()
        {
            if (_actionButtonState == FindMyDistanceActionButtonState.Done)
            {
                return Task.CompletedTask;
            }
            return base.DoForceCloseActivityFlow();
        }

        /// <summary>
        /// The published event comes back through this view model's own subscription, so
        /// OnNormalizationChanged updates the visible shots.
        /// </summary>
        void OnBallConversionToggled()
        {
            Normalized = !Normalized;
            EventService.GetEvent<SettingsNormalizationChangedEvent>().Publish();
        }

        /// <summary>
        /// Copies the current setting onto every shot so that their displayed values switch
        /// together.
        /// </summary>
        void OnNormalizationChanged()
        {
            foreach (FindMyDistanceShotModel shotModel in ShotsTaken)
            {
                shotModel.Normalized = Normalized;
            }
        }

        /// <summary>
        /// Failures are logged, so a failed demo shot never faults the command.
        /// </summary>
        async Task DemoSimulateShot()
        {
            try
            {
                await DemoService.SimulateShot().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Failed to simulate shot");
            }
        }

        /// <summary>
        /// Refused without a pending deleted shot, a current club or a valid index. If the restored
        /// shot was the newest, it is selected again. It goes back to its old position, or is
        /// appended if the list has become shorter than that index. Its distance is recorded again
        /// and the current club's strokes are redrawn.
        /// </summary>
        void OnDeletedShotRestored()
        {
            if (DeletedShotModel == null || CurrentBagClub == null || _deletedIndex < 0)
            {
                return;
            }

            if (_deletedIndex == ShotsTaken.Count)
            {
                SelectedShotModel = _deletedShotModel;
            }

            if (ShotsTaken.Count < _deletedIndex)
            {
                ShotsTaken.Add(DeletedShotModel);
            }
            else
            {
                ShotsTaken.Insert(_deletedIndex, DeletedShotModel);
            }
            UpdateStrokesDistances(DeletedShotModel.StrokeWrapper);

            // Redraws from the stroke service's full list, keeping only strokes whose club id
            // matches the current club.
            var strokesToRedraw = _strokeService.ListOfStrokes
                .Where(s => s != null && s.Club?.Id != null && CurrentBagClub.Id != null && s.Club.Id == CurrentBagClub.Id)
                .ToList();

            if (strokesToRedraw.Any() && strokesToRedraw.All(s => s != null))
            {
                TrajectoryModel.ReloadStrokes(strokesToRedraw);
            }

            // Cleared through the field, so no DeletedShotModel change is raised; a later
            // ConfirmDeletedShotCommand then has nothing to delete.
            _deletedShotModel = null;
            RestoredIndex = _deletedIndex;
        }

        /// <summary>
        /// Deletes on the session only while a deleted shot is pending; after an undo or a club
        /// change nothing is sent.
        /// </summary>
        Task OnDeleteShotConfirmed()
        {
            if (_deletedShotModel?.StrokeWrapper != null)
            {
                return _sessionService.DeleteShot(_deletedShotModel.StrokeWrapper);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Disposes the trajectory model and removes the shot list handler that the constructor
        /// added before base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                TrajectoryModel.Dispose();
                ShotsTaken.CollectionChanged -= OnShotsTakenChanged;
            }

            base.Dispose(disposing);
        }
    }
}
