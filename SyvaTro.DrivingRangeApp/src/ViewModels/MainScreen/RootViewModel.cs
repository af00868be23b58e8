/*
 * Hosts the main tabbed screen and decides which tab view models to open for the device and kiosk
 * setting. The constructor picks the start command: Android tablets get only HomeViewModel, while
 * other devices open a set of tab view models through the navigation provider. Once they are open,
 * Tabs maps each tab type to its position and ItemIndex selects the start tab. Initialize
 * subscribes to app-wide events, and their handlers refresh the debug menu, show the log viewer,
 * and force a restart when the kiosk mode setting has changed while the app was in the background.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Core;
using MvvmCross.Navigation;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyvaTro.AppCore.Models;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using SyvaTro.DrivingRangeApp.Debugging.Models.Events;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Events;
using SyvaTro.DrivingRangeApp.Models.Events.Memberships;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Shared.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Home;
using SyvaTro.DrivingRangeApp.ViewModels.Kiosk;

namespace SyvaTro.DrivingRangeApp.ViewModels.MainScreen
{
    /// <summary>
    /// Used for displaying UI of application.
    /// Used for tabs Home, Facility and Games
    /// </summary>
    public class RootViewModel : BaseViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IUserInteraction _userInteraction;
        private readonly IDebugService _debugService;
        private readonly IDebugSettingsService _debugSettingsService;
        private readonly ISettingsService _settingsService;
        private readonly IPlatformHelperService _platformHelperService;
        private readonly IGameService _gameService;
        private readonly ISystemInfoService _systemInfoService;
        private readonly IProgressHudService _hudService;
        private readonly INavigationProvider _navigationProvider;
        private readonly IsTabletUseCase _isTabletUseCase;
        private readonly IsIosUseCase _isIosUseCase;
        /// <summary>
        /// Position of the selected tab, which is also the value used in Tabs.
        /// </summary>
        private int _itemIndex;
        /// <summary>
        /// Snapshot of the kiosk setting taken at construction, which is compared against the live
        /// IsKiosk value when the app is reactivated.
        /// </summary>
        private readonly bool _lastKioskModeState;

        private List<DebugMenuItem> _debugMenuItems;
        private Dictionary<Type, int> _tabs;
        private bool _inAppLogViewerVisible;
        private bool _isFromSignIn;

        public IMvxAsyncCommand ShowHomeViewModelCommand { get; }

        public RootViewModel(ILogger<RootViewModel> logger,
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            IUserInteraction userInteraction,
            IDebugService debugService,
            IDebugSettingsService debugSettingsService,
            ISettingsService settingsService,
            IPlatformHelperService platformHelperService,
            ILoginService loginService,
            IErrorHandlingService errorHandlingService,
            IProgressHudService hudService,
            IGameService gameService,
            ISystemInfoService systemInfoService,
            INavigationProvider navigationProvider,
            IsAndroidUseCase isAndroidUseCase,
            IsTabletUseCase isTabletUseCase,
            IsIosUseCase isIosUseCase) : base(eventService, navigationService)
        {
            _navigationService = navigationService;
            _userInteraction = userInteraction;
            _debugService = debugService;
            _debugSettingsService = debugSettingsService;
            _settingsService = settingsService;
            _platformHelperService = platformHelperService;
            _gameService = gameService;
            _systemInfoService = systemInfoService;
            _hudService = hudService;
            _navigationProvider = navigationProvider;
            _isTabletUseCase = isTabletUseCase;
            _isIosUseCase = isIosUseCase;
            Logger = logger;

            ErrorHandlingService = errorHandlingService;
            LoginService = loginService;

            // Copied into a new list so the bound list is a separate instance from the debug
            // service's collection.
            DebugMenuItems = new List<DebugMenuItem>(_debugService.DebugMenuItems);

            _lastKioskModeState = settingsService.KioskMode;

            if (_settingsService.KioskMode)
            {
                // The constructor only sets a default, because DoShowIntialViewModelsCommand or
                // DoShowHomeViewModelCommand later overwrites ItemIndex with its own start index.
                ItemIndex = 1; //select tab 1 for kiosk (after load the tabs below)
            }
            else
            {
                ItemIndex = 2; //select tab 2 for phone-user/Android-tablet/iPad-user (after load the tabs below)
            }

            // The choice is made once: an Android tablet gets a command that only navigates to
            // HomeViewModel and selects tab 0, and every other device builds the full tab set.
            ShowInitialViewModelsCommand = isAndroidUseCase.Run() && _isTabletUseCase.Run() ?
                new MvxAsyncCommand(DoShowHomeViewModelCommand) :
                new MvxAsyncCommand(DoShowIntialViewModelsCommand);
            ShowHomeViewModelCommand = new MvxAsyncCommand(ShowHomeViewModel);
        }

        public override Task Initialize()
        {
            // Tokens are kept in LonglifeEventTokens so the subscriptions last as long as this
            // view model, and the main-thread option is set for handlers that touch bound UI
            // state.
            LonglifeEventTokens.Add(EventService.GetEvent<DebugMenuItemsChangedEvent>().Subscribe(OnDebugMenuItemsChanged));
            LonglifeEventTokens.Add(EventService.GetEvent<ApplicationLifetimeChangedEvent>().Subscribe(OnApplicationLifetimeChanged, ThreadOption.MainThread));
            LonglifeEventTokens.Add(EventService.GetEvent<ShowInAppLogViewerEvent>().Subscribe(OnShowInAppLogViewer, ThreadOption.MainThread));
            LonglifeEventTokens.Add(EventService.GetEvent<MembershipExpirationTimeThresholdExceededEvent>().Subscribe(ShowMembershipExpirationTimeThresholdExceededEvent));
            LonglifeEventTokens.Add(EventService.GetEvent<MembershipsExpiresInOneHourEvent>().Subscribe(ShowMembershipsExpiresInOneHourEvent));

            return base.Initialize();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Removes any progress HUD still visible once the root view starts to appear.
            _hudService.Dismiss();
        }

        void OnDebugMenuItemsChanged()
        {
            // This subscription has no main-thread option, so the property change is marshalled to
            // the main thread here before bindings see it.
            InvokeOnMainThread(() => DebugMenuItems = new List<DebugMenuItem>(_debugService.DebugMenuItems));
        }

        void OnApplicationLifetimeChanged(MvxLifetimeEvent args)
        {

            if (args == MvxLifetimeEvent.ActivatedFromDisk || args == MvxLifetimeEvent.ActivatedFromMemory)
            {
                // For example, the app starts with kiosk mode off, the setting is switched on
                // while the app is in the background, and on return the alert reports kiosk mode
                // enabled. Confirming the alert logs out with publishing and closes the app so
                // that the next launch builds the tabs for the new mode.
                if (_lastKioskModeState != IsKiosk)
                {
                    _userInteraction.Alert($"{Strings.KioskMode} {(IsKiosk ? Strings.Enabled : Strings.Disabled)}. {Strings.OnNeedsRestart}", () =>
                     {
                         LoginService.Logout(publish: true);
                         _platformHelperService.ForceCloseApp(false);
                     }, Strings.NeedsRestartTitle, "OK", false);
                }
            }
        }

        void OnShowInAppLogViewer()
        {
            // The viewer opens only when debugging is enabled; nothing in this class sets it back
            // to false.
            if (!_debugSettingsService.IsDebugEnabled)
                return;
            InAppLogViewerVisible = true;
        }

        public int ItemIndex
        {
            get => _itemIndex;
            set
            {
                // SetProperty returns false when the value is unchanged, so only real tab changes
                // are logged.
                if (SetProperty(ref _itemIndex, value))
                    Logger?.LogInformation("Tab item changed to {0}", _itemIndex.ToString());
            }
        }

        public bool IsDebugEnabled => _debugSettingsService.IsDebugEnabled;

        public List<DebugMenuItem> DebugMenuItems
        {
            get => _debugMenuItems;
            set
            {
                _debugMenuItems = value;
                RaisePropertyChanged(() => DebugMenuItems);
            }
        }

        public Dictionary<Type, int> Tabs
        {
            get
            {
                // Created lazily, so the getter never returns null unless a caller assigns null
                // through the setter.
                return _tabs ?? (_tabs = new Dictionary<Type, int>());
            }
            set
            {
                _tabs = value;
            }
        }

        public ILoginService LoginService { get; }
        public ILogger<RootViewModel> Logger { get; }
        public IErrorHandlingService ErrorHandlingService { get; }

        public bool InAppLogViewerVisible
        {
            get => _inAppLogViewerVisible;
            set
            {
                _inAppLogViewerVisible = value;
                RaisePropertyChanged(() => InAppLogViewerVisible);
            }
        }

        public bool IsFromSignIn
        {
            get => _isFromSignIn;
            set
            {
                _isFromSignIn = value;
                RaisePropertyChanged(() => IsFromSignIn);
            }
        }

        public bool IsTakingPicture
        {
            get;
            set;
        }

        public bool IsKiosk => _settingsService.KioskMode;


        public Task ShowHomeViewModel()
        {
            // Despite the name, this shows the quick login view model through the navigation
            // provider.
            return _navigationProvider.ShowQuickLoginViewModel();
        }

        public IMvxAsyncCommand ShowInitialViewModelsCommand { get; }

        async Task DoShowIntialViewModelsCommand()
        {
            var tasks = new List<Task>();
            List<Type> tabTypes;
            int startIndex;

            // Branch order matters. iOS kiosk mode wins first, then an iPad uses the personal
            // kiosk tabs when the system reports a kiosk app build and the tablet tabs otherwise,
            // and any remaining device, such as an iPhone or an Android phone, gets the phone
            // tabs.
            if (_isIosUseCase.Run() && IsKiosk)
            {
                (tasks, tabTypes, startIndex) = _navigationProvider.GetInitialKioskViewModelsAndTabTypes();
            }
            else if (_isIosUseCase.Run() && _isTabletUseCase.Run()) //iPad non-kiosk
            {
                if (_systemInfoService.KioskApp)
                {
                    (tasks, tabTypes, startIndex) = _navigationProvider.GetInitialPersonalKioskViewModelsAndTabTypes();
                }
                else (tasks, tabTypes, startIndex) = GetInitialTabletViewModelsAndTabTypes(); //iPad personal
            }
            else
            {
                (tasks, tabTypes, startIndex) = _navigationProvider.GetInitialPhoneViewModelsAndTabTypes(); //phone
            }

            // All tab navigations must finish before the index map is filled and the start tab is
            // selected.
            await Task.WhenAll(tasks);
            if (Tabs != null)
            {
                for (int i = 0; i < tabTypes.Count; i++)
                {
                    // Each type maps to its position in the list, for example HomeViewModel to 1
                    // in the tablet set. Dictionary.Add rejects a key that is already present, so
                    // every tab type may appear only once.
                    Tabs.Add(tabTypes[i], i);
                }
            }
            ItemIndex = startIndex;

            Logger.LogInformation("ShowInitialViewModelsCommand done");
        }

        (List<Task>, List<Type>, int) GetInitialTabletViewModelsAndTabTypes()
        {
            // The navigations start immediately, and the caller awaits them together with
            // Task.WhenAll.
            var scrollableTabsTasks = new List<Task>
            {
                _navigationService.Navigate<KioskPlayerSettingsViewModel>(),
                _navigationService.Navigate<HomeViewModel>(),
                _navigationService.Navigate<ViewModels.Games.GamesLeaderboardsViewModel>(),
                _navigationService.Navigate  <Facility.FacilityTabViewModel>()
            };
                // Add kiosk profile tab to start of tab list, but keep current user tab active on relaunch
            List<Type> tabTypes = new List<Type>
                {
                    typeof(KioskPlayerSettingsViewModel),
                    typeof(HomeViewModel),
                    typeof(ViewModels.Games.GamesLeaderboardsViewModel),
                    typeof(Facility.FacilityTabViewModel)
                };
            // The type list must stay in the same order as the navigations, because its positions
            // become the tab indices, and 1 selects HomeViewModel.
            return (scrollableTabsTasks, tabTypes, 1);
        }

        Task DoShowHomeViewModelCommand()
        {
            // The tab is selected before the navigation is awaited.
            ItemIndex = 0;

            return _navigationService.Navigate<HomeViewModel>();
        }
    }
}
