/*
 * Supplies the phone app's starting tabs and sends a few navigation requests through the MvvmCross
 * navigation service. Each tab-set method starts navigation to every tab view model at once. It
 * returns the pending tasks, a matching list of the same view model types in the same order, and
 * the index of the tab to select first. The personal kiosk set is the shared kiosk set.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Shared.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;
using SyvaTro.DrivingRangeApp.ViewModels.Facility;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using SyvaTro.DrivingRangeApp.ViewModels.Home;
using SyvaTro.DrivingRangeApp.ViewModels.Kiosk;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;
using SyvaTro.DrivingRangeApp.ViewModels.Player;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class PhoneNavigationProvider : INavigationProvider
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IPlatformHelperService _platformHelperService;
        /// <summary>
        /// Zero-based position in the phone lists, so 2 selects QuickLoginConnectViewModel; if the
        /// entries are reordered, this value must change too.
        /// </summary>
        private const int StartingTabIndexOnPhone = 2;
        /// <summary>
        /// Zero-based position in the kiosk lists, so moving HomeViewModel requires updating this
        /// value.
        /// </summary>
        private const int StartingTabIndexOnKiosk = 1;

        public PhoneNavigationProvider(IMvxNavigationService navigationService, IPlatformHelperService platformHelperService)
        {
            _navigationService = navigationService;
            _platformHelperService = platformHelperService;
        }

        public (List<Task> tasks, List<Type> types, int tabIndex) GetInitialPhoneViewModelsAndTabTypes()
        {
            // Each Navigate call starts as the list is built and is not awaited here; the caller
            // gets the running tasks and decides when to await them.
            var tasks = new List<Task>
            {
                _navigationService.Navigate<PlayerProfileTabViewModel>(),
                _navigationService.Navigate<ActivityTabViewModel>(),
                _navigationService.Navigate<QuickLoginConnectViewModel>(),
                _navigationService.Navigate<GamesLeaderboardsViewModel>(),
                _navigationService.Navigate<FacilityTabViewModel>()
            };

            // Must list the same types in the same order as the tasks above, because the caller
            // pairs the two lists by index with tabIndex.
            var types = new List<Type>
            {
                typeof(PlayerProfileTabViewModel),
                typeof(ActivityTabViewModel),
                typeof(QuickLoginConnectViewModel),
                typeof(GamesLeaderboardsViewModel),
                typeof(FacilityTabViewModel)
            };

            return (tasks, types, StartingTabIndexOnPhone);
        }

        /// <summary>
        /// The phone app has one kiosk tab set for both kiosk kinds: the kiosk profile tab, then
        /// home (the start tab), leaderboards and facility.
        /// </summary>
        public (List<Task> tasks, List<Type> types, int tabIndex) GetInitialKioskViewModelsAndTabTypes()
        {
            var tasks = new List<Task>
            {
                _navigationService.Navigate<KioskPlayerSettingsViewModel>(),
                _navigationService.Navigate<HomeViewModel>(),
                _navigationService.Navigate<GamesLeaderboardsViewModel>(),
                _navigationService.Navigate<FacilityTabViewModel>()
            };

            var types = new List<Type>
            {
                typeof(KioskPlayerSettingsViewModel),
                typeof(HomeViewModel),
                typeof(GamesLeaderboardsViewModel),
                typeof(FacilityTabViewModel)
            };

            return (tasks, types, StartingTabIndexOnKiosk);
        }

        /// <summary>
        /// Personal kiosks get exactly the shared kiosk tabs, including start index 1.
        /// </summary>
        public (List<Task> tasks, List<Type> types, int tabIndex) GetInitialPersonalKioskViewModelsAndTabTypes()
        {
            return GetInitialKioskViewModelsAndTabTypes();
        }

        public Task<bool> ShowQuickLoginViewModel()
        {
            // Asks the presenter to switch to the tab whose view model type is
            // QuickLoginConnectViewModel, instead of navigating to a new instance.
            return _navigationService.ChangePresentation(new MvxChangeTabPresentationHint(typeof(QuickLoginConnectViewModel)));
        }

        public Task<bool> NavigateToFMDPracticeResult(ActivityPracticeResultParameter parameter)
        {
            return _navigationService.Navigate<FindMyDistancePracticeResultViewModel, ActivityPracticeResultParameter>(parameter);
        }

        public Task<bool> NavigateToMainActivity()
        {
            // Android opens MainActivityViewModel; every other platform value falls through to
            // RootViewModel.
            if (_platformHelperService.Platform == Platform.Android)
                return _navigationService.Navigate<MainActivityViewModel>();
            return _navigationService.Navigate<RootViewModel>();
        }
    }
}
