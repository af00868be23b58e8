/*
 * Shows the privacy settings menu: a profile entry, a friends entry only when the friends feature
 * toggle is on, and a consents entry, posted to the view once on first appearance. Each entry
 * carries its own click command that navigates to the matching preference screen. The consents
 * entry first checks connectivity and shows an alert instead of navigating when offline.
 * ItemSelectedCommand handles taps: it runs the item's click command and also navigates to the
 * item's NextViewModel when one is set.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.Models;
using static SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Settings.Preferences
{
    public class PrivacyPreferenceViewModel : BaseViewModel
    {
        private readonly IFeatureToggles _featureToggles;
        private readonly INetworkService _networkService;
        private readonly IUserInteraction _userInteraction;
        private readonly List<ISettingsModel> _privacyModels = new List<ISettingsModel>();
        private readonly MutableObservableData<List<ISettingsModel>> _privacyState = new MutableObservableData<List<ISettingsModel>>();

        public PrivacyPreferenceViewModel(
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            INetworkService networkService,
            IUserInteraction userInteraction,
            IFeatureToggles featureToggles) : base(eventService, navigationService)
        {
            _networkService = networkService;
            _userInteraction = userInteraction;
            _featureToggles = featureToggles;
            // The command is created once in the constructor so the view can bind to it before the
            // list exists.
            ItemSelectedCommand = new MvxAsyncCommand<ISettingsModel>(OnItemSelectedCommand);
            ViewTitle = Strings.SettingsOverview_Privacy.ToUpper();
        }

        public ObservableData<List<ISettingsModel>> SettingsStateObservable() => _privacyState;

        public IMvxAsyncCommand<ISettingsModel> ItemSelectedCommand { get; }

        protected override void ViewAppearingInitially()
        {
            base.ViewAppearingInitially();
            InitializePrivacyModels();
            _privacyState.PostValue(_privacyModels);
        }


        private void InitializePrivacyModels()
        {
            // Rows are added in display order: profile, then the optional friends row, then
            // consents.
            _privacyModels.Add(new SettingsItemModel(Strings.Settings_Privacy_Profile, string.Empty)
            {
                ClickCommand = new MvxAsyncCommand(NavigateToProfilePrivacy)
            });

            // With the feature toggle off, the list has two rows instead of three.
            if (_featureToggles.IsFriendsEnabled())
            {
                _privacyModels.Add(new SettingsItemModel(Strings.Settings_Privacy_Friends, string.Empty)
                {
                    ClickCommand = new MvxAsyncCommand(NavigateToFriendsPrivacy)
                });
            }

            _privacyModels.Add(new SettingsItemModel(Strings.Settings_Privacy_Consents, string.Empty)
            {
                ClickCommand = new MvxAsyncCommand(TryNavigateToConsents)
            });
        }

        private Task NavigateToFriendsPrivacy()
        {
            return NavigationService.Navigate<FriendsPrivacyPreferenceViewModel>();
        }

        private Task NavigateToProfilePrivacy()
        {
            return NavigationService.Navigate<ProfilePrivacyPreferenceViewModel>();
        }

        private Task TryNavigateToConsents()
        {
            // Only the consents screen needs connectivity here. The profile and friends screens
            // open offline.
            if (!_networkService.IsInternetAvailable)
            {
                // The alert's task is returned so the command completes along with the alert, and
                // no navigation happens.
                return _userInteraction.AlertAsync(Strings.NoInternetConnectionMessage, Strings.NoInternetConnectionTitle, Strings.OK, false);
            }

            return NavigationService.Navigate<ConsentsPreferenceViewModel>();
        }

        private async Task OnItemSelectedCommand(ISettingsModel settingsItemModel)
        {
            // Models that are not SettingsItemModel, such as headers, are ignored.
            if (settingsItemModel is SettingsItemModel itemModel)
            {
                itemModel.ClickCommand?.Execute();
                // The tapped item itself is passed as the navigation parameter, matching a Prepare
                // that takes a SettingsItemModel, as in LanguagesPreferenceViewModel.
                if (itemModel.NextViewModel != null)
                    await NavigationService.Navigate(itemModel.NextViewModel, itemModel);
            }
        }
    }
}
