/*
 * Initialize shows a progress HUD, then fills the bound ProfileConsents collection from the
 * profile service's account partners and the current profile. Each section is added as a header
 * followed by its items. Every item model receives the navigation, HUD, profile, error, network
 * and user-interaction services together with the collection, so each item handles its own detail
 * page. Selecting an entry runs that item's GoToDetail command, and only items with a non-empty
 * Link can be selected. The collection is only ever appended to, so its order follows the order of
 * the calls in AddConsents.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Settings;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.Models.Player;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models;

using Strings = SyvaTro.DrivingRangeApp.Resources.Strings;

namespace SyvaTro.DrivingRangeApp.ViewModels.Player
{
    /// <summary>
    /// Lists the player's consents: a fixed SyvaTro section with terms and marketing, then one
    /// section per account partner with that partner's consents.
    /// </summary>
    public class ProfileConsentsViewModel : BasePlayerViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IProfileService _profileService;
        private readonly IPlatformHelperService _platformHelperService;
        private readonly IProgressHudService _progressHudService;
        private readonly IErrorHandlingService _errorHandlingService;
        private readonly INetworkService _networkService;
        private readonly IUserInteraction _userInteraction;

        /// <summary>
        /// Snapshot of the fetched partners, taken in AddConsents.
        /// </summary>
        private List<AccountPartner> _consents;

        public MvxObservableCollection<IProfileConsent> ProfileConsents { get; } = new MvxObservableCollection<IProfileConsent>();

        public ProfileConsentsViewModel(
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            IProfileService profileService,
            IPlatformHelperService platformHelperService,
            IProgressHudService progressHudService,
            IErrorHandlingService errorHandlingService,
            INetworkService networkService,
            IUserInteraction userInteraction,
            INavigationFlowService navigationFlowService) :
            base(eventService, navigationService, navigationFlowService)
        {
            _navigationService = navigationService;
            _profileService = profileService;
            _platformHelperService = platformHelperService;
            _progressHudService = progressHudService;
            _errorHandlingService = errorHandlingService;
            _networkService = networkService;
            _userInteraction = userInteraction;

            // CanExecute rejects headers and items without a link, so tapping them runs nothing.
            SelectionChangedCommand = new MvxAsyncCommand<IProfileConsent>(DoSelectionChangedCommand,
                profileConsent => profileConsent is ProfileConsentModel.Item item && !string.IsNullOrEmpty(item.Link));
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            await _progressHudService.ShowAsync();
            // The progress HUD is dismissed once the consents are added, also when that throws.
            try
            {
                await AddConsents();
            }
            finally
            {
                _progressHudService.Dismiss();
            }
        }

        private async Task AddConsents()
        {
            // Partners are fetched before anything is added, so a failed fetch leaves the
            // collection empty.
            IEnumerable<AccountPartner> accountConsents = await _profileService.GetAccountPartners();
            _consents = accountConsents.ToList();

            SettingsProfile profile = _profileService.Profile;

            // Section header texts are uppercased, both the SyvaTro header and each partner name.
            ProfileConsents.Add(new ProfileConsentModel.Header
            {
                Text = Strings.Syvatro.ToUpper()
            });

            // The terms item is always accepted and not editable, and it has a link, so it can be
            // selected.
            ProfileConsentModel.Item syvatroTermsConditionsModel = new ProfileConsentModel.Item(_navigationService, _progressHudService,
                _profileService, _errorHandlingService, _networkService, _userInteraction, ProfileConsents)
            {
                Text = Strings.SyvatroAcceptTermsAndConditions,
                IsEditable = false,
                Accepted = true,
                Link = "https://terms.example/terms",
                Type = ProfileConsentSourceType.Syvatro
            };

            // The marketing item mirrors the profile's AcceptedMarketingConsent and has no link,
            // so SelectionChangedCommand cannot run for it.
            ProfileConsentModel.Item syvatroMarketingModel = new ProfileConsentModel.Item(_navigationService,
                _progressHudService, _profileService, _errorHandlingService, _networkService, _userInteraction, ProfileConsents)
            {
                Text = Strings.SyvatroAcceptMarketing,
                Accepted = profile.AcceptedMarketingConsent,
                Type = ProfileConsentSourceType.Syvatro
            };

            ProfileConsents.Add(syvatroTermsConditionsModel);
            ProfileConsents.Add(syvatroMarketingModel);

            // Each partner adds a header, then one item for every consent the partner defines, in
            // the partner's order; the account's saved consents only supply values.
            foreach (AccountPartner accountPartner in accountConsents)
            {
                ProfileConsents.Add(new ProfileConsentModel.Header
                {
                    Text = accountPartner.Partner.Name.ToUpper()
                });

                ProfileConsents.AddRange(accountPartner.Partner.Consents.Select(item =>
                {
                    // Matches the partner's consent definition to the account's saved answer by
                    // Key; the first match wins, and no match gives null.
                    AccountConsent accountSavedConsent = accountPartner.Consents.FirstOrDefault(c => c.Key == item.Key);

                    ProfileConsentSourceType type = ProfileConsentSourceType.Partner;
                    string sourceName = accountPartner.Partner.Name;
                    string facilityId = string.Empty;
                    // A CoachDataSharing consent is shown as a coach consent. Its source name
                    // comes from the saved answer's ExtraInfo, which is null when nothing is
                    // saved, and the partner Id is used as the facility id. Other kinds keep the
                    // partner name and an empty facility id.
                    if (item.Kind == "CoachDataSharing")
                    {
                        sourceName = accountSavedConsent?.ExtraInfo;
                        type = ProfileConsentSourceType.Coach;
                        facilityId = accountPartner.Partner.Id;
                    }

                    PartnerViewModel.ConsentViewModel consentViewModel =
                        new PartnerViewModel.ConsentViewModel(item, sourceName, _platformHelperService);

                    // Without a saved answer, the ConsentViewModel keeps its own default
                    // acceptance.
                    if (accountSavedConsent != null)
                    {
                        consentViewModel.Accepted = accountSavedConsent.Accepted;
                    }

                    // Key, version, acceptance and update time are read back from the
                    // ConsentViewModel's model, while the text and link come from the view model
                    // itself.
                    AccountConsent accountConsent = consentViewModel.GetConsentModel();
                    // Partner items get the whole collection, unlike the SyvaTro items, so they
                    // can reach their sibling entries.
                    return new ProfileConsentModel.Item(_navigationService, _progressHudService, _profileService,
                        _errorHandlingService, _networkService, _userInteraction, ProfileConsents)
                    {
                        Key = accountConsent.Key,
                        Version = accountConsent.AcceptedVersion,
                        Text = consentViewModel.Description,
                        Accepted = accountConsent.Accepted,
                        Link = consentViewModel.InfoUrl,
                        Updated = accountConsent.Updated,
                        Type = type,
                        FacilityId = facilityId
                    };
                }));
            }
        }

        public string Title => Strings.AcceptedConditionsTitle;

        public IMvxAsyncCommand<IProfileConsent> SelectionChangedCommand { get; }

        /// <summary>
        /// Headers do nothing; items open their detail page through GoToDetail.
        /// </summary>
        private Task DoSelectionChangedCommand(IProfileConsent profileConsent)
        {
            if (profileConsent is ProfileConsentModel.Item item)
            {
                return item.GoToDetail.ExecuteAsync();
            }

            return Task.CompletedTask;
        }
    }
}
