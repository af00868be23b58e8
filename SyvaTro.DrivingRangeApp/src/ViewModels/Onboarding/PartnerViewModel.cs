/*
 * Drives the onboarding step that presents the site's first partner and its consents. The two
 * buttons change text and action across three states: consents already accepted after returning
 * from sign-up, consent list shown, or the initial offer. Initialize wraps each partner consent in
 * a ConsentViewModel and listens for its Accepted changes, which recompute
 * AllMandatoryConsentsAccepted and AnyConsentAccepted and, through them, the button texts.
 * PositiveCommand and NegativeCommand branch on the same states as the text getters, and each path
 * ends in NavigationFlowService.Continue with the shared OnboardingParameters, opens InfoUrl, or
 * stays on the view. Without a profile the user is sent to sign up, and ViewAppeared then asks the
 * profile service whether the mandatory consents are accepted.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Facility;
using SyvaTro.AppCore.Extensions;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using MvvmCross.Navigation;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding
{
    public class PartnerViewModel : BaseActivityFlowViewModel
    {
        private readonly ISiteService _siteService;
        private readonly IPlatformHelperService _platformHelperService;
        private readonly IProfileService _profileService;
        private readonly IErrorHandlingService _errorHandlingService;
        private readonly IProgressHudService _progressHudService;
        private readonly IPartnerInfoStoreService _partnerInfoStoreService;
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Set from the first of the site's partners in Initialize; every partner-backed getter and
        /// both button texts read it.
        /// </summary>
        private Partner _partner;
        private bool _showConsents;
        /// <summary>
        /// Set only in ViewAppeared from the profile service's answer after sign-up; when true it
        /// takes priority over ShowConsents in both button texts and both commands.
        /// </summary>
        private bool _hasAcceptedConsents;
        private bool _anyConsentsAccepted;
        private bool _allMandatoryConsentsAccepted;
        /// <summary>
        /// Set when the user is sent to sign up; ViewAppeared does nothing until it is true.
        /// </summary>
        private bool _wasRedirectedToCreateProfile;

        public PartnerViewModel(
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            INavigationFlowService navigationFlowService,
            ISiteService siteService,
            IPlatformHelperService platformHelperService,
            IProfileService profileService,
            IErrorHandlingService errorHandlingService,
            IProgressHudService progressHudService,
            IPartnerInfoStoreService partnerInfoStoreService,
            ISettingsService settingsService) : base(eventService, navigationService, navigationFlowService)
        {
            _siteService = siteService;
            _platformHelperService = platformHelperService;
            _profileService = profileService;
            _errorHandlingService = errorHandlingService;
            _progressHudService = progressHudService;
            _partnerInfoStoreService = partnerInfoStoreService;
            _settingsService = settingsService;

            InfoCommand = new MvxAsyncCommand(DoInfoCommand);
            PositiveCommand = new MvxAsyncCommand(DoPositiveCommand);
            NegativeCommand = new MvvmCross.Commands.MvxAsyncCommand(DoNegativeCommand);
            CreateProfileCommand = new MvxAsyncCommand(DoCreateProfileCommand);
        }
        public override async Task Initialize()
        {
            await base.Initialize();

            // Only the first partner is used; any further partners in the site's list are not
            // shown by this view.
            _partner = _siteService.Partners.FirstOrDefault();
            Consents = _partner.Consents.Select(c =>
            {
                var cvm = new ConsentViewModel(c, _partner.Name, _platformHelperService);
                cvm.PropertyChanged += OnConsentViewModelPropertyChanged;
                return cvm;
            }).ToList();

            //assume that no consents is given
            var mandatoryConsents = Consents.Where(c => c.Mandatory).ToArray();
            // Every ConsentViewModel starts with Accepted false, so this is true only when there
            // are no mandatory consents; two mandatory consents, for example, give false until
            // both are ticked.
            AllMandatoryConsentsAccepted = !mandatoryConsents.Any();

            // The partner-backed properties are raised here because their values only exist once
            // _partner has been set above.
            RaisePropertyChanged(() => Consents);
            RaisePropertyChanged(() => Background);
            RaisePropertyChanged(() => LogoUrl);
            RaisePropertyChanged(() => Name);
            RaisePropertyChanged(() => InfoImagePhoneUrl);
            RaisePropertyChanged(() => InfoImageTabletUrl);
        }

        void OnConsentViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ConsentViewModel.Accepted))
            {
                var mandatoryConsents = Consents.Where(c => c.Mandatory).ToArray();

                // With no mandatory consents the flag keeps the true set in Initialize, so
                // confirming the list is never blocked.
                if (mandatoryConsents.Any())
                {
                    AllMandatoryConsentsAccepted = mandatoryConsents.All(c => c.Accepted);
                }

                // Goes through the AnyConsentAccepted setter, which refreshes PositiveButtonText:
                // Accept when at least one consent is ticked, Continue otherwise.
                AnyConsentAccepted = Consents.Any(c => c.Accepted);
            }
        }

        private Task DoInfoCommand() => _platformHelperService.OpenUrl(InfoUrl);

        /// <summary>
        /// Opens the sign-up page; the check for a new profile runs when this view appears again,
        /// see ViewAppeared.
        /// </summary>
        private Task DoCreateProfileCommand()
        {
            _wasRedirectedToCreateProfile = true;
            // Opens login in register mode; when the user returns, ViewAppeared sees the flag set
            // above.
            return NavigationService.Navigate<LoginViewModel, LoginViewModel.InitializeParameters>(new LoginViewModel.InitializeParameters(OidcType.Register));
        }

        public string Background => _siteService.CourseService.CourseSplashScreenPath;
        public string LogoUrl => _partner.LogoUrl;
        public string Name => _partner.Name;
        public string InfoImagePhoneUrl => _partner.InfoImagePhoneUrl;
        public string InfoImageTabletUrl => _partner.InfoImageTabletUrl;
        public string InfoUrl => _partner.InfoUrl;
        public bool ShowConsents
        {
            get => _showConsents;
            set
            {
                // SetProperty returns true only on a real change, so both button texts are
                // re-raised only when the list is actually opened or closed.
                if (SetProperty(ref _showConsents, value))
                {
                    RaisePropertyChanged(() => NegativeButtonText);
                    RaisePropertyChanged(() => PositiveButtonText);
                }
            }
        }

        public List<ConsentViewModel> Consents { get; private set; }

        public bool AllMandatoryConsentsAccepted
        {
            get => _allMandatoryConsentsAccepted;
            private set => SetProperty(ref _allMandatoryConsentsAccepted, value);
        }

        public bool AnyConsentAccepted
        {
            get => _anyConsentsAccepted;
            private set
            {
                if (SetProperty(ref _anyConsentsAccepted, value))
                    RaisePropertyChanged(() => PositiveButtonText);
            }
        }

        public IMvxAsyncCommand PositiveCommand { get; }
        public IMvxAsyncCommand NegativeCommand { get; }
        public IMvxAsyncCommand CreateProfileCommand { get; }
        public IMvxAsyncCommand InfoCommand { get; }

        /// <summary>
        /// Checks run in the same order as DoNegativeCommand: after accepted consents it names the
        /// partner's site (opened from InfoUrl), with the list open it cancels back, otherwise it
        /// declines.
        /// </summary>
        public string NegativeButtonText
        {
            get
            {
                if (_hasAcceptedConsents)
                {
                    return Strings.Partner_GoTo.TranslateFormat("partnerName", _partner.Name.ToUpperInvariant());
                }

                if (ShowConsents)
                {
                    return Strings.Cancel.ToUpper();
                }

                return Strings.Partner_NoThanks;
            }
        }

        /// <summary>
        /// Mirrors DoPositiveCommand; in the initial state the text depends on whether a profile
        /// exists, because without one the button leads to sign-up.
        /// </summary>
        public string PositiveButtonText
        {
            get
            {
                if (_hasAcceptedConsents)
                {
                    return Strings.Partner_Continue;
                }

                if (ShowConsents)
                {
                    if (AnyConsentAccepted)
                    {
                        return Strings.Partner_Accept;
                    }
                    return Strings.Continue;
                }

                if (_profileService.Profile != null)
                {
                    return Strings.Partner_YesPlease;
                }

                return Strings.Partner_CreateProfile;
            }
        }

        public string Description => Strings.Consent_Description;

        private Task DoNegativeCommand()
        {
            if (_hasAcceptedConsents)
            {
                return DoInfoCommand();
            }
            if (ShowConsents)
            {
                ShowConsents = false;
                return Task.CompletedTask;
            }
            if (_profileService.Profile != null)
            {
                //Profile is set and user presses "No thanks", which means nothing will ever be marked as shown
                _partnerInfoStoreService.CreateOrUpdateAndSave(_partner, false);
            }

            // Declining still goes through DoAcceptAndContinue, so with a profile the consents are
            // sent with their current Accepted flags, which keep any ticks made before a cancel,
            // and the flow moves on.
            return DoAcceptAndContinue();
        }

        async Task DoAcceptAndContinue()
        {
            // The loading HUD and the server call are used only when a profile exists; without one
            // the step is only marked shown in OnboardingParameters.
            var showsProgress = _profileService.Profile != null;
            try
            {
                if (showsProgress)
                {
                    await _progressHudService.ShowAsync(Strings.LoadingView_LoadingText);
                    await _profileService.AcceptConsents(Consents.Select(c => c.GetConsentModel()));
                }
                else
                {
                    OnboardingParameters.PartnerHasShown = true;
                }

                _settingsService.IsNewUser = false;
                await NavigationFlowService.Continue(OnboardingParameters);
            }
            catch(Exception ex)
            {
                if (showsProgress)
                {
                    _progressHudService.Dismiss();
                }
                // The error is reported against IProfileService.AcceptConsents, and the flow does
                // not continue on this path.
                await _errorHandlingService.NotifyUserAsync(ex, typeof(IProfileService), true, nameof(_profileService.AcceptConsents));
            }

            if (showsProgress)
            {
                _progressHudService.Dismiss();
            }                    
        }

        private async Task DoPositiveCommand()
        {
            // After sign-up with consents already accepted, the positive button only continues;
            // the partner record is saved with true only when a profile is loaded.
            if (_hasAcceptedConsents)
            {
                _settingsService.IsNewUser = false;
                if (_profileService.Profile != null)
                {
                    _partnerInfoStoreService.CreateOrUpdateAndSave(_partner, true);
                }
                await NavigationFlowService.Continue(OnboardingParameters);
                return;
            }
            // No profile: the player is sent to create one first.
            if (_profileService.Profile == null)
            {
                await DoCreateProfileCommand();
                return;
            }
            if (ShowConsents)
            {
                // With the list open, continuing needs every mandatory consent ticked; otherwise
                // the tap does nothing and the list stays open.
                if (AllMandatoryConsentsAccepted)
                {
                    _settingsService.IsNewUser = false;
                    await DoAcceptAndContinue();
                    _progressHudService.Dismiss();
                    return;
                }
                if (!AllMandatoryConsentsAccepted)
                {                    
                    return;
                }
            }
            if (!ShowConsents)
            {
                // With a profile, the first tap only opens the consent list; the setter refreshes
                // both button texts.
                ShowConsents = true;
                return;
            }

            //should never hit here, but...
            _settingsService.IsNewUser = false;
            await NavigationFlowService.Continue(OnboardingParameters);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Only runs after DoCreateProfileCommand sent the user to sign up; other appearances
            // of the view skip the check.
            if (!_wasRedirectedToCreateProfile)
            {
                return;
            }

            // The check runs on a thread-pool task, so ViewAppeared returns without waiting for
            // it; the finally block dismisses the HUD even if the profile call throws.
            System.Threading.Tasks.Task.Run(async () =>
            {
                await _progressHudService.ShowAsync(Strings.LoadingView_LoadingText);
                try
                {
                    var partnerId = string.Empty;

                    // PartnerId wins when non-empty; a partner with an empty PartnerId and Id "x"
                    // is looked up by "x".
                    if (!string.IsNullOrEmpty(_partner.PartnerId))
                    {
                        partnerId = _partner.PartnerId;
                    }
                    else
                    {
                        partnerId = _partner.Id;
                    }

                    _hasAcceptedConsents = await _profileService.HasAcceptedMandatoryConsents(partnerId)
                        .ConfigureAwait(false);
                    RaisePropertyChanged(() => NegativeButtonText);
                    RaisePropertyChanged(() => PositiveButtonText);

                    // If sign-up produced a profile that has not accepted the mandatory consents,
                    // the partner is saved with false, marked shown, and the flow moves on without
                    // opening the consent list.
                    if (_wasRedirectedToCreateProfile && !_hasAcceptedConsents && _profileService.Profile != null)
                    {
                        _partnerInfoStoreService.CreateOrUpdateAndSave(_partner, false);
                        OnboardingParameters.PartnerHasShown = true;
                        await NavigationFlowService.Continue(OnboardingParameters);
                    }
                }
                finally
                {
                    _progressHudService.Dismiss();
                }

            });
        }

        /// <summary>
        /// Wraps one facility consent with a user-editable Accepted flag; PartnerViewModel
        /// subscribes to its PropertyChanged to track acceptance.
        /// </summary>
        public class ConsentViewModel : MvxNotifyPropertyChanged
        {
            private readonly FacilityConsent _consent;
            private readonly string _partnerName;
            private bool _accepted;

            public ConsentViewModel(FacilityConsent consent, string partnerName, IPlatformHelperService platformHelperService)
            {
                _consent = consent;
                _partnerName = partnerName;
                ShowConsentInfo = new MvxAsyncCommand(() => platformHelperService.OpenUrl(InfoUrl));
            }

            public bool Accepted
            {
                get => _accepted;
                set => SetProperty(ref _accepted, value);
            }

            public bool Mandatory => _consent.IsMandatory;
            public string InfoUrl => _consent.InfoUrl;
            /// <summary>
            /// Maps the consent's Kind string to localized text with the partner name inserted;
            /// CoachDataSharing puts it in a coachname placeholder, and any other kind yields an
            /// empty string.
            /// </summary>
            public string Description
            {
                get
                {
                    if (_consent.Kind == "Marketing")
                    {
                        return Strings.Consent_Kind_Marketing.TranslateFormat("partnerName", _partnerName);
                    }
                    if (_consent.Kind == "TermsAndConditions")
                    {
                        return Strings.Consent_Kind_TermsAndConditions.TranslateFormat("partnerName", _partnerName);
                    }
                    if (_consent.Kind == "CoachDataSharing")
                    {
                        return Strings.Coach_Consent.TranslateFormat("coachname", _partnerName);
                    }

                    return string.Empty;
                }
            }

            public IMvxAsyncCommand ShowConsentInfo { get; }

            /// <summary>
            /// Carries the current Accepted value into the account model; DoAcceptAndContinue sends
            /// one of these per consent.
            /// </summary>
            public AccountConsent GetConsentModel() => _consent.ToAccountConsent(Accepted);
        }
    }


}
