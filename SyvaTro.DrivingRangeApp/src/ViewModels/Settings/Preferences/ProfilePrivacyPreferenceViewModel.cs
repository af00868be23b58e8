/*
 * Builds the profile privacy settings list and sends each change the user makes in it to the
 * server through the consents repository. When the view first appears, the section builders fill
 * one shared model list from the consents stored in the repository and post it as a Data state.
 * Which sections appear depends on the friends feature toggle. Each toggle or selectable row
 * carries a command that calls its handler, which checks connectivity, shows the progress HUD,
 * sends the modification and, on success, writes the returned value back to the repository. A
 * failed or offline toggle change is undone by flipping that row back, while a search change
 * re-marks the selected row and posts a Refresh state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using ReactiveUI;
using SyvaTro.Api.Range.Gql.Models;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.Models;
using static SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.States;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using static SyvaTro.Api.Range.Gql.Models.AllowProfileSearch;

namespace SyvaTro.DrivingRangeApp.ViewModels.Settings.Preferences
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class ProfilePrivacyPreferenceViewModel : BaseViewModel
    {
        /// <summary>
        /// Ordered list of headers and rows that every section builder appends to; it is posted
        /// once as the screen's data, and later changes mutate the rows inside it rather than
        /// replacing it.
        /// </summary>
        private readonly List<ISettingsModel> _privacyModels = new List<ISettingsModel>();
        private readonly IFeatureToggles _featureToggles;
        private readonly INetworkService _networkService;
        private readonly IUserInteraction _userInteraction;
        private readonly IFriendsConsentsRepository _friendsConsentsRepository;
        private readonly IProgressHudService _progressHudService;
        /// <summary>
        /// Emits the screen's states: Data with the full model list on first appearance, then a
        /// Refresh after each successful search consent change.
        /// </summary>
        private readonly MutableObservableData<ProfilePrivacyState> _privacyState = new MutableObservableData<ProfilePrivacyState>();
        /// <summary>
        /// Collects the subscriptions of the toggle saves so they can all be ended together when
        /// the view finishes.
        /// </summary>
        private readonly System.Reactive.Disposables.CompositeDisposable _compositeDisposable = new System.Reactive.Disposables.CompositeDisposable();

        public ObservableData<ProfilePrivacyState> SettingsStateObservable() => _privacyState;

        public IMvxCommand<ISettingsModel> ItemSelectCommand { get; }

        public ProfilePrivacyPreferenceViewModel(
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            INetworkService networkService,
            IUserInteraction userInteraction,
            IFriendsConsentsRepository friendsConsentsRepository,
            IProgressHudService progressHudService,
            IFeatureToggles featureToggles) : base(eventService, navigationService)
        {
            _networkService = networkService;
            _userInteraction = userInteraction;
            _friendsConsentsRepository = friendsConsentsRepository;
            _progressHudService = progressHudService;
            _featureToggles = featureToggles;

            ItemSelectCommand = new MvxCommand<ISettingsModel>(OnItemSelected);

            ViewTitle = Strings.Settings_Privacy_Profile.ToUpper();
        }

        protected override void ViewAppearingInitially()
        {
            // The list must be filled before the Data state is posted, because that state carries
            // this same list instance.
            InitializeConsentsModels();
            _privacyState.PostValue(new ProfilePrivacyState.Data(_privacyModels));
            base.ViewAppearingInitially();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // A view destroyed without finishing may be rebound to this instance, whose later
            // saves are added to the same subscriptions, so they end only when it finishes.
            if (viewFinishing)
                _compositeDisposable.Dispose();
            base.ViewDestroy(viewFinishing);
        }

        private void InitializeConsentsModels()
        {
            // With friends enabled there are four sections in this order: who can find me, profile
            // and search, public leaderboards, then profile; otherwise only the public
            // leaderboards section is built.
            if (_featureToggles.IsFriendsEnabled())
            {
                AddSearchConsentSection();
                AddProfileAndSearchConsentsSection();
                AddPublicLeaderboardsSection();
                AddProfileConsentsSection();
            }
            else
            {
                AddPublicLeaderboardsSection();
            }
        }

        private void AddSearchConsentSection()
        {
            // Read once; an option starts selected only when this value equals its enum member, so
            // at most one of the three is marked.
            var searchConsent = _friendsConsentsRepository.GetProfileSearchConsent();

            _privacyModels.Add(new SettingsHeaderModel(Strings.Consent_WhoCanFindMe_Title));

            var anyoneOption = new SettingsSelectableItemModel(Strings.Consent_WhoCanFindMe_Anyone, searchConsent == Anyone);
            // The command ignores its bool argument and always requests this option's value; the
            // option itself is captured so the handler can mark it selected after a successful
            // save.
            anyoneOption.ValueChangedCommand = new MvxCommand<bool>(_ => OnSearchConsentChanged(Anyone, anyoneOption));
            _privacyModels.Add(anyoneOption);

            var playedWithOption = new SettingsSelectableItemModel(Strings.Consent_WhoCanFindMe_PlayedWith, searchConsent == Played);
            playedWithOption.ValueChangedCommand = new MvxCommand<bool>(_ => OnSearchConsentChanged(Played, playedWithOption));
            _privacyModels.Add(playedWithOption);

            var nobodyOption = new SettingsSelectableItemModel(Strings.Consent_WhoCanFindMe_Nobody, searchConsent == Nobody);
            nobodyOption.ValueChangedCommand = new MvxCommand<bool>(_ => OnSearchConsentChanged(Nobody, nobodyOption));
            _privacyModels.Add(nobodyOption);
        }

        private void AddProfileAndSearchConsentsSection()
        {
            _privacyModels.Add(new SettingsHeaderModel(Strings.Consent_ProfileAndSearch_Title));

            // Each toggle starts at its stored consent, and its command receives the row's new
            // toggled value.
            var nameConsentModel =
                new SettingsToggleModel(Strings.Consent_ProfileAndSearch_Name, _friendsConsentsRepository.GetShowFullNameFriendsConsent());
            nameConsentModel.ValueChangedCommand = new MvxCommand<bool>(showName => OnNameConsentChanged(showName, nameConsentModel));
            _privacyModels.Add(nameConsentModel);

            var emailConsentModel =
                new SettingsToggleModel(Strings.Consent_ProfileAndSearch_Email, _friendsConsentsRepository.GetShowEmailConsent());
            emailConsentModel.ValueChangedCommand = new MvxCommand<bool>(showEmail => OnEmailConsentChanged(showEmail, emailConsentModel));
            _privacyModels.Add(emailConsentModel);
        }

        private void AddPublicLeaderboardsSection()
        {
            _privacyModels.Add(new SettingsHeaderModel(Strings.Consent_Public_Leaderboards_Title));

            // Uses the same name label as the profile and search section but reads and writes the
            // tournaments name consent, which is a separate value.
            var nameConsentModel =
                new SettingsToggleModel(Strings.Consent_ProfileAndSearch_Name, _friendsConsentsRepository.GetShowFullNameTournamentsConsent());
            nameConsentModel.ValueChangedCommand = new MvxCommand<bool>(showName => OnTournamentsNameConsentChanged(showName, nameConsentModel));
            _privacyModels.Add(nameConsentModel);
        }

        private void AddProfileConsentsSection()
        {
            _privacyModels.Add(new SettingsHeaderModel(Strings.Consent_Profile_Title));

            var pictureConsentModel =
                new SettingsToggleModel(Strings.Consent_Profile_Picture, _friendsConsentsRepository.GetShowPictureConsent());
            pictureConsentModel.ValueChangedCommand = new MvxCommand<bool>(showPicture => OnPictureConsentChanged(showPicture, pictureConsentModel));
            _privacyModels.Add(pictureConsentModel);
        }

        /// <summary>
        /// Pattern shared by the four toggle handlers: the row already shows the new value, so
        /// being offline or a failed request sets it back to the opposite of showName. For example,
        /// switching name on while offline shows the alert and turns the row off again.
        /// </summary>
        private void OnNameConsentChanged(bool showName, SettingsToggleModel model)
        {
            if (!_networkService.IsInternetAvailable)
            {
                _userInteraction.AlertAsync(Strings.NoInternetConnectionMessage, Strings.NoInternetConnectionTitle, Strings.OK);
                UpdateToggleFor(model, !showName);
                return;
            }

            // The HUD is dismissed in both the success and the error callback, so it closes for
            // every request that gets past the connectivity check.
            _progressHudService.ShowAsync();

            // The request runs on the task pool and its result is handled on the main thread,
            // where the HUD and row models are touched; on success the value returned by the call,
            // not showName, is stored locally.
            _friendsConsentsRepository
                .ModifyShowFullNameFriendsConsent(showName, default)
                .SubscribeOn(RxApp.TaskpoolScheduler)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(showNameConsent =>
                {
                    _progressHudService.Dismiss();
                    _friendsConsentsRepository.UpdateShowFullNameFriendsConsent(showNameConsent);
                }, _ =>
                {
                    UpdateToggleFor(model, !showName);
                    _progressHudService.Dismiss();
                })
                .DisposeWith(_compositeDisposable);
        }

        /// <summary>
        /// Same flow as the friends name handler, applied to the tournaments name consent.
        /// </summary>
        private void OnTournamentsNameConsentChanged(bool showName, SettingsToggleModel model)
        {
            if (!_networkService.IsInternetAvailable)
            {
                _userInteraction.AlertAsync(Strings.NoInternetConnectionMessage, Strings.NoInternetConnectionTitle, Strings.OK);
                UpdateToggleFor(model, !showName);
                return;
            }

            _progressHudService.ShowAsync();

            _friendsConsentsRepository
                .ModifyShowFullNameTournamentsConsent(showName, default)
                .SubscribeOn(RxApp.TaskpoolScheduler)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(showNameConsent =>
                {
                    _progressHudService.Dismiss();
                    _friendsConsentsRepository.UpdateShowFullNameTournamentsConsent(showNameConsent);
                }, _ =>
                {
                    UpdateToggleFor(model, !showName);
                    _progressHudService.Dismiss();
                })
                .DisposeWith(_compositeDisposable);
        }

        /// <summary>
        /// Same flow as the name handler, applied to the email consent.
        /// </summary>
        private void OnEmailConsentChanged(bool showEmail, SettingsToggleModel model)
        {
            if (!_networkService.IsInternetAvailable)
            {
                _userInteraction.AlertAsync(Strings.NoInternetConnectionMessage, Strings.NoInternetConnectionTitle, Strings.OK);
                UpdateToggleFor(model, !showEmail);
                return;
            }

            _progressHudService.ShowAsync();

            _friendsConsentsRepository
                .ModifyShowEmailConsent(showEmail, default)
                .SubscribeOn(RxApp.TaskpoolScheduler)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(showEmailConsent =>
                {
                    _progressHudService.Dismiss();
                    _friendsConsentsRepository.UpdateShowEmailConsent(showEmailConsent);
                }, _ =>
                {
                    UpdateToggleFor(model, !showEmail);
                    _progressHudService.Dismiss();
                })
                .DisposeWith(_compositeDisposable);
        }

        /// <summary>
        /// Same flow as the name handler, applied to the picture consent.
        /// </summary>
        private void OnPictureConsentChanged(bool showPicture, SettingsToggleModel model)
        {
            if (!_networkService.IsInternetAvailable)
            {
                _userInteraction.AlertAsync(Strings.NoInternetConnectionMessage, Strings.NoInternetConnectionTitle, Strings.OK);
                UpdateToggleFor(model, !showPicture);
                return;
            }

            _progressHudService.ShowAsync();

            _friendsConsentsRepository
                .ModifyShowPictureConsent(showPicture, default)
                .SubscribeOn(RxApp.TaskpoolScheduler)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(showPictureConsent =>
                {
                    _progressHudService.Dismiss();
                    _friendsConsentsRepository.UpdateShowPictureConsent(showPictureConsent);
                }, _ =>
                {
                    UpdateToggleFor(model, !showPicture);
                    _progressHudService.Dismiss();
                })
                .DisposeWith(_compositeDisposable);
        }

        /// <summary>
        /// Selection marks change only after a successful save, so being offline or a failed
        /// request leaves the earlier choice marked, and no rollback is needed.
        /// </summary>
        private void OnSearchConsentChanged(AllowProfileSearch searchConsent, SettingsSelectableItemModel model)
        {
            if (!_networkService.IsInternetAvailable)
            {
                _userInteraction.AlertAsync(Strings.NoInternetConnectionMessage, Strings.NoInternetConnectionTitle, Strings.OK);
                return;
            }

            _progressHudService.ShowAsync();

            _friendsConsentsRepository
                .ModifySearchConsent(searchConsent, default)
                .Subscribe(_ =>
                {
                    _progressHudService.Dismiss();
                    _friendsConsentsRepository.UpdateProfileSearchConsent(searchConsent);
                    // Marks only the tapped option as selected; the only selectable rows in this
                    // list are the three search options, so toggle rows are untouched.
                    _privacyModels.OfType<SettingsSelectableItemModel>().ForEach(itemModel => itemModel.IsSelected = itemModel == model);
                    // Refresh carries no models; the updated marks live in the same row objects
                    // that were sent earlier with Data.
                    _privacyState.PostValue(new ProfilePrivacyState.Refresh());
                }, _ => { _progressHudService.Dismiss(); });
        }

        private void OnItemSelected(ISettingsModel settingsModel)
        {
            // Only selectable rows react to a tap, by running their own command with true; a row
            // without a command, or whose command cannot execute, is ignored.
            if (settingsModel is SettingsSelectableItemModel itemModel && (itemModel.ValueChangedCommand?.CanExecute(true) ?? false))
            {
                itemModel.ValueChangedCommand?.Execute(true);
            }
        }

        private void UpdateToggleFor(SettingsToggleModel model, bool isToggled)
        {
            // Finds the row by reference in the shared list, so a model that is not in it is
            // skipped.
            _privacyModels.OfType<SettingsToggleModel>().FirstOrDefault(itemModel => itemModel == model)?.SetToggled(isToggled);
        }
    }
}
