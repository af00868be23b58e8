/*
 * Shows the site welcome splash while the site service connects, then moves on in the onboarding
 * flow. Initialize fills the bindable texts and images from site and course data, including a
 * sponsor logo URL tagged with the site Id and a site-specific German greeting. On first
 * appearance it starts the site service with a 30 second limit and mirrors the service's progress
 * events into Progress. Success continues the flow, and failure navigates to the connect screen.
 * DoCloseCommand sets a closing flag and cancels the token, so an initialization aborted by
 * closing is only traced, not treated as a failure.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.TermsAndConditions;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using MvvmCross.Navigation;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Events.TermsAndConditions;
using SyvaTro.DrivingRangeApp.Models.Bays;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding
{
    public class WelcomeViewModel : BaseActivityFlowViewModel
    {
        private readonly ILogger<WelcomeViewModel> _logger;
        private readonly ISiteService _siteService;
        private readonly ICourseService _courseService;
        private readonly ILanguageService _languageService;
        private string _background;
        private float _progress;
        private string _welcomeText;
        private string _siteName;
        private string _sponsoredByImage;
        private CancellationTokenSource _cancellationTokenSource;
        private bool _isClosing;

        public override bool ShowDemoButtons => false;

        public WelcomeViewModel(
            ILogger<WelcomeViewModel> logger,
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            INavigationFlowService navigationFlowService,
            ISiteService siteService,
            ILanguageService languageService) : base(eventService, navigationService, navigationFlowService)
        {
            _siteService = siteService;
            _courseService = siteService.CourseService;
            _logger = logger;
            _languageService = languageService;
            // Subscribed for the view model's lifetime and removed in ViewDestroy, so the service
            // stops holding a handler for a destroyed screen.
            _siteService.ProgressChanged += ProgressChanged;
        }

        private async Task OnSiteConnected()
        {
            _logger.LogTrace(nameof(OnSiteConnected));
            // Forces the bar to full even if the last progress event reported less.
            Progress = 100;

            // Hack to make sure the swipe image is fully visible on screen before showing the overlay
            await Task.Delay(200);

            // OnboardingParameters may be null; it is passed to Continue either way, with
            // ShowAnimated set only when present.
            if (OnboardingParameters != null)
            {
                OnboardingParameters.ShowAnimated = true;
            }
            await NavigationFlowService.Continue(OnboardingParameters);
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            Background = _courseService.CourseSplashScreenPath;

            // Requires both a non-empty URL and HasSponsorLogo; otherwise SponsoredByImage stays
            // empty.
            if (!string.IsNullOrEmpty(_siteService.SiteInfo?.SponsorImageUrl) && _siteService.HasSponsorLogo)
            {
                var urlBuilder = new UriBuilder(_siteService.SiteInfo.SponsorImageUrl);
                var query = System.Web.HttpUtility.ParseQueryString(urlBuilder.Query);
                // Adds or replaces a v query parameter with the site Id and keeps the other
                // parameters, so a query of size=2 becomes size=2&v= followed by the Id.
                query["v"] = _siteService.SiteInfo.Id;
                urlBuilder.Query = query.ToString();

                SponsoredByImage = urlBuilder.ToString();
            }

            WelcomeToText = Strings.WelcomeViewWelcomeToText;

            // A missing or empty display name leaves SiteName at its empty default.
            var siteNameToUse = _siteService.SiteInfo?.DisplayName;
            if (!string.IsNullOrEmpty(siteNameToUse))
            {
                SiteName = siteNameToUse;
            }

            // For the de-DE language only, the four listed site Ids replace the resource text with
            // a fixed greeting; any other Id keeps the resource string.
            if ( _languageService.CurrentSelectedLanguage.LanguageCode == "de-DE")
            {
                switch(_siteService.SiteInfo?.Id)
                {
                    case "e8c9a4e6-fd80-4304-baa3-a369113ed2b7":
                    case "cbf84d19-3158-48fd-9004-d574578931a7":
                        WelcomeToText = "Willkommen im";
                        break;
                    case "538073f9-bb65-44aa-ac3f-92cb3f126ff9":
                        WelcomeToText = "Willkommen in der";
                        break;
                    case "76cd4d0f-3cb1-4b5d-9ede-96fe545b52b6":
                        WelcomeToText = "Herzlich willkommen im";
                        break;

                }
            }

            _logger.LogTrace(nameof(Initialize) + ". SiteName: {SiteName}, WelcomeToText: {WelcomeToText}, Background: {Background}, SponsorByImage: {SponsorByImage}",
                SiteName, WelcomeToText, Background, SponsoredByImage);
        }

        protected override async void ViewAppearingInitially()
        {
            base.ViewAppearingInitially();
            _logger.LogTrace("Showing WelcomeViewModel");

            // The limit is applied twice: the token source cancels itself after 30 seconds, and
            // TimeoutAfter receives the same span as 30000 ms along with that token.
            const int timeout = 30;
            try
            {
                //start site service async
                var timeoutSpan = TimeSpan.FromSeconds(timeout);
                _cancellationTokenSource = new CancellationTokenSource(timeoutSpan);

                await _siteService.InitializeAsync(_cancellationTokenSource.Token)
                    .TimeoutAfter((int)timeoutSpan.TotalMilliseconds, _cancellationTokenSource.Token);
                // Runs inside the try, so an exception while navigating onward is handled by the
                // same catch clauses as a failed connection.
                await OnSiteConnected();
            }
            catch (Exception e) when (_isClosing)
            {
                _logger.LogTrace(e, "SiteService InitializeAsync cancelled because the screen was closed");
            }
            catch (Exception e)
            {
                _logger.LogError(e, "SiteService InitializeAsync failed");
                await OnSiteInitializationFailed();
            }


        }

        protected override Task DoCloseCommand()
        {
            _logger.LogTrace("Closing WelcomeViewModel");

            // The flag is set before Cancel so the exception filter in ViewAppearingInitially
            // already sees it when the cancellation surfaces.
            _isClosing = true;
            // Null-conditional because the screen can be closed before ViewAppearingInitially has
            // created the token source.
            _cancellationTokenSource?.Cancel();

            return base.DoCloseCommand();
        }

        private async Task OnSiteInitializationFailed()
        {
            if (OnboardingParameters != null)
            {
                // Marks the failure on the shared parameters and turns off animation before they
                // are handed to the connect screen; when the parameters are null, the navigation
                // still happens with null.
                OnboardingParameters.SiteInitializationFailed = true;
                OnboardingParameters.ShowAnimated = false;
            }

            _logger.LogWarning("OnSiteInitializationFailed. Navigating to ConnectViewModel");
            await NavigationService.Navigate<ConnectViewModel, ActivityOnboardingParameters>(OnboardingParameters);
        }

        private void ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            Progress = e.ProgressPercentage;
        }

        public string Background
        {
            get => _background ?? string.Empty;
            set => SetProperty(ref _background, value);
        }

        public float Progress
        {
            get => _progress;
            private set => SetProperty(ref _progress, value);
        }

        public string SponsoredByText => Strings.WelcomeViewSponsoredByText;

        public string WelcomeToText
        {
            get => _welcomeText ?? string.Empty;
            // The private setters upper-case values with the current culture before storing them,
            // so WelcomeToText and SiteName always read in capitals, and the getters return an
            // empty string instead of null.
            private set => SetProperty(ref _welcomeText, value.ToUpper());
        }

        public string SiteName
        {
            get => _siteName ?? string.Empty;
            private set => SetProperty(ref _siteName, value.ToUpper());
        }

        public string SponsoredByImage
        {
            get => _sponsoredByImage ?? string.Empty;
            private set => SetProperty(ref _sponsoredByImage, value);
        }

        public string WelcomeToTestIdentifier => "Welcome_WelcomeToLabelId";

        public override void ViewDestroy(bool viewFinishing = true)
        {
            _siteService.ProgressChanged -= ProgressChanged;
            base.ViewDestroy(viewFinishing);
        }
    }
}
