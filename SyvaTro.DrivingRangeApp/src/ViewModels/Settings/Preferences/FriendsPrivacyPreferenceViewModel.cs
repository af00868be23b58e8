/*
 * Builds the friends-visibility privacy screen as a header, one toggle seeded from the locally
 * stored share-played-rounds consent and, on Android only, a summary text. The list is posted to
 * the view once, when the view first appears. Flipping the toggle while offline shows an alert and
 * reverts the toggle at once. Flipping it while online sends the new value through the repository
 * on a background scheduler and handles the reply on the main thread. Each save subscription goes
 * into a shared disposable bag that is released when the view finishes.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.Models;
using static SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Settings.Preferences
{
    public class FriendsPrivacyPreferenceViewModel : BaseViewModel
    {
        private readonly INetworkService _networkService;
        private readonly IUserInteraction _userInteraction;
        private readonly IsAndroidUseCase _isAndroidUseCase;
        private readonly IFriendsConsentsRepository _friendsConsentsRepository;
        private readonly IProgressHudService _progressHudService;

        /// <summary>
        /// Backing list that is filled once and then posted as a whole. The view reads it through
        /// SettingsStateObservable.
        /// </summary>
        private readonly List<ISettingsModel> _privacyModels = new List<ISettingsModel>();
        private readonly MutableObservableData<List<ISettingsModel>> _privacyState = new MutableObservableData<List<ISettingsModel>>();
        /// <summary>
        /// Collects the save subscriptions so ViewDestroy can cancel all of them together.
        /// </summary>
        private readonly CompositeDisposable _compositeDisposable = new CompositeDisposable();


        public FriendsPrivacyPreferenceViewModel(
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            INetworkService networkService,
            IUserInteraction userInteraction,
            IFriendsConsentsRepository friendsConsentsRepository,
            IProgressHudService progressHudService,
            IsAndroidUseCase isAndroidUseCase) : base(eventService, navigationService)
        {
            _networkService = networkService;
            _userInteraction = userInteraction;
            _friendsConsentsRepository = friendsConsentsRepository;
            _progressHudService = progressHudService;
            _isAndroidUseCase = isAndroidUseCase;
            ViewTitle = Strings.Settings_Privacy_Friends.ToUpper();
        }

        public ObservableData<List<ISettingsModel>> SettingsStateObservable() => _privacyState;

        protected override void ViewAppearingInitially()
        {
            InitializeConsentsModels();
            // The models must be built before posting, otherwise the view would receive an empty
            // list.
            _privacyState.PostValue(_privacyModels);
            base.ViewAppearingInitially();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Disposing cancels any save still in flight, so its callbacks cannot touch the toggle
            // or the busy indicator after the view is gone. A view destroyed without finishing may
            // be rebound to this instance, whose later saves are added here, so it waits for that.
            if (viewFinishing)
                _compositeDisposable.Dispose();
            base.ViewDestroy(viewFinishing);
        }

        private void InitializeConsentsModels()
        {
            _privacyModels.Add(new SettingsHeaderModel(Strings.Consent_VisibleToFriends_Title));
            // The toggle starts from whatever consent value the repository currently holds
            // locally.
            var toggleModel = new SettingsToggleModel(Strings.Consent_VisibleToFriends_Text, _friendsConsentsRepository.GetSharePlayedRoundsConsent());
            // The lambda captures toggleModel so the handler can flip that same toggle back when a
            // change cannot be saved.
            toggleModel.ValueChangedCommand = new MvxCommand<bool>(sharePlayedRounds => OnSharePlayedRoundsConsentChanged(sharePlayedRounds, toggleModel));
            _privacyModels.Add(toggleModel);
            // Only Android gets the explanatory summary row. Elsewhere the list has two entries.
            if (_isAndroidUseCase.Run())
            {
                var summaryModel = new SettingsSummaryModel(Strings.Consent_VisibleToFriends_Description);
                _privacyModels.Add(summaryModel);
            }
        }

        private void OnSharePlayedRoundsConsentChanged(bool sharePlayedRounds, SettingsToggleModel model)
        {
            // Offline changes are rejected before any request is made. The toggle is set to the
            // opposite of the requested value, so switching it on while offline leaves it off.
            if (!_networkService.IsInternetAvailable)
            {
                _userInteraction.AlertAsync(Strings.NoInternetConnectionMessage, Strings.NoInternetConnectionTitle, Strings.OK, false);
                model.IsToggled = !sharePlayedRounds;
            }
            else
            {
                _progressHudService.ShowAsync();
                // The work runs on the task pool, and results come back on the main thread because
                // both handlers touch UI state.
                _friendsConsentsRepository.ModifySharePlayedRoundsConsent(sharePlayedRounds, default)
                    .SubscribeOn(RxApp.TaskpoolScheduler)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(sharePlayedRoundsConsent =>
                        {
                            _progressHudService.Dismiss();
                            // On success the value returned by the request, rather than the
                            // requested one, is written locally, so later builds of this screen
                            // start from that returned value.
                            _friendsConsentsRepository.UpdateSharePlayedRoundsConsent(sharePlayedRoundsConsent);
                        },
                        _ =>
                        {
                            // Any error undoes the user's change on the toggle, and the busy
                            // indicator is dismissed on both the success and error paths.
                            model.IsToggled = !sharePlayedRounds;
                            _progressHudService.Dismiss();
                        }
                )
                    .DisposeWith(_compositeDisposable);
            }
        }
    }
}
