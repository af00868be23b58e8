/*
 * Backs the facility tab: the background image, facility logo, facility name and a bound list of
 * contact methods, all drawn from the site service and the demo service. Initialize subscribes to
 * site connect and disconnect, demo activation and network changes. Each handler starts with
 * Reset, which clears the logo and name and rebuilds the contact list from the current site info.
 * The connect and demo handlers then fill in the logo and name again. The getters combine stored
 * fields with live connection and demo state and fall back to defaults. The logo setter checks
 * absolute URLs with an HTTP health check before storing them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Events.Demo;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using MvvmCross.Navigation;
using SyvaTro.DrivingRangeApp.Models.Events;
using SyvaTro.DrivingRangeApp.Models.Facility;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.AppCore.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.ViewModels.Facility
{
    public class FacilityTabViewModel : BaseViewModel
    {
        private readonly ISiteService _siteService;
        
        private readonly IDemoService _demoService;
        
        private string _backgroundImageUrl;
        private string _facilityName;
        private string _facilityLogo;
        /// <summary>
        /// A single shared instance, used whenever site info is null or has no contact methods. Its
        /// Enabled flag is rewritten each time it is added.
        /// </summary>
        private readonly FacilityContactInfoModel _defaultContactMethod = new FacilityContactInfoModel
        {
            Kind = FacilityContactMethodKind.Website,
            Title = Strings.FacilityTabSyvatroButtonTitle,
            Value = "https://golfmaker.example/products/range",
            TestIdentifier = "FacilityTab_SyvaTroWebButtonID"
        };
        
        /// <summary>
        /// Bound by the view. SetContactMethods clears it and refills it on every call.
        /// </summary>
        public MvxObservableCollection<FacilityContactInfoModel> ContactMethods { get; } = new MvxObservableCollection<FacilityContactInfoModel>();
        
        public FacilityTabViewModel(
            IMvxNavigationService navigationService,
            IQuavitoEventService eventService,
            ISiteService siteService,
            IDemoService demoService)
            : base(eventService, navigationService)
        {
            _siteService = siteService;
            _demoService = demoService;

            // Reset runs in the constructor so the list already holds the default entry or the
            // site's contacts before Initialize runs.
            Reset();
        }

        public override Task Initialize()
        {
            // The connect, demo, network and disconnect handlers all run on the main thread,
            // since they rebuild the bound ContactMethods collection.
            LonglifeEventTokens.Add(EventService.GetEvent<Models.Events.Site.SiteConnectedEvent>().Subscribe(OnSiteConnected, AppCore.Models.EventService.ThreadOption.MainThread));
            LonglifeEventTokens.Add(EventService.GetEvent<Models.Events.Site.SiteDisconnectedEvent>().Subscribe(OnSiteDisconnected, AppCore.Models.EventService.ThreadOption.MainThread));
            LonglifeEventTokens.Add(EventService.GetEvent<DemoModeActivationChangeEvent>().Subscribe(OnDemoModeActivationChanged, AppCore.Models.EventService.ThreadOption.MainThread));
            LonglifeEventTokens.Add(EventService.GetEvent<AvailableNetworksChangedEvent>().Subscribe(OnAvailableNetworksChanged, AppCore.Models.EventService.ThreadOption.MainThread));
            
            return base.Initialize();
        }

        protected override void OnLanguageWillChangeEvent()
        {
            base.OnLanguageWillChangeEvent();
            
            // The name is read again and the contact list is rebuilt so that models made by
            // FacilityContactInfoModel.Create pick up the new language.
            FacilityName = _demoService.FacilityName;

            RaisePropertyChanged(() => Title);
            RaisePropertyChanged(() => ContactHeader);
            
            SetContactMethods(_siteService.SiteInfo);
        }

        private void OnAvailableNetworksChanged(AvailableNetworksChangedEventArgs e)
        {
            // Only a loss of internet while demo mode is not initialized clears the tab. Regaining
            // internet does nothing here.
            if (!e.IsInternetAvailable && !_demoService.Initialized)
            {
                Reset();
            }
        }

        private void OnDemoModeActivationChanged(bool demoModeEnabled)
        {
            // Reset runs first. The demo logo is then chosen by comparing the demo facility name
            // with the two localized demo site names, and any other name leaves no logo.
            Reset();

            var currentFacilityName = _demoService.FacilityName;
            if (currentFacilityName == Strings.DemoDynamicSiteFacilityName)
            {
                // FacilityMode matches these two resource names to report Demo.
                FacilityLogo = "image_demo_dynamic_range";
            }
            else if (currentFacilityName == Strings.DemoFixedSiteFacilityName)
            {
                FacilityLogo = "image_demo_fixed_range";
            }
            else
            {
                FacilityLogo = null;
            }
                 
            FacilityName = _demoService.FacilityName;
        }

        private void OnSiteDisconnected()
        {
            Reset();
        }

        private void OnSiteConnected()
        {
            Reset();
            
            // CourseService can be null. In that case the background keeps its previous value or
            // the blurred fallback.
            if (_siteService.CourseService != null)
            {
                BackgroundImageUrl = _siteService.CourseService.CourseSplashScreenPath;
            }

            if (_demoService.Enabled)
            {
                // When demo mode is on, the demo handler is reused. It resets again and applies
                // the demo logo and name instead of the site's.
                OnDemoModeActivationChanged(_demoService.Initialized);
            }
            else
            {
                // A non-empty site image URL goes through the setter's health check, so it may
                // appear later or be replaced by null. Otherwise the default logo name is used.
                FacilityLogo = !string.IsNullOrEmpty(_siteService.SiteInfo?.FacilityImageUrl)
                    ? _siteService.SiteInfo.FacilityImageUrl
                    : "logo_syvatro_white";
            }

            // These values are computed from connection and demo state rather than stored fields,
            // so they are raised by hand after a connect.
            RaisePropertyChanged(() => ShowContactHeader);
            RaisePropertyChanged(() => IsActive);
            RaisePropertyChanged(() => FacilityLogo);
        }

        private void Reset()
        {
            // Null takes the setter's non-URL branch, so the logo is cleared at once.
            FacilityLogo = null;
            FacilityName = null;
            RaisePropertyChanged(() => FacilityMode);
            
            RaisePropertyChanged(() => ShowContactHeader);
            
            ContactMethods.Clear();
            
            SetContactMethods(_siteService.SiteInfo);
        }
        
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // The setter raises a property change, so the assignment is made on the main thread.
            if (_siteService.CourseService?.CourseSplashScreenPath != null)
            {
                InvokeOnMainThread(() =>
                {
                    BackgroundImageUrl = _siteService.CourseService.CourseSplashScreenPath;
                }); 
                
            }
            
            RaisePropertyChanged(() => ContactMethods);
            RaisePropertyChanged(() => FacilityLogo);
            RaisePropertyChanged(() => FacilityMode);
        }

        private void SetContactMethods(Api.Range.Abstractions.Models.Site siteInfo)
        {
            // Clearing first keeps repeated calls from duplicating entries.
            ContactMethods.Clear();
            
            if (siteInfo == null)
            {
                AddDefaultContactMethod();
                return;
            }

            var contactMethods = siteInfo.ContactMethods;
            if (contactMethods != null && contactMethods.Count > 0)
            {
                // Entries that are null or have a blank Type or Value are skipped. For example,
                // three site methods, one with an empty Value, give two entries. If every entry is
                // skipped the list stays empty and no default is added.
                foreach (var contactMethod in contactMethods
                    .Where(contactMethod => !string.IsNullOrWhiteSpace(contactMethod?.Type) && 
                    !string.IsNullOrWhiteSpace(contactMethod?.Value))
                    .Select(contactMethod => FacilityContactInfoModel.Create(contactMethod, siteInfo.DisplayName, IsActive)))
                    {
                        ContactMethods.Add(contactMethod);
                    }
            }
            else
            {
                AddDefaultContactMethod();
            }
        }

        private void AddDefaultContactMethod()
        {
            // The shared instance is refreshed with the current IsActive before being added.
            _defaultContactMethod.Enabled = IsActive;
            ContactMethods.Add(_defaultContactMethod);
        }
        
        public string BackgroundImageUrl
        {
            // An unset or whitespace URL falls back to the bundled "bg_blurred" image.
            get => !string.IsNullOrWhiteSpace(_backgroundImageUrl)
                ? _backgroundImageUrl
                : "bg_blurred";
            set => SetProperty(ref _backgroundImageUrl, value);
        }

        public string FacilityLogo
        {
            get
            {
                // The stored logo is returned only while the site is connected and demo mode is
                // either off or initialized. For example, demo enabled but not initialized gives
                // the default logo.
                if (!string.IsNullOrEmpty(_facilityLogo) 
                    && (!_demoService.Enabled || _demoService.Initialized) 
                    && _siteService.IsConnected)
                {
                    return _facilityLogo;
                }
                return "logo_syvatro_white";
            }
            private set
            {
                // For a well-formed absolute URL, the value is stored only when the health check
                // finishes: the URL if the check passed, null if it failed. Until then the old
                // value stays. Resource names and null are stored at once.
                if (!string.IsNullOrWhiteSpace(value) && Uri.IsWellFormedUriString(value, UriKind.Absolute))
                {
                    var healthCheck = HttpClientHelper.HealthCheckAsync(value, 10).GetAwaiter();
                    healthCheck.OnCompleted(() =>
                    {
                        var isOk = healthCheck.GetResult();

                        SetProperty(ref _facilityLogo, isOk ? value : null);
                    });
                }
                else 
                {
                    SetProperty(ref _facilityLogo, value);
                }
            }
        }

        public string FacilityName
        {
            // The name is shown only while the demo service is initialized. Otherwise the getter
            // returns an empty string.
            get => _demoService.Initialized ? _facilityName : string.Empty;
            private set => SetProperty(ref _facilityName, value);
        }
        
        public string FacilityMode 
        {
            get
            {
                // Works from the effective logo: the default or empty logo gives Static, the two
                // demo images give Demo, and anything else, such as a checked site URL, gives
                // Real.
                if (string.IsNullOrWhiteSpace(FacilityLogo) || FacilityLogo == "logo_syvatro_white")
                {
                    return FacilityModeEnum.Static.ToString();
                }
                
                if(FacilityLogo == "image_demo_dynamic_range" || FacilityLogo == "image_demo_fixed_range")
                {
                    return FacilityModeEnum.Demo.ToString();
                }
                
                return FacilityModeEnum.Real.ToString();
            }
        }
        
        /// <summary>
        /// True when demo mode is neither enabled nor initialized, or when the site is connected
        /// and initialized with demo off. Demo enabled always gives false.
        /// </summary>
        public bool IsActive => (!_demoService.Enabled && !_demoService.Initialized) ||
                                (_siteService.IsConnected && _siteService.IsInitialized && !_demoService.Enabled);
        
        /// <summary>
        /// The header shows when a site is connected, or when demo mode is both enabled and
        /// initialized.
        /// </summary>
        public bool ShowContactHeader => _siteService.IsConnected || (_demoService.Enabled && _demoService.Initialized);
        public string Title => Strings.FacilityTabViewTitle;
        public string ContactHeader => Strings.FacilityContactHeaderText;

        //Test identifiers

        public string TitleTestIdentifier => "FacilityTab_TitleID";

        public string FacilityLogoTestIdentifier => "FacilityTab_FacilityLogoImageID";
        
        public string FacilityNameTestIdentifier => "FacilityTab_DemoFacilityNameID";
    }
}
