/*
 * Builds and manages a settings list of consent checkboxes. The list starts with a fixed group of
 * terms and marketing items, followed by one header and item group for each account partner
 * fetched from the profile service. Initialize fills ConsentsModels in display order, shows a
 * progress HUD during the partner fetch, and closes the screen if that fetch times out. Each
 * checkbox command goes to OnConsentChanged, which either saves the marketing flag on the profile
 * or sends partner and coach consents through ChangeConsent. Handlers read IsAccepted as the value
 * before the tap and flip it themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Models.TermsAndConditions;
using static SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.Models.Player;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Facility;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

namespace SyvaTro.DrivingRangeApp.ViewModels.Settings.Preferences
{
    public class ConsentsPreferenceViewModel : BaseViewModel
    {
        private readonly IProgressHudService _progressHudService;
        private readonly IProfileService _profileService;
        private readonly INetworkService _networkService;
        private readonly IUserInteraction _userInteraction;
        private readonly IErrorHandlingService _errorHandlingService;
        private readonly ISettingsService _settingsService;
        private readonly IPlatformHelperService _platformHelperService;

        public IMvxAsyncCommand<SettingsConsentItemModel> ItemSelectedCommand { get; }

        /// <summary>
        /// Order matters to the view: headers are followed by the items they introduce, and the
        /// coach logic in OnConsentChanged searches this same collection for related items.
        /// </summary>
        public MvxObservableCollection<ISettingsModel> ConsentsModels { get; } = new MvxObservableCollection<ISettingsModel>();

        public ConsentsPreferenceViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService, IProgressHudService progressHudService, IProfileService profileService, INetworkService networkService, IUserInteraction userInteraction, IErrorHandlingService errorHandlingService, ISettingsService settingsService, IPlatformHelperService platformHelperService) : base(eventService, navigationService)
        {
            _progressHudService = progressHudService;
            _profileService = profileService;
            _networkService = networkService;
            _userInteraction = userInteraction;
            _errorHandlingService = errorHandlingService;
            _settingsService = settingsService;
            _platformHelperService = platformHelperService;

            // Row taps open the consent's link; checkbox taps use each item's own
            // CheckBoxClickCommand instead.
            ItemSelectedCommand = new MvxAsyncCommand<SettingsConsentItemModel>(itemModel => OnItemSelected(itemModel));
            ViewTitle = Strings.Settings_AcceptedConsents.ToUpper();
        }

        public override async Task Initialize()
        {
            // Models are built before the base initialization runs, so the list is already filled
            // when the base class continues.
            await InitializeConsentsModels();
            await base.Initialize();
        }

        private async Task InitializeConsentsModels()
        {
            ConsentsModels.Add(new SettingsHeaderModel(Strings.Syvatro.ToUpper()));

            // The terms item is created accepted and with CanChange false, so toggling it only
            // re-raises IsAccepted and never reaches the service.
            var syvatroTermsConditionsModel = new SettingsConsentItemModel(Strings.SyvatroAcceptTermsAndConditions, "https://vendor.example/terms", true)
            {
                ConsentType = ProfileConsentSourceType.Syvatro,
                CanChange = false
            };
            ConsentsModels.Add(syvatroTermsConditionsModel);

            // The empty URL means tapping this row opens nothing, because OnItemSelected skips
            // empty links.
            var syvatroMarketingModel = new SettingsConsentItemModel(Strings.SyvatroAcceptMarketing, string.Empty, false)
            {
                IsAccepted = _profileService.Profile?.ToProfile()?.AcceptedMarketingConsent ?? false,
                ConsentType = ProfileConsentSourceType.Syvatro
            };

            syvatroMarketingModel.CheckBoxClickCommand = new MvxAsyncCommand(() => OnConsentChanged(syvatroMarketingModel));
            ConsentsModels.Add(syvatroMarketingModel);

            // Partner groups are appended after the fixed items, so they always appear below them.
            await GetPartnersConsents().ConfigureAwait(true);
        }

        private async Task GetPartnersConsents()
        {
            // The HUD is dismissed in the finally block, so it closes on success, on timeout and
            // on any other exception.
            await _progressHudService.ShowAsync();

            try
            {

                if (_settingsService.Apple3rdPartyTrackingDenied)
                {
                    // When the tracking-denied setting is on, consents are declined on the server
                    // before they are read, so the fetched states already reflect the denial.
                    await _profileService.DenyConsents(CancellationToken.None);
                }
                // The 10-second token turns a slow fetch into OperationCanceledException, which
                // the catch below handles. Other exceptions are not caught here and reach
                // Initialize.
                var consents = await _profileService.GetAccountPartners(new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token, true);
                InitializePartnerConsentsModels(consents);
            }
            catch (OperationCanceledException)
            {
                await _userInteraction.AlertAsync(string.Empty, Strings.Settings_PartnerConsents_TimeOut, Strings.OK, false).ConfigureAwait(true);
                // After a timeout the user sees an alert and the screen closes, instead of showing
                // only the fixed items.
                await NavigationService.Close(this);
            }
            finally
            {
                _progressHudService.Dismiss();
            }
        }

        private void InitializePartnerConsentsModels(IEnumerable<AccountPartner> consents)
        {
            foreach (var accountPartner in consents)
            {
                // Each partner adds one header row, followed by one row per consent the partner
                // defines.
                ConsentsModels.Add(new SettingsHeaderModel(accountPartner.Partner.Name.ToUpper()));

                // Rows come from the partner's consent definitions, not the account's. A
                // definition with no matching account consent keeps the default Accepted value
                // from ConsentViewModel.
                ConsentsModels.AddRange(accountPartner.Partner.Consents.Select(item =>
                {
                    // The account's stored state is matched to the definition by Key.
                    var accountConsent = accountPartner.Consents.FirstOrDefault(c => c.Key == item.Key);
                    var type = ProfileConsentSourceType.Partner;
                    var title = accountPartner.Partner.Name;
                    var facilityId = string.Empty;
                    // Coach data-sharing consents take their title from the account consent's
                    // ExtraInfo, which is null if the account has no matching consent. They also
                    // record the partner Id as FacilityId, which OnConsentChanged uses to group
                    // coach items.
                    if (item.Kind == "CoachDataSharing")
                    {
                        title = accountConsent?.ExtraInfo;
                        type = ProfileConsentSourceType.Coach;
                        facilityId = accountPartner.Partner.Id;
                    }

                    var consentViewModel = new PartnerViewModel.ConsentViewModel(item, title, _platformHelperService);
                    if (accountConsent != null)
                    {
                        consentViewModel.Accepted = accountConsent.Accepted;
                    }
                    var consentModel = consentViewModel.GetConsentModel();

                    var consentItemModel = new SettingsConsentItemModel(consentViewModel.Description, consentViewModel.InfoUrl, consentModel.Accepted)
                    {
                        ConsentType = type,
                        Key = consentModel.Key,
                        Version = consentModel.AcceptedVersion,
                        Updated = consentModel.Updated,
                        FacilityId = facilityId
                    };

                    consentItemModel.CheckBoxClickCommand = new MvxAsyncCommand(() => OnConsentChanged(consentItemModel));

                    return consentItemModel;
                }));
            }
        }

        private async Task OnItemSelected(SettingsConsentItemModel itemModel)
        {
            if (!_networkService.IsInternetAvailable)
            {
                await _userInteraction.AlertAsync(Strings.NoInternetConnectionMessage, Strings.NoInternetConnectionTitle, Strings.OK, false);
                return;
            }

            // Coach items never open a link, even when they have a URL.
            if (!string.IsNullOrEmpty(itemModel.ConsentUrl) && itemModel.ConsentType != ProfileConsentSourceType.Coach)
            {
                await NavigationService.Navigate<TermsAndConditionsDetailsViewModel, TermsAndConditionsDetailsParameter>(new TermsAndConditionsDetailsParameter
                {
                    Page = TermsAndConditionsDetailsParameterPage.Consent,
                    Link = itemModel.ConsentUrl
                });
            }
        }

        private async Task OnConsentChanged(SettingsConsentItemModel itemModel)
        {
            if (!_networkService.IsInternetAvailable)
            {
                await _userInteraction.AlertAsync(Strings.NoInternetConnectionMessage, Strings.NoInternetConnectionTitle, Strings.OK, false);
                return;
            }

            // Re-raising the unchanged IsAccepted makes the bound checkbox read the model again
            // and snap back to its old value.
            if (!itemModel.CanChange)
            {
                await RaisePropertyChanged(() => itemModel.IsAccepted);
                return;
            }

             await _progressHudService.ShowAsync();

            if (itemModel.ConsentType == ProfileConsentSourceType.Syvatro)
            {
                try
                {
               
                    // The marketing flag is flipped on a profile copy and saved with a 15-second
                    // timeout. The item is flipped only after both the save and the local update
                    // succeed. If either throws, the exception is dropped and the item keeps its
                    // old value.
                    var profile = _profileService.Profile.ToProfile();
                    profile.AcceptedMarketingConsent = !itemModel.IsAccepted;
                    await _profileService.SaveProfileAsync(profile, new CancellationTokenSource(TimeSpan.FromSeconds(15)).Token);
                    _profileService.UpdateLocalProfile(profile);

                    itemModel.IsAccepted = !itemModel.IsAccepted;
                    profile = null;
                }
                catch (Exception)
                {
                }

                _progressHudService.Dismiss();
                return;
            }

            try
            {
                // Special case for apple tracking, decline consent everytime toggle is set to false
                if (_settingsService.Apple3rdPartyTrackingDenied)
                {
                    itemModel.IsAccepted = false;
                    return;
                }

                if (itemModel.ConsentType == ProfileConsentSourceType.Partner)
                {
                    // Plain partner consents are sent directly with the inverted value;
                    // ChangeConsent then sets IsAccepted from the server's reply.
                    await ChangeConsent(itemModel, !itemModel.IsAccepted);
                    return;
                }

                if (itemModel.ConsentType != ProfileConsentSourceType.Coach)
                {
                    return;
                }

                // Coach items are grouped by partner Id, so each group holds the coach consents of
                // one facility.
                var facilitiesConsents = ConsentsModels.OfType<SettingsConsentItemModel>().Where(pc => pc.ConsentType == ProfileConsentSourceType.Coach).GroupBy(c => c.FacilityId);

                // If a consent is accepted we need to disable the other partners based on the combination of the key and the facilityId
                var isAccepting = !itemModel.IsAccepted;

                // Only accepting triggers the exclusive rule. Example: facility F has coach keys A
                // and B with B accepted. Tapping A finds F's group (2 items, contains A) and
                // disables B, plus any other accepted item with key B elsewhere. Then A is
                // accepted everywhere it appears.
                if (isAccepting)
                {
                    var itemsToDisable = new List<SettingsConsentItemModel>();

                    foreach (var facilitiesConsent in facilitiesConsents)
                    {
                        // A facility with a single coach consent has nothing to exclude.
                        if (facilitiesConsent.Count() <= 1)
                        {
                            continue;
                        }

                        if (!facilitiesConsent.Any(c => c.Key == itemModel.Key))
                        {
                            continue;
                        }

                        var toDisable = facilitiesConsent.Where(c => c.IsAccepted && c.Key != itemModel.Key);

                        itemsToDisable.AddRange(toDisable);
                    }

                    // Accepted items that share a key with an item being disabled, in any group,
                    // are disabled too. This can add the same item twice, which is harmless
                    // because the list is only used to set false and to send one call per key.
                    var consentsToDisable = ConsentsModels.OfType<SettingsConsentItemModel>().Where(pc => pc.IsAccepted && itemsToDisable.Any(d => d.Key == pc.Key));
                    itemsToDisable.AddRange(consentsToDisable);

                    foreach (var disable in itemsToDisable)
                    {
                        disable.IsAccepted = false;
                    }

                    if (itemsToDisable.Any())
                    {
                        // Sends one decline per distinct key, using the first item for each key.
                        var itemsCrossPartners = itemsToDisable.GroupBy(c => c.Key).Select(c => c.First());

                        foreach (var item in itemsCrossPartners)
                        {
                            await ChangeConsent(item, false);
                        }
                    }
                }

                // Every other row with the same key shows the new state, so the same consent
                // listed under several partners stays in step.
                foreach (var sameKeyConsent in ConsentsModels.OfType<SettingsConsentItemModel>().Where(pc => pc.Key == itemModel.Key && pc != itemModel))
                {
                    sameKeyConsent.IsAccepted = isAccepting;
                }

                itemModel.IsAccepted = isAccepting;
                await ChangeConsent(itemModel, isAccepting);
            }
            catch (Exception ex)
            {
                _progressHudService.Dismiss();
                // The HUD is dismissed here before the error is shown to the user, and the finally
                // block below dismisses it again.
                await _errorHandlingService.NotifyUserAsync(ex, typeof(IProfileService), true);
            }
            finally
            {
                _progressHudService.Dismiss();
            }
        }

        private async Task ChangeConsent(SettingsConsentItemModel itemModel, bool accepted)
        {
            // The request reuses the item's stored version and timestamp and changes only the
            // accepted flag.
            var consent = new AccountConsent
            {
                Key = itemModel.Key,
                Accepted = accepted,
                AcceptedVersion = itemModel.Version,
                Updated = itemModel.Updated
            };

            var result = await _profileService.AcceptConsent(consent, CancellationToken.None).ConfigureAwait(false);

            // The checkbox shows what the service returned, which may differ from the requested
            // value.
            itemModel.IsAccepted = result.Accepted;
        }
    }
}
