/*
 * Runs the practice screen. It keeps the activity's strokes in two table collections, one flat and
 * one split by club, and feeds the same strokes to the trajectory, top-view dispersion and
 * data-tile models. Initialize loads the strokes the stroke service already holds, subscribes to
 * the event service and starts stroke listening. After that, each stroke moves through a launch
 * event (tiles and course models), a final event (current stroke, with the tile update held back)
 * and a total-animation-completed event (table row added). Normalization is stored in the settings
 * service and pushed into every model and row when it changes. Stroke changes restart a one-shot
 * timer that sends an activity summary, and EndActivity sends a last summary before ending the
 * session.
 */
namespace SyvaTro.DrivingRangeApp.ViewModels.Practice
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;
    using Microsoft.Extensions.Logging;
    using MvvmCross.Commands;
    using MvvmCross.Navigation;
    using MvvmCross.ViewModels;
    using Polly;
    using SyvaTro.Api.Range.Abstractions.Data;
    using SyvaTro.Api.Range.Abstractions.Models;
    using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;
    using SyvaTro.Api.Range.Abstractions.Models.Equipment;
    using SyvaTro.AppCore;
    using SyvaTro.AppCore.Models.EventService;
    using SyvaTro.AppCore.Services.Interfaces;
    using SyvaTro.DrivingRangeApp.Constants;
    using SyvaTro.DrivingRangeApp.Debugging.Models;
    using SyvaTro.DrivingRangeApp.Debugging.Models.Events;
    using SyvaTro.DrivingRangeApp.Debugging.Services;
    using SyvaTro.DrivingRangeApp.Extensions;
    using SyvaTro.DrivingRangeApp.Extensions.Collections;
    using SyvaTro.DrivingRangeApp.Extensions.Translation;
    using SyvaTro.DrivingRangeApp.Helpers;
    using SyvaTro.DrivingRangeApp.Mappers;
    using SyvaTro.DrivingRangeApp.Models;
    using SyvaTro.DrivingRangeApp.Models.Activity;
    using SyvaTro.DrivingRangeApp.Models.Clubs;
    using SyvaTro.DrivingRangeApp.Models.Events;
    using SyvaTro.DrivingRangeApp.Models.Events.Activity;
    using SyvaTro.DrivingRangeApp.Models.Events.Averages;
    using SyvaTro.DrivingRangeApp.Models.Events.Bays;
    using SyvaTro.DrivingRangeApp.Models.Events.Clubs;
    using SyvaTro.DrivingRangeApp.Models.Events.Profile;
    using SyvaTro.DrivingRangeApp.Models.Events.Session;
    using SyvaTro.DrivingRangeApp.Models.Events.Settings;
    using SyvaTro.DrivingRangeApp.Models.Events.Site;
    using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
    using SyvaTro.DrivingRangeApp.Models.Events.Targets;
    using SyvaTro.DrivingRangeApp.Models.SelectableViews;
    using SyvaTro.DrivingRangeApp.Models.Strokes;
    using SyvaTro.DrivingRangeApp.Navigation;
    using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
    using SyvaTro.DrivingRangeApp.Resources;
    using SyvaTro.DrivingRangeApp.Services;
    using SyvaTro.DrivingRangeApp.Services.Interfaces;
    using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
    using SyvaTro.DrivingRangeApp.Skia.Renderings;
    using SyvaTro.DrivingRangeApp.UseCases;
    using SyvaTro.DrivingRangeApp.ViewModels.Bases;
    using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
    using SyvaTro.DrivingRangeApp.ViewModels.OutOfBounds;
    using SyvaTro.DrivingRangeApp.ViewModels.Practice.Dispersion;
    using SyvaTro.DrivingRangeApp.ViewModels.Practice.Menu;
    using SyvaTro.DrivingRangeApp.ViewModels.Practice.Numbers;
    using SyvaTro.DrivingRangeApp.ViewModels.Practice.Table;
    using SyvaTro.DrivingRangeApp.ViewModels.Practice.Trajectory;

    using Target = SyvaTro.Api.Range.Abstractions.Models.Target;
    using Strings = Resources.Strings;

    public class PracticeViewModel : BaseMembershipViewModel
    {
        /// <summary>
        /// In seconds. InvalidateActivityDataTimer multiplies it by 1000, so the timer fires 30000
        /// ms after the most recent stroke event.
        /// </summary>
        private const double ActivityDataTimerInterval = 30;

        private readonly ILogger<PracticeViewModel> _logger;
        private readonly IQuavitoEventService _eventAggregator;

        private readonly ISiteService _siteService;
        private readonly ISettingsService _settingsService;
        private readonly IProfileService _profileService;
        private readonly ISessionService _sessionService;
        private readonly IUserInteraction _userInteraction;
        private readonly IDemoService _demoService;
        private readonly IErrorHandlingService _errorHandlingService;
        private readonly IAverageService _averageService;
        private readonly IMeasurementValueService _measurementValueService;
        private readonly IStrokeService _strokeService;
        private readonly IClubService _clubService;
        private readonly IDebugService _debugService;
        private readonly IPropertyInfoService _propertyInfoService;
        private readonly IParameterService _parameterService;
        private readonly IDebugSettingsService _debugSettingsService;
        private readonly ITrajectoryService _trajectoryService;
        private readonly ILanguageService _languageService;
        private readonly ILoginService _loginService;
        private readonly IBagRepository _bagRepository;
        private readonly IClubSortingService _clubSortingService;
        private readonly IsUserSignedInUseCase _signedInUseCase;
        private readonly AreAllCubsRetiredUseCase _areAllCubsRetiredUseCase;
        private readonly IAnalyticsService _analyticsService;
        private readonly IsKioskAndroidUseCase _isKioskAndroidUseCase;
        private readonly IsTabletUseCase _isTabletUseCase;
        private readonly IsAndroidUseCase _isAndroidUseCase;

        /// <summary>
        /// Keyed by stroke id. SetOrPrepareSetStrokeOnNumbersView stores a tile update here when a
        /// final stroke arrives before its live trajectory animation has finished, and
        /// OnLiveTrajectoryTotalAnimationCompletedEvent runs it. Only the first action queued for
        /// an id is kept.
        /// </summary>
        private readonly Dictionary<Guid, Action> _onLiveTrajectoryAnimationCompletedActions
            = new();

        /// <summary>
        /// Starts true. OnLiveTrajectoryNewEvent sets it false once a live trajectory with a known
        /// local start time has been drawn, and Initialize sets it true again.
        /// </summary>
        private bool _isFirstShot = true;

        /// <summary>
        /// Set by Initialize only when the site has no course service. ViewAppeared runs it once
        /// and then clears it, so the pop-to-root navigation starts only after the view is on
        /// screen.
        /// </summary>
        private Func<Task> _deferrdInitialize;

        /// <summary>
        /// Holds one section per club. Every stroke passed to Add goes into this collection and
        /// into _strokesAll, and InitCollections replaces both with empty instances.
        /// </summary>
        private PracticeTableViewCollection _strokesGroupedByClub;
        /// <summary>
        /// Holds every stroke of the activity. Its first row is what GetLatestStroke treats as the
        /// latest shot, and GetActivityData counts its leaves.
        /// </summary>
        private TableViewOrderedSection _strokesAll;
        /// <summary>
        /// The "all clubs" filter entry. It is created in Initialize and always placed first in
        /// UsedClubs. Its Club is null, so selecting it shows the flat collection.
        /// </summary>
        private ClubItem _allItem;

        /// <summary>
        /// A one-shot timer that is replaced on every stroke launch, final or deletion. Only the
        /// last of a burst of events leads to a send.
        /// </summary>
        private System.Timers.Timer _activityDataTimer;

        /// <summary>
        /// True from the moment the newest shot is removed until LatestDeletedShot is set back to
        /// null. While true, IsLatestShotDeletionEnabled stays false.
        /// </summary>
        private bool _isLatestShotDeleted;
        private bool _targetSelected;
        /// <summary>
        /// The column that PracticeParameterChanged last selected, or -1. PracticeParameterChanged
        /// uses it with SelectableParametersColumnIndex to ignore a repeat tap on the same column.
        /// </summary>
        private int _lastSelectedColumnIndex;

        private bool _isDebugEnabled;
        private List<DebugMenuItem> _debugMenuItems;

        private bool _showSignInButton;
        private ClubItem _selectedClubItem;
        private Club _selectedClub;
        private string _clubMenuTitle;
        private string _profilePictureUrl;
        private IReadOnlyList<TMParameter> _parameters;
        private TableViewOrderedSection _currentCollection;
        private bool _redrawTable;
        private Club _clubOfCurrentSelectedGroup;
        private List<ClubItem> _usedClubs;
        private bool _reloadClubFilters;
        private PracticeViewTypes _selectedViewType;
        private string _selectedBayName;
        private bool _ballConversionPreviouslyActivated;
        private bool _reloadTable;
        /// <summary>
        /// -1 means no column of the top tiles is open for replacement. The setter also clears
        /// _selectedParameter in that case.
        /// </summary>
        private int _selectableParametersColumnIndex = -1;
        private MenuType _selectedMenuType;
        private StrokeWrapper _latestDeletedShot;
        private bool _editMode;
        private bool _isSignInClicked;
        private ParameterTile _selectedParameter;
        private List<BagClubModel> _clubItems;
        private Bay _currentBay;
        /// <summary>
        /// Lets only one SendActivityData run at a time, whether it was started by Initialize, by
        /// the timer or by EndActivity.
        /// </summary>
        private readonly SemaphoreSlim _sendActivitySemaphore = new(1);
        /// <summary>
        /// Replaced each time the timer elapses. StopActivityDataTimer and the next elapse cancel
        /// it, which aborts a send that is waiting for the semaphore or is still in progress.
        /// </summary>
        private CancellationTokenSource _sendActivityCancellationTokenSource;

        /// <summary>
        /// Kiosk behaviour needs both a tablet device and the kiosk setting that the constructor
        /// read.
        /// </summary>
        private bool IsKiosk => IsTablet && IsKioskModeEnabled;

        public bool PracticeEnded { get; private set; }

        public Action EndSessionCallback { get; set; }

        public List<PracticeViewHelper> AvailableViews { get; set; }

        public List<Menu.PracticeMenuItem> AvailableMenuItems { get; }

        public IPropertyInfoService CustomPropertyInfoService { get; }

        public StrokeWrapper CurrentStroke { get; private set; }

        private bool PendingBallConversion { get; set; }

        public bool IsKioskModeEnabled { get; }

        public bool IsTablet => _isTabletUseCase.Run();
        public bool IsTemporaryAccount => _settingsService.TemporaryAccount;
        public SupportedLanguage CurrentSelectedLanguage => _languageService.CurrentSelectedLanguage;
        public bool CanEnableDebug => _debugSettingsService.IsDebugEnabled;
        /// <summary>
        /// False when no strokes are shown or when the newest shot has already been removed and not
        /// yet restored or confirmed.
        /// </summary>
        public bool IsLatestShotDeletionEnabled => IsCurrentCollectionNonEmpty && !_isLatestShotDeleted;
        public bool IsCurrentCollectionNonEmpty => _strokesAll?.Count > 0;
        public bool ActivityEnding { get; private set; }

        public bool IsDebugEnabled
        {
            get => _isDebugEnabled;
            set => SetProperty(ref _isDebugEnabled, value);
        }

        public List<DebugMenuItem> DebugMenuItems
        {
            get => _debugMenuItems;
            set => SetProperty(ref _debugMenuItems, value);
        }

        /// <summary>
        /// The stored flag is shown only when every menu is closed, the trajectory or top view is
        /// active and the device is in kiosk mode. The setter also raises ShowSignOutButton because
        /// both buttons derive from the same field.
        /// </summary>
        public bool ShowSignInButton
        {
            get => _showSignInButton && _isTopOrTrajectoryView && IsKiosk;
            private set
            {
                SetProperty(ref _showSignInButton, value);
                RaisePropertyChanged(() => ShowSignOutButton);
            }
        }

        /// <summary>
        /// Uses the same conditions as ShowSignInButton with the flag inverted, so the two buttons
        /// are never visible together.
        /// </summary>
        public bool ShowSignOutButton => !_showSignInButton && _isTopOrTrajectoryView && IsKiosk;

        /// <summary>
        /// Depends on both SelectedMenuType and SelectedViewType. That is why both setters raise
        /// the sign-in and sign-out button properties.
        /// </summary>
        private bool _isTopOrTrajectoryView
            => SelectedMenuType == MenuType.AllClosed
               && (SelectedViewType == PracticeViewTypes.Trajectory
                   || SelectedViewType == PracticeViewTypes.TopView);

        private bool ShowSyvatroLogo => SelectedViewType == PracticeViewTypes.Table;
        /// <summary>
        /// The setter also raises ReloadClubFilters without changing its value, which makes a bound
        /// view read the club filters again.
        /// </summary>
        public ClubItem SelectedClubItem
        {
            get => _selectedClubItem;
            private set
            {
                SetProperty(ref _selectedClubItem, value);
                RaisePropertyChanged(() => ReloadClubFilters);
            }
        }

        /// <summary>
        /// The setter marks the matching bag entry as selected through UpdateClubItems. It sets the
        /// menu title to the club's short name, or to the generic club label for the placeholder
        /// club whose Id is null.
        /// </summary>
        public Club SelectedClub
        {
            get => _selectedClub;
            private set
            {
                SetProperty(ref _selectedClub, value);
                UpdateClubItems(_selectedClub);
                RaisePropertyChanged(() => ClubItems);
                ClubMenuTitle = SelectedClub?.Id != null ? SelectedClub.ShortName : ClubSelectionName;
            }
        }

        public string ClubMenuTitle
        {
            get => _clubMenuTitle;
            private set => SetProperty(ref _clubMenuTitle, value);
        }

        public string ProfilePictureUrl
        {
            get => _profilePictureUrl;
            private set => SetProperty(ref _profilePictureUrl, value);
        }

        public IReadOnlyList<TMParameter> Parameters
        {
            get => _parameters;
            set => SetProperty(ref _parameters, value);
        }

        public TableViewOrderedSection CurrentCollection
        {
            get => _currentCollection;
            set => SetProperty(ref _currentCollection, value);
        }

        public bool RedrawTable
        {
            get => _redrawTable;
            set => SetProperty(ref _redrawTable, value);
        }

        public Club ClubOfCurrentSelectedGroup
        {
            get => _clubOfCurrentSelectedGroup;
            private set
            {
                SetProperty(ref _clubOfCurrentSelectedGroup, value);
                RaisePropertyChanged(() => ReloadClubFilters);
            }
        }

        public List<ClubItem> UsedClubs
        {
            get => _usedClubs;
            private set
            {
                SetProperty(ref _usedClubs, value);
                RaisePropertyChanged(() => ReloadClubFilters);
            }
        }

        public bool ReloadClubFilters
        {
            get => _reloadClubFilters;
            set => SetProperty(ref _reloadClubFilters, value);
        }

        /// <summary>
        /// Assigns without an equality check, so every call notifies the view. The dependent logo
        /// and sign-in/sign-out properties are raised with it.
        /// </summary>
        public PracticeViewTypes SelectedViewType
        {
            get => _selectedViewType;
            private set
            {
                _selectedViewType = value;
                RaisePropertyChanged(() => SelectedViewType);
                RaisePropertyChanged(() => ShowSyvatroLogo);
                RaisePropertyChanged(() => ShowSignInButton);
                RaisePropertyChanged(() => ShowSignOutButton);
            }
        }

        /// <summary>
        /// Stored after StringFormatHelper.FixBayName and returned in upper case. A null name stays
        /// null.
        /// </summary>
        public string SelectedBayName
        {
            get => _selectedBayName?.ToUpper();

            private set
                => SetProperty(ref _selectedBayName, StringFormatHelper.FixBayName(value, false));
        }

        public bool BallConversionPreviouslyActivated
        {
            get => _ballConversionPreviouslyActivated;
            private set => SetProperty(ref _ballConversionPreviouslyActivated, value);
        }

        /// <summary>
        /// Raises the notification even when the value is unchanged, unlike SetProperty. Setting it
        /// to true again on every change therefore still triggers a reload.
        /// </summary>
        public bool ReloadTable
        {
            get => _reloadTable;
            set
            {
                _reloadTable = value;
                RaisePropertyChanged(() => ReloadTable);
            }
        }

        /// <summary>
        /// Notifies on every assignment, even when the value is the same.
        /// </summary>
        public bool IsFirstShot
        {
            get => _isFirstShot;
            set
            {
                _isFirstShot = value;
                RaisePropertyChanged(() => IsFirstShot);
            }
        }

        public MenuType SelectedMenuType
        {
            get => _selectedMenuType;
            set
            {
                _selectedMenuType = value;
                RaisePropertyChanged(() => SelectedMenuType);
                RaisePropertyChanged(() => ShowSignInButton);
                RaisePropertyChanged(() => ShowSignOutButton);
            }
        }

        /// <summary>
        /// A non-null value keeps the soft-deleted shot for undo or for a later permanent delete
        /// and disables deleting the latest shot. Null enables it again.
        /// </summary>
        public StrokeWrapper LatestDeletedShot
        {
            get => _latestDeletedShot;
            set
            {
                SetProperty(ref _latestDeletedShot, value);
                _isLatestShotDeleted = _latestDeletedShot != null;
                RaisePropertyChanged(() => IsLatestShotDeletionEnabled);
            }
        }

        /// <summary>
        /// Has no backing field. The value is read from and written to the settings service, but
        /// only this setter raises the change notification.
        /// </summary>
        public bool Normalized
        {
            get => _settingsService.Normalized;
            set
            {
                _settingsService.Normalized = value;
                RaisePropertyChanged(() => Normalized);
            }
        }

        /// <summary>
        /// Pushes the flag into every row of CurrentCollection, its average and consistency rows,
        /// and the average and consistency rows of each club section. Individual rows of sections
        /// not on screen get the flag when UpdateClubsInLayout switches to them. It needs the
        /// collections that InitCollections creates in the constructor.
        /// </summary>
        public bool EditMode
        {
            get => _editMode;
            set
            {
                _editMode = value;
                foreach (var itemViewModel in CurrentCollection)
                {
                    itemViewModel.EditModeEnabled = _editMode;
                }
                CurrentCollection.EditModeEnabled = _editMode;
                CurrentCollection.AverageItem.EditModeEnabled = _editMode;
                CurrentCollection.ConsistencyItem.EditModeEnabled = _editMode;

                foreach (var groupViewModel in _strokesGroupedByClub)
                {
                    groupViewModel.AverageItem.EditModeEnabled = _editMode;
                    groupViewModel.ConsistencyItem.EditModeEnabled = _editMode;
                }
                RaisePropertyChanged(() => EditMode);
                RaisePropertyChanged(() => EditModeButtonCaption);
            }
        }

        public bool IsSignInClicked
        {
            get => _isSignInClicked;
            set => SetProperty(ref _isSignInClicked, value);
        }

        /// <summary>
        /// Set by PracticeParameterChanged when a tile column is opened. SelectableParameterChanged
        /// resets it to -1 after a replacement tile is chosen.
        /// </summary>
        public int SelectableParametersColumnIndex
        {
            get => _selectableParametersColumnIndex;

            set
            {
                _selectableParametersColumnIndex = value;

                if (_selectableParametersColumnIndex == -1)
                {
                    _selectedParameter = null;
                }

                RaisePropertyChanged(() => SelectableParametersColumnIndex);
            }
        }

        /// <summary>
        /// Null resets the open column to -1. Any other tile is routed through
        /// PracticeParameterChanged, which works out the column from the tile.
        /// </summary>
        public ParameterTile SelectedParameter
        {
            get => _selectedParameter;

            set
            {
                _selectedParameter = value;

                if (_selectedParameter == null)
                {
                    SelectableParametersColumnIndex = -1;
                    return;
                }

                PracticeParameterChanged(_selectedParameter);
            }
        }

        /// <summary>
        /// Created empty on first read, so UpdateClubItems can run before InitializeClubs has
        /// loaded the bag.
        /// </summary>
        public List<BagClubModel> ClubItems
        {
            get => _clubItems ?? (_clubItems = new List<BagClubModel>());
            set => SetProperty(ref _clubItems, value);
        }

        public TrajectoryModel TrajectoryModel { get; set; }
        public DispersionModel DispersionModel { get; set; }
        public NumbersModel NumbersModel { get; set; }
        public ParametersSelectorNumbersModel TopParametersNumbersModel { get; }

        public TargetSelectionCourseModel TargetSelectionCourseModel { get; set; }

        public Target CurrentTarget { get; private set; }

        /// <summary>
        /// TargetSelectionTitle is raised only when the value actually changes, which switches the
        /// prompt from "tap a flag" to "tap to change".
        /// </summary>
        public bool TargetSelected
        {
            get => _targetSelected;
            set
            {
                if (SetProperty(ref _targetSelected, value))
                {
                    RaisePropertyChanged(() => TargetSelectionTitle);
                }
            }
        }

        public string SignOutButtonText => Resources.Strings.SignOutButtonText;
        public string TargetSelectionName => Strings.MenuTargetText;
        public string ClubSelectionName => Strings.MenuClubText;
        public string BallConversionName => Strings.Convert.ToUpper();
        public string ViewSelectionName => Strings.MenuViewText;
        public string HomeName => Strings.MenuHomeText;
        public string DeleteShotName => Strings.Delete.ToUpper();
        public string ChangeViewTitle => Strings.ChangeViewText;
        public string ClubSelectionTitle => Strings.PracticeMenuClubSelectionTitle;
        public string SignInButtonText => Resources.Strings.LoginDashboard_SignIn.ToUpper();
        public string EditModeButtonCaption
            => EditMode ? Strings.DoneText : Strings.PracticeMenuView_DeleteShotText;
        public string SnackbarText => Strings.Snackbar_StrokeDeleted;
        public string SnackbarActionText => Resources.Strings.Snackbar_Undo.ToUpper();
        public string TargetSelectionTitle => TargetSelected
            ? Resources.Strings.TargetSelectionTapFlagChangeText
            : Resources.Strings.TargetSelectionTapFlagText;

        public string HitAShotTestIdentifier => "Practice_HitAShotLabelId";
        public string BayTestIdentifier => "Practice_BayLabelId";

        public string SignInText => Strings.PlayerSignInText.ToUpper();

        public IMvxCommand<ParameterTile> PracticeParameterChangedCommand { get; private set; }
        public IMvxCommand<ParameterTile> SelectableParameterChangedCommand { get; private set; }
        public IMvxCommand ToggleEditModeCommand { get; private set; }
        public IMvxAsyncCommand HideSignInAndThenLoginCommand { get; private set; }
        public IMvxAsyncCommand EndSessionCommand { get; private set; }
        public IMvxAsyncCommand DemoSimulateShotCommand { get; private set; }
        public IMvxCommand DeleteLatestShotCommand { get; private set; }
        public IMvxAsyncCommand ConfirmDeletedShotCommand { get; private set; }
        public IMvxCommand RestoreLatestShotCommand { get; private set; }
        public IMvxCommand CloseAllOpenMenus { get; private set; }
        public IMvxCommand ToggleBallConversionCommand { get; private set; }
        public IMvxAsyncCommand<BagClubModel> SelectedClubChangedCommand { get; private set; }
        public IMvxCommand<ClubItem> TableChangeClubCommand { get; private set; }
        public IMvxCommand ToggleTableEditMode { get; private set; }
        public IMvxAsyncCommand SignOutCommand { get; private set; }
        public IMvxAsyncCommand SignInCommand { get; private set; }
        public IMvxAsyncCommand ForceCloseActivityFlowCommand { get; private set; }

        /// <summary>
        /// Stores the services and resets normalization and averages. It then builds the table
        /// columns, the collections and the view models, sets up the debug menu and creates the
        /// commands. Loading strokes and subscribing to events waits for Initialize.
        /// </summary>
        public PracticeViewModel(
            IMvxNavigationService navigationService,
            ILogger<PracticeViewModel> logger,
            IQuavitoEventService eventService,
            ISiteService siteService,
            IParameterService parameterService,
            IPropertyInfoService propertyInfoService,
            ISettingsService settingsService,
            IDebugSettingsService debugSettingsService,
            IMeasurementValueService measurementValueService,
            IProfileService profileService,
            IUnitSystemInfoService unitService,
            ISessionService sessionService,
            IStrokeService strokeService,
            IClubService clubService,
            ITrajectoryService trajectoryService,
            IAverageService averageService,
            IUserInteraction userInteraction,
            IDemoService demoService,
            IErrorHandlingService errorHandlingService,
            IDebugService debugService,
            INavigationFlowService navigationFlowService,
            ILanguageService languageService,
            ILoginService loginService,
            IBagRepository bagRepository,
            IClubSortingService clubSortingService,
            IsUserSignedInUseCase signedInUseCase,
            AreAllCubsRetiredUseCase areAllCubsRetiredUseCase,
            IAnalyticsService analyticsService,
            IsKioskAndroidUseCase isKioskAndroidUseCase,
            ISharedAudioService sharedAudioService,
            IsTabletUseCase isTabletUseCase,
            IsAndroidUseCase isAndroidUseCase)
            : base(eventService, navigationService, navigationFlowService)
        {
            _logger = logger;
            _eventAggregator = eventService;
            _siteService = siteService;
            _settingsService = settingsService;
            _measurementValueService = measurementValueService;
            _profileService = profileService;
            _sessionService = sessionService;
            _strokeService = strokeService;
            _clubService = clubService;
            _averageService = averageService;
            _userInteraction = userInteraction;
            _demoService = demoService;
            _errorHandlingService = errorHandlingService;
            _debugService = debugService;
            _propertyInfoService = propertyInfoService;
            _parameterService = parameterService;
            _debugSettingsService = debugSettingsService;
            _trajectoryService = trajectoryService;
            _languageService = languageService;
            _loginService = loginService;
            IsKioskModeEnabled = _settingsService.KioskMode;
            _bagRepository = bagRepository;
            _clubSortingService = clubSortingService;
            _signedInUseCase = signedInUseCase;
            _analyticsService = analyticsService;
            _isKioskAndroidUseCase = isKioskAndroidUseCase;
            _isTabletUseCase = isTabletUseCase;
            _isAndroidUseCase = isAndroidUseCase;
            _areAllCubsRetiredUseCase = areAllCubsRetiredUseCase;

            // Each new practice screen starts with ball conversion off, whatever the previous
            // screen left in the settings.
            _settingsService.Normalized = false;

            _averageService.ResetAverages();
            CustomPropertyInfoService
                = new PracticeTablePropertyInfoService(propertyInfoService);

            // The table columns are the service's available parameters plus three columns used
            // only for display.
            var parameters
                = new List<TMParameter>(parameterService.AvailableParameters);

            // Column 0 is the stroke number (id -2) and column 1 is the club (id -1).
            parameters.Insert(0, new TMParameter(-2, "StrokeNumber", false));

            parameters.Insert(1, new TMParameter(-1, "Club", false));

            // The target column takes the largest id plus one. For example, available ids 1 to 5
            // give -2, -1, 1 to 5 and 6. With no available parameters the largest id is -1 from
            // the club column, so the target column gets 0. Max cannot fail because two entries
            // are always present.
            parameters.Add(
                new TMParameter(
                        parameters.Max(p => p.ID) + 1, "Target", false));

            Parameters = parameters;

            // Must run after Parameters is assigned, because both table collections are built from
            // _parameters.
            InitCollections();

            NumbersModel = new NumbersModel();
            TopParametersNumbersModel = new ParametersSelectorNumbersModel();
            DispersionModel
                = new DispersionModel(
                    unitService,
                    _measurementValueService,
                    _clubService,
                    _siteService.CourseService,
                    _averageService,
                    _settingsService,
                    _logger,
                    _trajectoryService);

            TrajectoryModel
                = new TrajectoryModel(
                    _averageService,
                    _siteService.CourseService,
                    _clubService,
                    _settingsService,
                    _logger,
                    _trajectoryService);

            // Both course views draw a dotted target line. The trajectory view also keeps the line
            // at its own length instead of stretching it.
            DispersionModel.CourseModel.ShowTargetLine = true;
            DispersionModel.CourseModel.IsTargetLineDotted = true;
            TrajectoryModel.CourseModel.ShowTargetLine = true;
            TrajectoryModel.CourseModel.IsTargetLineDotted = true;
            TrajectoryModel.CourseModel.IsTargetLineStretched = false;

            AvailableViews = new List<PracticeViewHelper>();
            AvailableMenuItems = new List<Menu.PracticeMenuItem>();
            // A separate course model for the target picker menu, with its own dispersion
            // rendering. OnOverlayTargetTapped is attached to it in Initialize.
            TargetSelectionCourseModel
                = new(
                    _siteService.CourseService,
                    _sessionService,
                    new DispersionRendering(_logger) { DebugName = "PracticeMenuTargetSelection - Rendering" });
            TargetSelectionCourseModel.ShowTargetLine = true;

            IsDebugEnabled = debugSettingsService.IsDebugEnabled;
            SetupDebugMenu(IsDebugEnabled);

            SetupCommands();
        }

        /// <summary>
        /// Sets SelectedClub at once from the session, or from a placeholder "-" club with a null
        /// Id. The club list is then loaded on a thread-pool task.
        /// </summary>
        private void InitializeClubs()
        {
            SelectedClub = _sessionService.Club ??
                           new Club
                           {
                               Id = null, Name = "-", ShortName = "-"
                           };

            // Temporary accounts, empty bags and bags whose clubs are all retired fall back to the
            // default ordered club list. Otherwise the bag's clubs are ordered by the sorting
            // service.
            _ = Task.Run(
                async () =>
                {
                    var bagClubs = await GetClubsFromBag();
                    var areAllRetired = await _areAllCubsRetiredUseCase.Run();

                    if (bagClubs.IsNullOrEmpty() || areAllRetired)
                    {
                        ClubItems = _clubSortingService.GetOrderedDefaultClubList();
                    }
                    else
                    {
                        ClubItems = _clubSortingService.GetOrderedClubItemsFromBag(bagClubs);
                    }
                });
        }

        /// <summary>
        /// Header rows and rows without a bag club are left alone. A row is selected when its bag
        /// club Id equals the selected club's Id, and a selected row with a different Id is
        /// deselected.
        /// </summary>
        private void UpdateClubItems(Club selectedClub)
        {
            var nonHeaderClubItems = ClubItems.Where(c => !c.IsHeaderItem);

            foreach (var clubItem in nonHeaderClubItems)
            {
                if (clubItem.BagClub != null && selectedClub.Id == clubItem.BagClub.Id)
                {
                    clubItem.IsSelected = true;
                }
                else if (clubItem.BagClub != null
                         && clubItem.IsSelected
                         && selectedClub.Id != clubItem.BagClub.Id)
                {
                    clubItem.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Temporary accounts get an empty list, which makes InitializeClubs use the default club
        /// list.
        /// </summary>
        private Task<List<BagClubModel>> GetClubsFromBag()
        {
            if (_settingsService.TemporaryAccount)
            {
                return Task.FromResult(new List<BagClubModel>());
            }

            return _bagRepository.GetCurrentBag(false);
        }

        /// <summary>
        /// After confirmation, the activity is ended first, then the user is logged out and the
        /// navigation stack is popped to its root with modals closed. Cancelling only closes the
        /// menus.
        /// </summary>
        private async Task DoSignOut()
        {
            UserInteractionResultType result = await _userInteraction.ConfirmAsync(
                string.Empty,
                Strings.EndSessionPromptMessage,
                Strings.Confirm,
                Strings.Cancel);
            if (result == UserInteractionResultType.Confirm)
            {
                await EndActivity();

                _loginService.Logout(true);

                await NavigationService.ChangePresentation(
                    new MvxPopToRootPresentationHint { TryCloseModals = true }).ConfigureAwait(false);
            }
            else
            {
                SelectedMenuType = MenuType.AllClosed;
            }
        }

        /// <summary>
        /// Creates every command. They run the private handlers below and do not change CanExecute.
        /// </summary>
        private void SetupCommands()
        {
            SelectableParameterChangedCommand
                = new MvxCommand<ParameterTile>(SelectableParameterChanged);
            PracticeParameterChangedCommand
                = new MvxCommand<ParameterTile>(PracticeParameterChanged);

            EndSessionCommand = new MvxAsyncCommand(DoEndSession);
            SignInCommand = new MvxAsyncCommand(DoSignIn);
            SignOutCommand = new MvxAsyncCommand(DoSignOut);
            ForceCloseActivityFlowCommand = new MvxAsyncCommand(DoForceCloseActivityFlow);
            // Closing the club menu while a ball conversion request is pending drops that request,
            // so a later club choice does not turn conversion on.
            CloseAllOpenMenus = new MvxCommand(
                () =>
                {
                    if (SelectedMenuType == MenuType.ClubSelection && PendingBallConversion)
                    {
                        PendingBallConversion = false;
                    }

                    SelectedMenuType = MenuType.AllClosed;
                }
            );

            SelectedClubChangedCommand = new MvxAsyncCommand<BagClubModel>(
                async (clubItem) => { await SelectedClubChanged(clubItem); });

            TableChangeClubCommand = new MvxCommand<ClubItem>(
                clubItem =>
                {
                    SelectedClubItem = clubItem;
                    EventService.GetEvent<SelectedClubForActivitiesChangedEvent>().Publish(clubItem);
                });

            ToggleTableEditMode = new MvxCommand(() => { EditMode = !EditMode; });

            ToggleEditModeCommand = new MvxCommand(DoToggleEditMode);
            // Ball conversion needs a real club. Without one, the user is asked to pick a club.
            // Confirming opens the club menu with PendingBallConversion set, and
            // SelectedClubChanged then turns normalization on after the club is chosen.
            ToggleBallConversionCommand = new MvxCommand(
                () =>
                {
                    SelectedMenuType = MenuType.AllClosed;

                    // Normalized is forced false right after the dialog is shown, without waiting
                    // for the user's answer.
                    if (_sessionService.Club == null || _sessionService.Club.Name == "-")
                    {
                        _userInteraction.Confirm(
                            Strings.ClubSelectionIsRequiredMessage,
                            () =>
                            {
                                PendingBallConversion = true;
                                SelectedMenuType = MenuType.ClubSelection;
                            },
                            Strings.PracticeBallConversion,
                            Strings.PracticeSelectClubButtonText,
                            Strings.Cancel);

                        Normalized = false;

                        return;
                    }

                    // Flips normalization and publishes SettingsNormalizationChangedEvent.
                    // OnNormalizationChanged receives that event here too and refreshes the table
                    // rows.
                    Normalized = !Normalized;
                    UpdateViewStates();
                    _eventAggregator.GetEvent<SettingsNormalizationChangedEvent>().Publish();

                    if (_sessionService.Club != null)
                    {
                        BallConversionPreviouslyActivated = true;
                    }
                }
            );

            DemoSimulateShotCommand = new MvxAsyncCommand(DemoSimulateShot);
            DeleteLatestShotCommand = new MvxCommand(DeleteLatestShot);
            RestoreLatestShotCommand = new MvxCommand(RestoreLatestShot);
            ConfirmDeletedShotCommand = new MvxAsyncCommand(OnDeleteShotConfirmed);
        }

        /// <summary>
        /// Opens a tile column for replacement. A tile that is not found in the selector clears the
        /// selection. Tapping the column that is already open is ignored: tapping column 2 twice
        /// sets it to 2 and then returns early.
        /// </summary>
        private void PracticeParameterChanged(ParameterTile tile)
        {
            if (TopParametersNumbersModel == null)
            {
                return;
            }

            var columnIndex
                = TopParametersNumbersModel.ParameterSelectorModel.GetColumnIndexForTile(tile);

            if (columnIndex < 0)
            {
                _lastSelectedColumnIndex = -1;
                SelectableParametersColumnIndex = -1;
                return;
            }

            // The check on _lastSelectedColumnIndex lets the first selection go through even when
            // the index already matches.
            if (columnIndex == SelectableParametersColumnIndex && _lastSelectedColumnIndex > -1)
            {
                return;
            }

            TopParametersNumbersModel.ParameterSelectorModel.UpdateSelectableParametersState(
                columnIndex);

            SelectableParametersColumnIndex = columnIndex;
            _lastSelectedColumnIndex = SelectableParametersColumnIndex;
        }

        /// <summary>
        /// Puts the chosen tile into the open column. Null or disabled tiles, and tiles the
        /// selector cannot locate, are ignored.
        /// </summary>
        private void SelectableParameterChanged(ParameterTile tile)
        {
            if (TopParametersNumbersModel == null)
            {
                return;
            }

            if (tile == null || tile.State == ParameterTileState.Disabled)
            {
                return;
            }

            var columnIndex
                = TopParametersNumbersModel.ParameterSelectorModel.GetColumnIndexForTile(tile);

            if (columnIndex < 0)
            {
                return;
            }

            // The swap is applied to both the selector model and the top tiles model at the same
            // open column so that they stay aligned. The column is then closed by setting it to
            // -1.
            TopParametersNumbersModel.ParameterSelectorModel.SwapToPosition(
                SelectableParametersColumnIndex,
                tile);

            TopParametersNumbersModel.ParameterSelectorModel.UpdateSelectableParametersState(
                    columnIndex);

            TopParametersNumbersModel.SwapToPosition(SelectableParametersColumnIndex, tile);

            SelectableParametersColumnIndex = -1;
        }

        /// <summary>
        /// Marks only the views whose type equals SelectedViewType as selected, then raises
        /// AvailableViews.
        /// </summary>
        private void ChangeActiveView()
        {
            foreach (var view in AvailableViews)
            {
                view.IsSelected = view.PracticeViewType == SelectedViewType;
            }

            RaisePropertyChanged(() => AvailableViews);
        }

        /// <summary>
        /// Copies the debug service's list, so later changes there show up only through
        /// OnDebugMenuItemsChanged.
        /// </summary>
        private void SetupDebugMenu(bool isDebugEnabled)
        {
            if (isDebugEnabled)
            {
                DebugMenuItems = new List<DebugMenuItem>(_debugService.DebugMenuItems);
            }
        }

        /// <summary>
        /// Replaces both collections with empty ones, which drops every row. Afterwards the table
        /// shows the flat collection and ActivityEnding is cleared. ShowAsNormalized takes the
        /// Normalized value at the time of the call.
        /// </summary>
        private void InitCollections()
        {
            _strokesGroupedByClub
                = new PracticeTableViewCollection(
                    _averageService,
                    _measurementValueService,
                    _parameters,
                    _settingsService,
                    CustomPropertyInfoService);

            _strokesAll
                = new TableViewOrderedSection
                {
                    UsedGroupedAverages = false,
                    Parameters = _parameters,
                    ShowAsNormalized = Normalized,
                    AverageService = _averageService,
                    MeasurementValueService = _measurementValueService,
                    SettingsService = _settingsService,
                    PropertyInfoService = CustomPropertyInfoService,
                    ShowOnlyAveragesIfEmpty = true
                };

            CurrentCollection = _strokesAll;
            ActivityEnding = false;
        }

        /// <summary>
        /// Reloads text that depends on the language: table rows, the used-club list through its
        /// event, the name of the "all clubs" entry, and both tile models, which are initialized
        /// again from the available parameters.
        /// </summary>
        protected override void OnLanguageWillChangeEvent()
        {
            base.OnLanguageWillChangeEvent();

            _strokesAll.LanguageChanged();
            UpdateUsedClubs();

            _allItem.Name = Strings.ClubsAll;

            NumbersModel.Initialize(_parameterService.AvailableParameters, _propertyInfoService);
            RaisePropertyChanged(() => NumbersModel);

            TopParametersNumbersModel.Initialize(
                _parameterService.AvailableParameters,
                _propertyInfoService);

            RaisePropertyChanged(() => TopParametersNumbersModel);
        }

        /// <summary>
        /// Takes the club of each section's reference stroke, skips the placeholder club with a
        /// null Id, and publishes the list. OnUsedClubsUpdated turns it into the filter list.
        /// </summary>
        private void UpdateUsedClubs()
        {
            var availableClubs
                = _strokesGroupedByClub
                  .Select((section, index) => section.ReferenceItem.Club)
                  .Where(c => c.Id != null).ToList();

            EventService.GetEvent<UsedClubsForActivitiesUpdatedEvent>().Publish(availableClubs);
        }

        /// <summary>
        /// Inserts the stroke into both collections. The callback configures each row the
        /// collection creates: services, parameters, the current edit mode and the delete handler.
        /// </summary>
        private void Add(StrokeWrapper stroke)
        {
            _strokesGroupedByClub.Add(
                stroke,
                item =>
                {
                    var vm = (TableViewItemViewModel)item;

                    vm.MeasurementValueService = _measurementValueService;
                    vm.Parameters = Parameters;
                    vm.EditModeEnabled = _editMode;
                    vm.DeleteAction += OnDeleteStrokeAction;
                });

            _strokesAll.Add(
                stroke,
                item =>
                {
                    var vm = (TableViewItemViewModel)item;

                    vm.MeasurementValueService = _measurementValueService;
                    vm.Parameters = Parameters;
                    vm.EditModeEnabled = _editMode;
                    vm.DeleteAction += OnDeleteStrokeAction;
                });

            // A new stroke clears the soft-deleted shot, so undo is no longer offered.
            LatestDeletedShot = null;
            RaisePropertyChanged(() => IsCurrentCollectionNonEmpty);
        }

        /// <summary>
        /// Asks for confirmation, showing the shot number, then asks the session service to delete
        /// the shot. This method does not touch the table; rows are removed in OnStrokeDeleted when
        /// StrokeDeletedEvent arrives.
        /// </summary>
        private void OnDeleteStrokeAction(StrokeWrapper stroke)
        {
            _userInteraction.Confirm(
                string.Empty,
                async () => await _sessionService.DeleteShot(stroke),
                Strings.ActivityTableMenuConfirmDeleteShotText.TranslateFormat(
                    "shotNumber", stroke?.StrokeNumber.ToString()!),
                Strings.Confirm,
                Strings.Cancel);
        }

        /// <summary>
        /// A null club shows all strokes. Otherwise it shows the section whose reference stroke has
        /// that club, matched through IndexOf. A club without a section also falls back to all
        /// strokes.
        /// </summary>
        private void UpdateClubsInLayout(Club club)
        {
            if (club == null)
            {
                CurrentCollection = _strokesAll;
            }
            else
            {
                // IndexOf returns -1 when no section matches, and the bounds check then chooses
                // _strokesAll.
                var index
                    = _strokesGroupedByClub
                      .Select((section, index) => section.ReferenceItem.Club).ToList()
                      .IndexOf(club);

                CurrentCollection
                    = index <= _strokesGroupedByClub.Count && index >= 0
                        ? _strokesGroupedByClub.ElementAt(index)
                        : _strokesAll;
            }

            // The newly shown collection takes the current edit mode and normalization before the
            // table is reloaded.
            CurrentCollection.EditModeEnabled = _editMode;
            CurrentCollection.AverageItem.EditModeEnabled = _editMode;
            CurrentCollection.ConsistencyItem.EditModeEnabled = _editMode;
            CurrentCollection.ShowAsNormalized = Normalized;

            foreach (var itemViewModel in CurrentCollection)
            {
                itemViewModel.EditModeEnabled = _editMode;
            }

            ReloadTable = true;
        }

        /// <summary>
        /// Without a course service, the screen only schedules a return to the root view:
        /// ActivityEnding is set, there is a one-second delay, then the pop. Nothing else is
        /// loaded.
        /// </summary>
        public override Task Initialize()
        {
            // The deferred action runs in ViewAppeared, so the navigation waits until the view is
            // on screen.
            if (_siteService.CourseService == null)
            {
                _deferrdInitialize = async () =>
                {
                    ActivityEnding = true;

                    await Task.Delay(1000);

                    await NavigationService.ChangePresentation(
                        new MvxPopToRootPresentationHint { TryCloseModals = true }).ConfigureAwait(false);
                };
                return Task.CompletedTask;
            }

            PracticeEnded = false;
            IsFirstShot = true;
            _sessionService.IsOutOfBoundsShowing = false;

            // Loads the strokes the service already holds, for example when the screen opens in
            // the middle of an activity.
            foreach (var stroke in _strokeService.ListOfStrokes)
            {
                Add(stroke);
            }

            // SetupEvents runs after the initial rows are added. It ends by starting stroke
            // listening, so the event handlers are in place before new strokes are received.
            UpdateUsedClubs();

            SetupEvents();

            NumbersModel.Initialize(_parameterService.AvailableParameters, _propertyInfoService);
            TopParametersNumbersModel.Initialize(
                _parameterService.AvailableParameters,
                _propertyInfoService);

            RaisePropertyChanged(() => TopParametersNumbersModel);

            NumbersModel.RangeImageUrl = _siteService.CourseService.CourseSplashScreenPath;
            RaisePropertyChanged(() => NumbersModel);

            // The course models are filled before UpdateViewStates applies normalization and
            // UpdateBay sets the bay.
            DispersionModel.ReloadStrokes(_strokeService.ListOfStrokes);

            UpdateViewStates();

            if (_demoService.Enabled)
            {
                UpdateBay(_demoService.GetDemoBay());
            }
            else
            {
                UpdateBay(_sessionService.Bay);
            }

            // Created here, so OnUsedClubsUpdated(null) can seed UsedClubs with this single "all
            // clubs" entry.
            _allItem = new ClubItem("-") { Name = Strings.ClubsAll, IsAll = true };

            OnUsedClubsUpdated(null);
            TargetSelectionCourseModel.InitializeView(_sessionService.Bay);

            TargetSelectionCourseModel.OverlayTargetTappedEvent += OnOverlayTargetTapped;

            // Needs _currentBay, which UpdateBay has just set. When no bay was set, no target is
            // selected automatically.
            SelectFarthestTargetFromBay();
            // Sends an initial summary on a background task. The semaphore in SendActivityData
            // keeps it from overlapping a timer-driven send.
            _ = Task.Run(() =>  SendActivityData());

            return base.Initialize();
        }

        /// <summary>
        /// Passes the farthest target to the picker as its preselection, then selects it on the
        /// main thread through SelectTarget. OnTargetChanged updates the course models when
        /// TargetChangedEvent arrives.
        /// </summary>
        private void SelectFarthestTargetFromBay()
        {
            if (_currentBay == null)
            {
                return;
            }

            var farthestTargetFromBay
                = _currentBay.GetFarthestTargetFromBay(_siteService.Targets);

            TargetSelectionCourseModel.UpdateTargets(
                _siteService?.Targets,
                _sessionService.Bay,
                _measurementValueService,
                farthestTargetFromBay);

            if (farthestTargetFromBay != null)
            {
                InvokeOnMainThreadAsync(
                    async () => { await SelectTarget(farthestTargetFromBay.Id); });
            }
        }

        /// <summary>
        /// Closes the menus first. An id with no match yields null, and that null is passed to the
        /// session unless the session target is already null. Failures are logged as warnings and
        /// not rethrown.
        /// </summary>
        private async Task SelectTarget(string targetId)
        {
            SelectedMenuType = MenuType.AllClosed;

            try
            {
                var target = _siteService?.Targets.FirstOrDefault(t => t.Id == targetId);

                // Choosing the target that is already active is skipped, so the session is not
                // asked to set it again.
                if (target == _sessionService.Target)
                {
                    return;
                }

                await _sessionService.SetTarget(target).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Could not select target with id: " + targetId);
            }
        }

        /// <summary>
        /// Only taps raised by an OverlayViewModel are handled. The sender's Id is used and the
        /// string argument is ignored.
        /// </summary>
        private void OnOverlayTargetTapped(
            object sender,
            string args)
        {
            if (sender is OverlayViewModel target)
            {
                _ = Task.Run(() => SelectTarget(target.Id));
            }
        }

        /// <summary>
        /// Pushes the current normalization flag into each tile and course model. Missing models
        /// are skipped, and a warning lists which ones were null.
        /// </summary>
        public void UpdateViewStates()
        {
            if (NumbersModel != null)
            {
                NumbersModel.IsNormalized = Normalized;
            }

            if (TopParametersNumbersModel != null)
            {
                TopParametersNumbersModel.IsNormalized = Normalized;

                if (TopParametersNumbersModel.ParameterSelectorModel != null)
                {
                    TopParametersNumbersModel.ParameterSelectorModel.IsNormalized = Normalized;
                }
            }

            TrajectoryModel?.NormalizedState(Normalized);
            DispersionModel?.SetNormalizedState(Normalized);

            // Only logs. The models that do exist have already been updated above.
            if (NumbersModel == null
                || TrajectoryModel == null
                || DispersionModel == null
                || TopParametersNumbersModel?.ParameterSelectorModel == null)
            {
                _logger.LogWarning(
                    "UpdateViewStates couldn't update views properly. "
                    + $"NumbersModel is null: {NumbersModel == null}, "
                    + $"TrajectoryModel is null: {TrajectoryModel == null}, "
                    + $"TopParametersNumbersModel is null: {TopParametersNumbersModel == null}, "
                    + $"ParameterSelectorModel is null: {TopParametersNumbersModel?.ParameterSelectorModel == null}, "
                    + $"DispersionModel is null: {DispersionModel == null}");
            }
        }

        /// <summary>
        /// Builds the view list in this order: trajectory, top view, table, and data tiles on
        /// phones only. The first entry becomes the selected view. For example, a tablet with both
        /// course models gets three views and starts on the trajectory view.
        /// </summary>
        public void UpdateAvailableViews(bool isTablet)
        {
            var newViews = new List<PracticeViewHelper>();

            if (TrajectoryModel != null)
            {
                var trajectoryView = new PracticeViewHelper(
                    TrajectoryModel.PracticeViewType,
                    MenuType.TrajectoryViewSelection,
                    TrajectoryModel.CourseModel.BackgroundImageUrl,
                    Strings.PracticeViewTitleDownTheLine);

                newViews.Add(trajectoryView);
            }

            if (DispersionModel != null)
            {
                var dispersionView = new PracticeViewHelper(
                    DispersionModel.PracticeViewType,
                    MenuType.TopViewSelection,
                    DispersionModel.CourseModel.BackgroundImageUrl,
                    Strings.PracticeViewTitleTop);

                newViews.Add(dispersionView);
            }

            var tableView = new PracticeViewHelper(
                PracticeViewTypes.Table,
                MenuType.TableViewSelection,
                "ic_view_selection_table",
                Strings.PracticeViewTitleTable);

            newViews.Add(tableView);

            // The data tiles view is left out on tablets.
            if (!isTablet)
            {
                var numbersView = new PracticeViewHelper(
                    NumbersModel.PracticeViewType,
                    MenuType.NumbersViewSelection,
                    "ic_view_selection_numbers",
                    Strings.PracticeViewTitleDataTiles);

                newViews.Add(numbersView);
            }

            // The table view is always added, so this branch always runs. New views are appended
            // to any existing list.
            if (newViews.Any())
            {
                if (AvailableViews != null)
                {
                    AvailableViews.AddRange(newViews);
                }
                else
                {
                    AvailableViews = newViews;
                }

                SelectedViewType = AvailableViews.First().PracticeViewType;
                ChangeActiveView();
            }
        }

        public void SelectView(PracticeViewTypes selectedViewType)
        {
            SelectedViewType = selectedViewType;
            ChangeActiveView();
        }

        /// <summary>
        /// Ignored when the bay is null or the site has no course service. Otherwise both course
        /// models are reinitialized for the bay with the site's targets, and the splash image and
        /// bay name are refreshed. It is also subscribed to BayInitializedEvent.
        /// </summary>
        public void UpdateBay(Bay bay)
        {
            _logger.LogTrace($"UpdateBay in PracticeViewModel[{GetHashCode()}] to bay: {bay?.Id} - {bay?.Name}");
            if (bay == null || _siteService.CourseService == null)
            {
                return;
            }

            _currentBay = bay;
            TrajectoryModel?.InitializeView(_currentBay);
            DispersionModel?.InitializeView(_currentBay);

            TrajectoryModel?.UpdateTargets(
                _siteService.Targets,
                _currentBay,
                _measurementValueService);
            DispersionModel?.UpdateTargets(
                _siteService.Targets,
                _currentBay,
                _measurementValueService);

            if (NumbersModel != null)
            {
                NumbersModel.RangeImageUrl = _siteService.CourseService.CourseSplashScreenPath;
            }

            UpdateBayName(bay);
        }

        /// <summary>
        /// Dynamic bays show a localized label instead of their own name.
        /// </summary>
        private void UpdateBayName(Bay bay)
        {
            if (bay != null && bay.IsDynamic)
            {
                SelectedBayName = Resources.Strings.DynamicBayGrass;
                return;
            }

            SelectedBayName = bay?.Name;
        }

        /// <summary>
        /// Runs each time the view appears. It reloads normalization from settings and reloads the
        /// club list. In kiosk mode it shows the sign-in button only for temporary accounts, then
        /// refreshes the profile picture.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();

            Normalized = _settingsService.Normalized;
            InitializeClubs();

            if (IsKiosk)
            {
                // Outside kiosk mode, the button's flag is not changed here.
                ShowSignInButton = _settingsService.TemporaryAccount;
            }

            UpdateProfilePicturePath();
        }

        /// <summary>
        /// When a deferred navigation is pending, it is started once and the rest of the refresh is
        /// skipped.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();

            if (_deferrdInitialize != null)
            {
                _deferrdInitialize();
                _deferrdInitialize = null;
                return;
            }

            Normalized = _settingsService.Normalized;

            UpdateViewStates();
            ReloadAudioState();
        }

        private void ReloadAudioState()
        {
            NumbersModel?.ReloadAudioState(_settingsService.VoiceOverTypes);
        }

        /// <summary>
        /// Falls back to the "ic_avatar" resource when there is no profile or the picture path is
        /// blank.
        /// </summary>
        private void UpdateProfilePicturePath()
        {
            var picturePath = _profileService.Profile?.PicturePath;

            if (picturePath == null || string.IsNullOrWhiteSpace(picturePath))
            {
                ProfilePictureUrl = "ic_avatar";
                return;
            }

            ProfilePictureUrl = picturePath;
        }

        /// <summary>
        /// Debounces the activity summary. The old timer is stopped, which also cancels any
        /// in-flight send, and a new 30-second one-shot timer is started. Strokes at 0 s and 20 s
        /// therefore lead to a single send at 50 s.
        /// </summary>
        private void InvalidateActivityDataTimer()
        {
            StopActivityDataTimer();
            _activityDataTimer
                = new System.Timers.Timer(ActivityDataTimerInterval * 1000)
                {
                    Enabled = false, AutoReset = false
                };

            _activityDataTimer.Elapsed += OnActivityDataTimerElapsed;
            _activityDataTimer.Start();
        }

        /// <summary>
        /// Does nothing when no timer exists, and then it does not cancel the pending send either.
        /// Otherwise it cancels the send token and detaches and disposes the timer.
        /// </summary>
        private void StopActivityDataTimer()
        {
            if (_activityDataTimer == null)
            {
                return;
            }

            _sendActivityCancellationTokenSource?.Cancel();
            _activityDataTimer.Elapsed -= OnActivityDataTimerElapsed;
            _activityDataTimer.Dispose();
            _activityDataTimer = null;
        }

        /// <summary>
        /// Skips the send when there is no current activity or no message could be built. All
        /// failures, including cancellation while waiting for the semaphore, are logged as errors
        /// and not rethrown.
        /// </summary>
        private async Task SendActivityData(CancellationToken cancellationToken = default)
        {
            var semaphoreAcquired = false;

            try
            {
                // Semaphore so that only one task executes at a time
                await _sendActivitySemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
                semaphoreAcquired = true;

                if (_sessionService.CurrentActivity == null)
                {
                    return;
                }

                var message = GetActivityData();

                if (message == null)
                {
                    return;
                }

                // Polly's 10-second timeout cancels the session call through the token it passes
                // in. The caller's token still cancels the call as well.
                await Policy.TimeoutAsync(10).ExecuteAsync(
                    ct => _sessionService.SendActivityData(message, ct), cancellationToken).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                    _logger.LogError(e, "Failed to generate and send ActivityDataPracticeMessage");
            }
            finally
            {
                // WaitAsync can throw before the semaphore is acquired, and releasing it in that
                // case would let a second send run at the same time.
                if (semaphoreAcquired)
                {
                    _sendActivitySemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Runs on a timer thread. Any earlier send that is still running or waiting is cancelled,
        /// and a new token is created for this send.
        /// </summary>
        private void OnActivityDataTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            if (_sendActivityCancellationTokenSource is { IsCancellationRequested: false })
            {
                _sendActivityCancellationTokenSource.Cancel();
            }

            _sendActivityCancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = _sendActivityCancellationTokenSource.Token;

            _ = Task.Run(() => SendActivityData(cancellationToken), cancellationToken);
        }

        /// <summary>
        /// Summarises the flat collection. It counts every stroke, lists distinct non-null club ids
        /// and lists targets distinct by id, each with its location copied into an array. Any
        /// failure is logged and null is returned, and SendActivityData treats null as nothing to
        /// send.
        /// </summary>
        private ActivityDataMessage GetActivityData()
        {
            try
            {
                var allStrokes = _strokesAll.GetAllLeafs();

                var usedClubIds
                    = allStrokes.Select(x => x.ReferenceItem.Club?.Id).Where(cid => cid != null)
                                .Distinct().ToArray();

                // Example: three strokes, two with club A and one without a club, aimed at T1, T1
                // and no target, give three strokes, club ids [A] and one target, T1.
                var usedTargets
                    = allStrokes.Select(x => x.ReferenceItem.Target)
                                .Where(t => t is not null).DistinctBy(t => t.Id)
                                .Select(
                                    t => new ActivityDataTarget
                                    {
                                        Id = t.Id, SiteLocation = t.SiteLocation.ToArray()
                                    }).ToArray();

                var activityDataMessage
                    = new ActivityDataPracticeMessage
                    {
                        ActivityKind = "Practice",
                        ActivityDataRevision = 2,
                        SiteConfigurationId = _siteService.SiteConfigurationId,
                        TotalNumberOfStrokes = allStrokes.Count,
                        UsedClubIds = usedClubIds,
                        UsedTargets = usedTargets,
                        KioskModeEnabled = IsKioskModeEnabled
                    };

                return activityDataMessage;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to generate activity message");
                return null;
            }
        }

        /// <summary>
        /// Each subscription token goes into LonglifeEventTokens. The handlers run on the UI
        /// thread, except the debug menu handler, which runs on a background thread.
        /// </summary>
        private void SetupEvents()
        {
            // OnDebugMenuItemsChanged moves its work to the main thread because this subscription
            // delivers on a background thread.
            LonglifeEventTokens.Add(
                EventService.GetEvent<DebugMenuItemsChangedEvent>().Subscribe(
                    OnDebugMenuItemsChanged, ThreadOption.BackgroundThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<BayInitializedEvent>().Subscribe(
                    UpdateBay, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<TargetChangedEvent>().Subscribe(
                    OnTargetChanged, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<ClubChangedEvent>().Subscribe(
                    args => OnClubChangedEvent(), ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<SelectedClubForActivitiesChangedEvent>().Subscribe(
                    OnSelectedClubChanged, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<SettingsNormalizationChangedEvent>().Subscribe(
                    OnNormalizationChanged, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<UnitsChangedEvent>().Subscribe(
                    OnUnitsChanged, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<AveragesUpdatedEvent>().Subscribe(
                    OnAveragesUpdated, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<AveragesReloadedEvent>().Subscribe(
                    OnAveragesReloaded, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<UsedClubsForActivitiesUpdatedEvent>().Subscribe(
                    OnUsedClubsUpdated, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<StrokeDeletedEvent>().Subscribe(
                    OnStrokeDeleted, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<StrokesReloadedEvent>().Subscribe(
                    OnStrokesReloaded, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<OutOfBoundsEvent>().Subscribe(
                    async type => await OnOutOfBoundsEvent(type), ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<LiveTrajectoryNewEvent>().Subscribe(
                    OnLiveTrajectoryNewEvent, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<LiveTrajectoryEvent>().Subscribe(
                    OnLiveTrajectory, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<LiveTrajectoryCarryAnimationCompletedEvent>().Subscribe(
                    OnLiveTrajectoryCarryAnimationCompletedEvent, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<LiveTrajectoryTotalAnimationCompletedEvent>().Subscribe(
                    OnLiveTrajectoryTotalAnimationCompletedEvent, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<ProfileUpdatedEvent>().Subscribe(
                    OnProfileUpdated, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<LoginChangedEvent>().Subscribe(
                    OnLoginChanged, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<StrokeLaunchEvent>().Subscribe(
                    OnStrokeLaunch, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<StrokeFinalEvent>().Subscribe(
                    OnStrokeFinal, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<SessionEndedEvent>().Subscribe(
                    Reset, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<ActivityEndedEvent>().Subscribe(
                    OnActivityEnded, ThreadOption.UIThread));

            LonglifeEventTokens.Add(
                EventService.GetEvent<SiteDisconnectingEvent>()
                            .Subscribe(OnSiteDisconnecting, ThreadOption.UIThread));

            // Strokes start flowing only after every subscription is in place. EndActivity stops
            // them again.
            _sessionService.StartListeningStrokes();
        }

        /// <summary>
        /// Copies the debug service's list on the main thread, because the event arrives on a
        /// background thread.
        /// </summary>
        private void OnDebugMenuItemsChanged()
        {
            InvokeOnMainThread(
                () => DebugMenuItems = new List<DebugMenuItem>(_debugService.DebugMenuItems));
        }

        /// <summary>
        /// The session flag keeps a second out-of-bounds screen from opening on top of one that is
        /// already showing. Initialize resets the flag.
        /// </summary>
        private async Task OnOutOfBoundsEvent(OutOfBoundsEventType type)
        {
            if (_sessionService.IsOutOfBoundsShowing)
            {
                return;
            }

            _sessionService.IsOutOfBoundsShowing = true;
            await NavigationService.Navigate<OutOfBoundsViewModel, OutOfBoundsViewModel.OutOfBoundsViewModelParameters>(
               new () { EventType = type });
        }

        /// <summary>
        /// Null targets and targets with the current id are ignored. Otherwise both course models
        /// get the target with the session's title for it, and the picker, TargetSelected and
        /// CurrentTarget are updated.
        /// </summary>
        private void OnTargetChanged(Target newTarget)
        {
            if (newTarget != null)
            {
                if (newTarget.Id == CurrentTarget?.Id)
                {
                    return;
                }

                DispersionModel.SetTarget(
                    newTarget,
                    _sessionService.Bay,
                    _sessionService.GetTitleForTarget(newTarget.Id),
                    _measurementValueService);

                TrajectoryModel.SetTarget(
                    newTarget,
                    _sessionService.Bay,
                    _sessionService.GetTitleForTarget(newTarget.Id),
                    _measurementValueService);

                TargetSelectionCourseModel.SelectedTarget = newTarget;
                TargetSelected = true;
                CurrentTarget = newTarget;
                RaisePropertyChanged(() => CurrentTarget);
            }
        }

        /// <summary>
        /// Launch data is shown right away on the tiles and course models. Unlike the final and
        /// animation handlers, guest strokes are not filtered out here.
        /// </summary>
        private void OnStrokeLaunch(StrokeWrapper stroke)
        {
            if (stroke == null)
            {
                return;
            }

            NumbersModel?.UpdateParameter(stroke, _measurementValueService);

            TopParametersNumbersModel?.UpdateParameter(stroke, _measurementValueService);
            TopParametersNumbersModel?.ParameterSelectorModel.UpdateParameter(
                stroke,
                _measurementValueService);

            TrajectoryModel?.OnMeasurement(stroke);
            DispersionModel?.OnMeasurement(stroke);

            // Each launch pushes back the pending activity summary.
            InvalidateActivityDataTimer();
        }

        public void OnLiveTrajectory(LiveTrajectory liveTrajectory)
        {
            TrajectoryModel?.UpdateLiveTrajectory(liveTrajectory);
            DispersionModel?.UpdateLiveTrajectory(liveTrajectory);
        }

        /// <summary>
        /// Guest strokes are ignored. For other strokes, CurrentStroke and both course models are
        /// updated, while the tile update waits for the live trajectory animation.
        /// </summary>
        private void OnStrokeFinal(StrokeWrapper stroke)
        {
            if (stroke == null)
            {
                return;
            }

            if (stroke.FromGuest)
            {
                return;
            }

            CurrentStroke = stroke;
            DispersionModel?.OnMeasurement(stroke);
            TrajectoryModel?.OnMeasurement(stroke);
            SetOrPrepareSetStrokeOnNumbersView(stroke);

            InvalidateActivityDataTimer();
        }

        /// <summary>
        /// When the total animation for this stroke has already finished, the tiles are updated at
        /// once. Otherwise the update is queued for OnLiveTrajectoryTotalAnimationCompletedEvent.
        /// </summary>
        private void SetOrPrepareSetStrokeOnNumbersView(StrokeWrapper stroke)
        {
            if (_trajectoryService.IsLiveTrajectoryTotalAnimationFinished(stroke.Id))
            {
                UpdateParameters(stroke);
                return;
            }

            // A repeated final event for the same stroke does not queue a second update.
            if (!_onLiveTrajectoryAnimationCompletedActions.ContainsKey(stroke.Id))
            {
                _onLiveTrajectoryAnimationCompletedActions.Add(
                    stroke.Id,
                    () => UpdateParameters(stroke));
            }
        }

        /// <summary>
        /// Reloads both course models from the stroke service and clears every tile by passing a
        /// null stroke. NumbersModel is used without a null check.
        /// </summary>
        public void OnClubChangedEvent()
        {
            DispersionModel.ReloadStrokes(_strokeService.ListOfStrokes);
            TrajectoryModel.ReloadStrokes(_strokeService.ListOfStrokes);

            NumbersModel.UpdateParameter(null, _measurementValueService);
            if (TopParametersNumbersModel == null)
            {
                return;
            }

            TopParametersNumbersModel.UpdateParameter(null, _measurementValueService);
            TopParametersNumbersModel.ParameterSelectorModel.UpdateParameter(
                null,
                _measurementValueService);
        }

        /// <summary>
        /// Rebuilds the filter list: the "all clubs" entry first, then one entry per club with its
        /// translated short name and color. A selection whose club is gone falls back to "all
        /// clubs". For example, a selected 7-iron entry missing from the new list gives way to "all
        /// clubs".
        /// </summary>
        private void OnUsedClubsUpdated(List<Club> usedClubsFromEvent)
        {
            var listOfClubItems = new List<ClubItem> { _allItem };

            if (usedClubsFromEvent != null)
            {
                foreach (var club in usedClubsFromEvent)
                {
                    var clubItem = new ClubItem("-")
                    {
                        Name = _clubService.TranslateClub(club.ShortName),
                        Color = _clubService.GetColor(club),
                        Club = club
                    };

                    listOfClubItems.Add(clubItem);
                }
            }

            UsedClubs = listOfClubItems;

            // Compares Club references with !=. The "all clubs" entry has a null Club, so it
            // matches itself and stays selected.
            if (SelectedClubItem == null || UsedClubs.All(c => c.Club != SelectedClubItem.Club))
            {
                SelectedClubItem = listOfClubItems.First();
            }
            else
            {
                RaisePropertyChanged(() => SelectedClubItem);
            }
        }

        /// <summary>
        /// Rebuilds the table from the stroke service's list, which also resets the shown
        /// collection to all strokes. It then shows the first row of the flat collection on the
        /// course models and tiles.
        /// </summary>
        private void OnStrokesReloaded()
        {
            InitCollections();

            foreach (var stroke in _strokeService.ListOfStrokes)
            {
                Add(stroke);
            }

            UpdateUsedClubs();

            ReloadTable = true;

            var strokes = _strokeService.ListOfStrokes;
            // Stops after the table rebuild when the service list is null or the table is empty.
            var latestStroke = GetLatestStroke();

            if (strokes is null || latestStroke is null)
            {
                return;
            }

            CurrentStroke = latestStroke;

            DispersionModel.OnMeasurement(latestStroke);
            DispersionModel.ReloadStrokes(strokes);

            TrajectoryModel.OnMeasurement(latestStroke);
            TrajectoryModel.ReloadStrokes(strokes);

            NumbersModel.UpdateParameter(latestStroke, _measurementValueService);

            TopParametersNumbersModel?.UpdateParameter(latestStroke, _measurementValueService);
            TopParametersNumbersModel?.ParameterSelectorModel.UpdateParameter(
                latestStroke,
                _measurementValueService);
        }

        private void OnProfileUpdated()
        {
            UpdateProfilePicturePath();
            RaisePropertyChanged(() => IsTemporaryAccount);
        }

        /// <summary>
        /// The sign-in button is shown when no user is signed in and hidden once one is.
        /// </summary>
        private void OnLoginChanged()
        {
            if (_signedInUseCase.Run())
            {
                ShowSignInButton = false;
            }
            else
            {
                ShowSignInButton = true;
            }

            RaisePropertyChanged(nameof(IsTemporaryAccount));
        }

        /// <summary>
        /// Clears the table only the first time after Initialize. The session ended, activity ended
        /// and site disconnecting events all arrive here, and the later ones only set PracticeEnded
        /// again.
        /// </summary>
        private void Reset()
        {
            // Stops the timer before clearing, so a summary with no strokes is not sent.
            if (!PracticeEnded)
            {
                StopActivityDataTimer();

                InitCollections();
                UpdateUsedClubs();

                EditMode = false;

                UpdateClubsInLayout(null);
            }

            PracticeEnded = true;
        }

        /// <summary>
        /// The event arguments are not used.
        /// </summary>
        private void OnActivityEnded(ActivityEndedEventArgs args)
        {
            Reset();
        }

        private void OnSiteDisconnecting()
        {
            Reset();
        }

        private void DoToggleEditMode()
        {
            EditMode = !EditMode;
        }

        /// <summary>
        /// Reached through SelectedClubForActivitiesChangedEvent, which TableChangeClubCommand
        /// publishes. A null item or the "all clubs" entry shows all strokes.
        /// </summary>
        private void OnSelectedClubChanged(ClubItem clubItem)
        {
            ClubOfCurrentSelectedGroup = clubItem?.Club;

            UpdateClubsInLayout(clubItem?.Club);
            SelectedClubItem = clubItem;
        }

        /// <summary>
        /// Reloads units in the flat collection and in every club section, including their rows and
        /// their average and consistency rows. It then refreshes the tiles with the last stroke
        /// from the service and re-applies the session target, so that target labels use the new
        /// units.
        /// </summary>
        private void OnUnitsChanged(UnitsChangedEventArgs args)
        {
            _strokesAll.ReloadUnits();

            foreach (var itemViewModel in _strokesAll)
            {
                UpdateItemModel(itemViewModel);
            }

            UpdateOrderedSection(_strokesAll);

            foreach (var section in _strokesGroupedByClub)
            {
                section.ReloadUnits();

                foreach (var itemViewModel in section)
                {
                    UpdateItemModel(itemViewModel);
                }

                UpdateOrderedSection(section);
            }

            RedrawTable = true;

            var strokes = _strokeService.ListOfStrokes;
            var latestStroke = strokes?.LastOrDefault();

            // Each trace logs the milliseconds elapsed since this point, added up across the
            // steps, not the time of each step.
            var sw = Stopwatch.StartNew();

            NumbersModel.OnUnitsChanged(
                latestStroke,
                _measurementValueService,
                _propertyInfoService);

            _logger.LogTrace($"NumbersModel.OnUnitsChanged: {sw.ElapsedMilliseconds}");

            TopParametersNumbersModel?.OnUnitsChanged(
                latestStroke,
                _measurementValueService,
                _propertyInfoService);

            _logger.LogTrace($"DispersionNumbersModel.OnUnitsChanged: {sw.ElapsedMilliseconds}");

            TopParametersNumbersModel?.ParameterSelectorModel.OnUnitsChanged(
                latestStroke,
                _measurementValueService,
                _propertyInfoService);

            _logger.LogTrace(
                $"TrajectoryNumbersModel.OnUnitsChanged: {sw.ElapsedMilliseconds}");

            DispersionModel.OnUnitsChanged();
            _logger.LogTrace($"DispersionModel.OnUnitsChanged: {sw.ElapsedMilliseconds}");

            TrajectoryModel.OnUnitsChanged();
            _logger.LogTrace($"TrajectoryModel.OnUnitsChanged: {sw.ElapsedMilliseconds}");

            // Without a session target, the course models keep whatever target they had.
            if (_sessionService.Target != null)
            {
                DispersionModel.SetTarget(
                    _sessionService.Target,
                    _sessionService.Bay,
                    _sessionService.GetTitleForTarget(_sessionService.Target.Id),
                    _measurementValueService);

                TrajectoryModel.SetTarget(
                    _sessionService.Target,
                    _sessionService.Bay,
                    _sessionService.GetTitleForTarget(_sessionService.Target.Id),
                    _measurementValueService);
            }

            _logger.LogTrace($"SetTarget: {sw.ElapsedMilliseconds}");
            sw.Stop();
        }

        /// <summary>
        /// Only the average and consistency rows of the collection on screen are refreshed. Other
        /// sections get theirs when the units or normalization change.
        /// </summary>
        private void OnAveragesUpdated()
        {
            CurrentCollection.AverageItem.ReloadValues();
            CurrentCollection.ConsistencyItem.ReloadValues();

            ReloadTable = true;
        }

        /// <summary>
        /// Returns the first row of the flat collection. DeleteLatestShot and OnStrokeDeleted both
        /// treat that row as the newest shot.
        /// </summary>
        private StrokeWrapper GetLatestStroke()
        {
            if (_strokesAll == null)
            {
               return null;
            }

            return _strokesAll.FirstOrDefault()?.ReferenceItem;
        }

        /// <summary>
        /// Clears the shown section's average and consistency rows. UpdateItemModel then skips any
        /// of them that is still null after the assignment.
        /// </summary>
        private void OnAveragesReloaded()
        {
            CurrentCollection.AverageItem = null;
            CurrentCollection.ConsistencyItem = null;

            UpdateOrderedSection(CurrentCollection);
        }

        /// <summary>
        /// Ignored when the id is not in the flat collection. Otherwise the stroke leaves both
        /// collections, and the table falls back to all strokes when its club's section is gone or
        /// empty. Edit mode ends when no strokes remain, the summary timer restarts, and the course
        /// models and tiles are reset if the shown stroke was deleted.
        /// </summary>
        private void OnStrokeDeleted(Guid strokeId)
        {
            if (_strokesAll == null || _strokesGroupedByClub == null)
            {
                return;
            }

            var nodeToDelete = _strokesAll.FindById(strokeId);

            if (nodeToDelete == null)
            {
                return;
            }

            // Removing the newest shot disables "delete latest" until a new stroke or an undo.
            if (nodeToDelete.ReferenceItem == GetLatestStroke())
            {
                _isLatestShotDeleted = true;

                RaisePropertyChanged(() => IsLatestShotDeletionEnabled);
            }

            _strokesAll.Remove(nodeToDelete.ReferenceItem);
            _strokesGroupedByClub.Remove(nodeToDelete.ReferenceItem);

            // Looked up after the removal. The result can be null, and UpdateOrderedSection
            // accepts null.
            var sectionToClear
                = _strokesGroupedByClub.FirstOrDefault(
                    s => s.ReferenceItem.Club == nodeToDelete.ReferenceItem.Club);

            if (sectionToClear == null || !sectionToClear.Any())
            {
                UpdateClubsInLayout(null);
            }

            RaisePropertyChanged(() => IsCurrentCollectionNonEmpty);

            UpdateUsedClubs();

            // Edit mode has no rows left to act on once the flat collection is empty.
            if (_strokesAll.Count == 0)
            {
                EditMode = false;
            }

            UpdateOrderedSection(CurrentCollection);
            UpdateOrderedSection(sectionToClear);

            ReloadTable = true;
            // Restarts the debounce, so the next summary carries the lower stroke count.
            InvalidateActivityDataTimer();

            ClearCurrentStroke(strokeId);
            UpdateCourseModels(strokeId);
        }

        private void UpdateOrderedSection(TableViewOrderedSection orderedSection)
        {
            if (orderedSection == null)
            {
                return;
            }

            UpdateItemModel(orderedSection.AverageItem);
            UpdateItemModel(orderedSection.ConsistencyItem);
        }

        private void UpdateItemModel(TableViewItemViewModel itemModel)
        {
            if (itemModel == null)
            {
                return;
            }

            itemModel.UpdateNormalizeState(Normalized);
            itemModel.ReloadValues();
        }

        private void ClearCurrentStroke(Guid strokeId)
        {
            if (CurrentStroke != null && CurrentStroke.Id == strokeId)
            {
                CurrentStroke = null;
            }
        }

        /// <summary>
        /// The top view always drops the stroke. All views and tiles reset only when the trajectory
        /// model shows no stroke or shows the deleted one.
        /// </summary>
        private void UpdateCourseModels(Guid strokeId)
        {
            DispersionModel?.OnStrokeDeleted(strokeId);

            // If the current stroke was deleted these models will reset
            if (TrajectoryModel?.CurrentStroke == null
                || TrajectoryModel?.CurrentStroke.Id == strokeId)
            {
                TrajectoryModel?.OnMeasurement(null);
                TrajectoryModel?.OnCurrentStrokeDeleted();
                DispersionModel?.OnMeasurement(null);
                NumbersModel?.UpdateParameter(null, _measurementValueService);
                TopParametersNumbersModel?.UpdateParameter(null, _measurementValueService);
                TopParametersNumbersModel?.ParameterSelectorModel.UpdateParameter(
                    null,
                    _measurementValueService);
            }
        }

        /// <summary>
        /// A trajectory whose local start time is unknown (the default value) is ignored. Otherwise
        /// it is drawn on both course models from that start time. TopParametersNumbersModel is
        /// used without a null check.
        /// </summary>
        private void OnLiveTrajectoryNewEvent(LiveTrajectory liveTrajectory)
        {
            var strokeId = liveTrajectory.Id;
            var startTime = _trajectoryService.GetLiveTrajectoryLocalStartTime(strokeId);

            // Nothing is drawn without a start time, and IsFirstShot stays unchanged.
            if (startTime == default)
            {
                return;
            }

            TrajectoryModel?.AddLiveTrajectory(liveTrajectory, startTime);
            DispersionModel?.AddLiveTrajectory(liveTrajectory, startTime);

            IsFirstShot = false;

            TopParametersNumbersModel.RaisePropertyChanged(() => TopParametersNumbersModel.Tiles);
        }

        /// <summary>
        /// Guest strokes and null strokes are ignored. The carry animation end is only forwarded to
        /// both course models.
        /// </summary>
        private void OnLiveTrajectoryCarryAnimationCompletedEvent(StrokeWrapper stroke)
        {
            if (stroke == null)
            {
                return;
            }

            if (stroke.FromGuest)
            {
                return;
            }

            TrajectoryModel?.OnLiveTrajectoryCarryAnimationCompletedEvent(stroke);
            DispersionModel?.OnLiveTrajectoryCarryAnimationCompletedEvent(stroke);
        }

        /// <summary>
        /// The stroke enters the table only here, after its full flight animation, and guest
        /// strokes are skipped. Any tile update queued for this stroke runs first.
        /// </summary>
        private void OnLiveTrajectoryTotalAnimationCompletedEvent(StrokeWrapper stroke)
        {
            if (stroke == null)
            {
                return;
            }

            if (stroke.FromGuest)
            {
                return;
            }

            TrajectoryModel?.OnLiveTrajectoryTotalAnimationCompletedEvent(stroke);
            DispersionModel?.OnLiveTrajectoryTotalAnimationCompletedEvent(stroke);

            // When nothing was queued, action stays null and nothing is invoked.
            _onLiveTrajectoryAnimationCompletedActions.TryGetValue(stroke.Id, out var action);
            action?.Invoke();

            // Adding the stroke also clears any soft-deleted shot, and the used-club filter list
            // is republished.
            Add(stroke);
            UpdateUsedClubs();

            ReloadTable = true;
        }

        /// <summary>
        /// Refreshes both tile models and the selector with the stroke, then raises Tiles so the
        /// view redraws them.
        /// </summary>
        private void UpdateParameters(StrokeWrapper stroke)
        {
            NumbersModel.UpdateParameter(stroke, _measurementValueService);

            TopParametersNumbersModel?.UpdateParameter(stroke, _measurementValueService);
            TopParametersNumbersModel?.ParameterSelectorModel.UpdateParameter(
                stroke,
                _measurementValueService);
            TopParametersNumbersModel?.RaisePropertyChanged(
                () => TopParametersNumbersModel.Tiles);
        }

        /// <summary>
        /// Applies the new normalization to the tile and course models, then to every row and
        /// summary row of the flat and per-club collections.
        /// </summary>
        private void OnNormalizationChanged()
        {
            UpdateViewStates();
            ReloadAudioState();

            _strokesAll.ShowAsNormalized = Normalized;

            foreach (var itemViewModel in _strokesAll)
            {
                UpdateItemModel(itemViewModel);
            }

            UpdateOrderedSection(_strokesAll);

            foreach (var section in _strokesGroupedByClub)
            {
                section.ShowAsNormalized = Normalized;

                foreach (var itemViewModel in section)
                {
                    UpdateItemModel(itemViewModel);
                }

                UpdateOrderedSection(section);
            }

            // Shows the current club group again, so the shown collection takes the new
            // ShowAsNormalized value.
            UpdateClubsInLayout(ClubOfCurrentSelectedGroup);

            TopParametersNumbersModel.RaisePropertyChanged(() => TopParametersNumbersModel.Tiles);
        }

        /// <summary>
        /// Only used by demo mode to inject a simulated shot.
        /// </summary>
        private Task DemoSimulateShot()
        {
            return _demoService.SimulateShot();
        }

        /// <summary>
        /// Soft delete. It publishes StrokeSoftDeletedEvent, keeps the stroke for undo and removes
        /// its rows locally through OnStrokeDeleted. ConfirmDeletedShotCommand makes the delete
        /// permanent, and RestoreLatestShotCommand undoes it.
        /// </summary>
        private void DeleteLatestShot()
        {
            var latestStroke = GetLatestStroke();

            if (latestStroke is null)
            {
                return;
            }

            _eventAggregator.GetEvent<StrokeSoftDeletedEvent>().Publish(latestStroke.Id);

            LatestDeletedShot = latestStroke;

            OnStrokeDeleted(latestStroke.Id);
        }

        /// <summary>
        /// Publishes the undelete and rebuilds the whole table from the stroke service's list
        /// instead of reinserting the single stroke.
        /// </summary>
        private void RestoreLatestShot()
        {
            _eventAggregator.GetEvent<StrokeSoftUndeletedEvent>().Publish(LatestDeletedShot);
            LatestDeletedShot = null;
            OnStrokesReloaded();
        }

        /// <summary>
        /// Deletes the shot kept by DeleteLatestShot through the session service.
        /// </summary>
        private Task OnDeleteShotConfirmed()
        {
            return _sessionService.DeleteShot(LatestDeletedShot);
        }

        /// <summary>
        /// Temporary accounts outside kiosk mode are first offered a sign-in to keep the session.
        /// Any flow that goes ahead then asks for the end-activity confirmation, and a confirmed
        /// end pops to the root view.
        /// </summary>
        private async Task DoEndSession()
        {
            if (_settingsService.TemporaryAccount && !IsKioskModeEnabled)
            {
                UserInteractionResultType result = await _userInteraction.ConfirmAsync(
                    Strings.PracticeMenuView_SaveSessionMessage,
                    Strings.TempUserWarningTitle,
                    Strings.LifetimeSignInOption,
                    Strings.PracticeMenuView_NoThanks);

                // Dismissing the save prompt cancels ending the session.
                if (result == UserInteractionResultType.Dismiss)
                {
                    SelectedMenuType = MenuType.AllClosed;
                    return;
                }
                if (result == UserInteractionResultType.Confirm)
                {
                    IsSignInClicked = true;

                    await EndActivity();
                    return;
                }
                // Declining the sign-in offer goes on to the normal end confirmation.
                SelectedMenuType = MenuType.AllClosed;
            }

            // On Android the second dialog opens after a 100 ms pause.
            if (_isAndroidUseCase.Run())
            {
                await Task.Delay(100);
            }

            UserInteractionResultType endResult
                = await _userInteraction.ConfirmAsync(
                    string.Empty,
                    Strings.EndActivityPromptMessage,
                    Strings.Confirm,
                    Strings.Cancel);

            if (endResult == UserInteractionResultType.Confirm)
            {
                await EndActivity();

                await NavigationService.ChangePresentation(
                    new MvxPopToRootPresentationHint { TryCloseModals = true }).ConfigureAwait(false);
            }
            else
            {
                SelectedMenuType = MenuType.AllClosed;
            }
        }

        /// <summary>
        /// Order matters. Stroke listening and the timer stop first so no new summary is queued. A
        /// final summary is then awaited before the session ends with a 10-second cancellation
        /// token, and the callback runs last.
        /// </summary>
        protected override async Task EndActivity()
        {
            await base.EndActivity();

            // Stops further stroke events from changing the table while the activity closes.
            _sessionService.StopListeningStrokes();

            StopActivityDataTimer();
            // Called without a token, so this last send is limited only by its own 10-second
            // timeout.
            await SendActivityData();
            ActivityEnding = true;

            _settingsService.Normalized = false;

            if (_settingsService.TemporaryAccount)
            {
                _profileService.ClearAccountStats();
            }

            // The session service gets a token that cancels after 10 seconds.
            await _sessionService.EndActivity(
                (new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token));

            EndSessionCallback?.Invoke();
        }

        /// <summary>
        /// Disabled items are ignored. Tapping the club that is already selected switches back to
        /// the placeholder club. The view model's club is set first and then confirmed with the
        /// session; on failure the session club is cleared and normalization turned off.
        /// SettingsNormalizationChangedEvent is published only when normalization was changed here.
        /// </summary>
        private async Task SelectedClubChanged(BagClubModel practiceClubBagModel)
        {
            if (practiceClubBagModel?.IsEnabled != true)
            {
                return;
            }

            // A selected item maps to the placeholder club, so the same entry toggles the club on
            // and off.
            var club = practiceClubBagModel is { IsSelected: false }
                           ? ClubMapper.ToClub(practiceClubBagModel.BagClub)
                           : new Club { Id = null, Name = "-", ShortName = "-" };

            var normalizationUpdated = false;

            try
            {
                // Update PracticeViewModel/activity's selectedClub with selected club
                SelectedClub = club;

                // Pass selected club to session service; reset selected club if it fails.
                var exception = await _sessionService.TrySetClub(club);
                // TrySetClub returns its failure instead of throwing, and rethrowing sends it to
                // the catch block below.
                if (exception != null)
                {
                    throw exception;
                }

                // If it's been set back to default club, normalized should be false
                if (club.Id == null || club.Name == "-")
                {
                    Normalized = false;
                    normalizationUpdated = true;
                }
                else
                {
                    if (PendingBallConversion)
                    {
                        Normalized = true;
                        normalizationUpdated = true;

                        // User has activated ball conversion using a specific club at least once
                        if (_sessionService.Club != null)
                        {
                            BallConversionPreviouslyActivated = true;
                        }
                    }

                    SelectedClub = _sessionService.Club;
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(
                    e,
                    "Could not select club: {0} with id: {1}",
                    club.Name,
                    club.Id);

                // Clears the session club after a failed selection. The view model's SelectedClub
                // still holds the club that was tried.
                await _sessionService.TrySetClub(null);

                Normalized = false;
                normalizationUpdated = true;
            }

            // The event lets OnNormalizationChanged refresh the rows only when this method changed
            // the flag.
            if (normalizationUpdated)
            {
                _eventAggregator.GetEvent<SettingsNormalizationChangedEvent>().Publish();
            }

            PendingBallConversion = false;
            SelectedMenuType = MenuType.AllClosed;
        }

        /// <summary>
        /// Opens the login screen in sign-in mode.
        /// </summary>
        private Task DoSignIn()
        {
            return NavigationService?.Navigate<
                LoginViewModel, LoginViewModel.InitializeParameters>(
                new LoginViewModel.InitializeParameters(OidcType.SignIn));
        }

        /// <summary>
        /// Stops the summary timer and disposes both course models. Setting them to null makes
        /// later null-conditional calls skip them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StopActivityDataTimer();

                if (DispersionModel != null)
                {
                    DispersionModel.Dispose();
                    DispersionModel = null;
                }

                if (TrajectoryModel != null)
                {
                    TrajectoryModel.Dispose();
                    TrajectoryModel = null;
                }
            }

            base.Dispose(disposing);
        }
    }
}
