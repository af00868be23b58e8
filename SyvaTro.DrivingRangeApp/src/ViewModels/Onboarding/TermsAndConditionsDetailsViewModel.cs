/*
 * Shows a terms, privacy or consent page in a web view and records the user's acceptance. Prepare
 * picks the title and link for the requested page and decides whether the accept button is
 * visible. When raw HTML with a head tag is supplied, Prepare also injects a font and padding
 * stylesheet into it. The accept command publishes an acceptance event that depends on the page,
 * then closes the screen.
 */
using System.Linq.Expressions;
using MvvmCross.Commands;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Events.TermsAndConditions;
using SyvaTro.DrivingRangeApp.Models.TermsAndConditions;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using MvvmCross.Navigation;
using Newtonsoft.Json;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding
{
    public class TermsAndConditionsDetailsViewModel : BaseWebViewModel<TermsAndConditionsDetailsParameter>

    {
        private string _htmlSource;
        private TermsAndConditionsDetailsParameterPage _page;
        private bool _isButtonVisible;

        public TermsAndConditionsDetailsViewModel(
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService) : base(eventService, navigationService)
        {
            IsLoading = true;
        }

        public override void Prepare(TermsAndConditionsDetailsParameter parameter)
        {
            // The onboarding and settings variants share the same titles and links. Only Consent
            // takes them from the parameter, and it falls back to the terms title when no title is
            // given. A page that matches no branch leaves ViewTitle and Link unchanged.
            if (parameter.Page == TermsAndConditionsDetailsParameterPage.TermsAndConditions)
            {
                ViewTitle = Strings.TermsAndConditionsDetails_TermsAndConditionsTitle;
                Link = "https://mysyvatro.com/terms";
            }
            else if (parameter.Page == TermsAndConditionsDetailsParameterPage.CreateProfile)
            {
                ViewTitle = Strings.TermsAndConditionsDetails_PrivacyNoticeTitle;
                Link = "https://mysyvatro.com/privacy";
            }
            else if (parameter.Page == TermsAndConditionsDetailsParameterPage.SettingsTermsAndConditions)
            {
                ViewTitle = Strings.TermsAndConditionsDetails_TermsAndConditionsTitle;
                Link = "https://mysyvatro.com/terms";
            }
            else if (parameter.Page == TermsAndConditionsDetailsParameterPage.SettingsPrivacyNotice)
            {
                ViewTitle = Strings.TermsAndConditionsDetails_PrivacyNoticeTitle;
                Link = "https://mysyvatro.com/privacy";
            }
            else if (parameter.Page == TermsAndConditionsDetailsParameterPage.Consent)
            {
                ViewTitle =  parameter.Title ?? Strings.TermsAndConditionsDetails_TermsAndConditionsTitle;
                Link = parameter.Link;
            }

            Page = parameter.Page;

            // Only the CreateProfile page shows the read-and-understood button.
            IsButtonVisible = Page == TermsAndConditionsDetailsParameterPage.CreateProfile;

            // HTML without an ordinal, case-sensitive "<head>" match is ignored, and HtmlSource
            // then stays unset.
            if (!string.IsNullOrWhiteSpace(parameter.HtmlSource) && parameter.HtmlSource.Contains("<head>"))
            {
                // The page that shows the button gets 150px of bottom padding; every other page
                // gets 40px.
                var paddingBottom = Page == TermsAndConditionsDetailsParameterPage.CreateProfile ? "150px" : "40px";
                var style = $@"<meta http-equiv=""Content-Type"" content=""text/html; charset=UTF-8""/>
                    <style>
                        @font-face {{
                            font-family: Lato;
                            url('Lato-Regular.ttf') format('truetype');
                        }}

                        @font-face {{
                            font-family: Oswald;
                            url('Oswald-Medium.ttf') format('truetype');
                        }}

                        body{{
                            font-family: 'Lato', sans-serif;
                            padding-top: 20px;
                            padding-left: 40px;
                            padding-right: 40px;
                            padding-bottom: {paddingBottom};
                        }}

                        h1, h2, h3, h4, h5, h6 {{
                            font-family: 'Oswald', sans-serif;
                        }}

                        p{{
                            font-family: 'Lato', sans-serif;
                        }}
                    </style>";
                // Inserts the style block right after the first "<head>", so "<html><head><title>"
                // becomes "<html><head>", then the style, then "<title>". This places the injected
                // rules ahead of the document's own head content.
                HtmlSource = parameter.HtmlSource.Insert(parameter.HtmlSource.IndexOf("<head>", System.StringComparison.Ordinal) + "<head>".Length, style);
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Raises IsLoading again once the view has appeared, so bindings made after
            // construction pick up the value set in the constructor.
            RaisePropertyChanged(() => IsLoading);
        }

        /// <summary>
        /// CreateProfile publishes PrivacyNoticeAcceptedEvent, and every other page publishes
        /// TermsAndConditionsAcceptedEvent, before the screen closes; the close is not awaited.
        /// </summary>
        public IMvxCommand ReadAndUnderstoodCommand => new MvxCommand(() =>
        {
            if (Page == TermsAndConditionsDetailsParameterPage.CreateProfile)
            {
                EventService.GetEvent<PrivacyNoticeAcceptedEvent>().Publish();
            }
            else
            {
                EventService.GetEvent<TermsAndConditionsAcceptedEvent>().Publish();
            }
            NavigationService.Close(this);
        });

        /// <summary>
        /// Set only in Prepare; the private setter raises the change on every assignment, with no
        /// equality check.
        /// </summary>
        public string HtmlSource
        {
            get => _htmlSource;
            private set
            {
                _htmlSource = value;
                RaisePropertyChanged(() => HtmlSource);
            }
        }

        public TermsAndConditionsDetailsParameterPage Page
        {
            get => _page;
            private set
            {
                _page = value;
                RaisePropertyChanged(() => Page);
            }
        }

        public bool IsButtonVisible
        {
            get => _isButtonVisible;
            set => SetProperty(ref _isButtonVisible, value);
        }
    }
}
