/*
 * Shows the golf portal's handicap page in a web view, pointing Link at the portal base URL plus
 * the my-hcp segment. When a login exists, Initialize records an analytics event and fetches an
 * access token into Token.
 */
using MvvmCross.Navigation;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Player
{
    using Strings = SyvaTro.DrivingRangeApp.Resources.Strings;
    public class PlayerMyHandicapViewModel : BaseWebViewModel
    {
        private readonly ILoginService _loginService;
        private readonly IAnalyticsService _analyticsService;

        public PlayerMyHandicapViewModel(IQuavitoEventService eventService,
                                         IMvxNavigationService navigationService,
                                         ISettingsService settingsService,
                                         ILoginService loginService,
                                         IAnalyticsService analyticsService)
            : base(eventService, navigationService)
        {
            _loginService = loginService;
            _analyticsService = analyticsService;
            // AbsoluteUri is concatenated directly, so the segment lands under the base path only
            // if that URI ends with a slash.
            Link = settingsService.GolfPortalBaseUrl.AbsoluteUri + "my-hcp";
            ViewTitle = Strings.Syvatro_Handicap;
        }

        public override async Task Initialize()
        {
            // Without a login, Token stays null and no analytics event is sent.
            if (_loginService.Login == null)
            {
                return;
            }

            _analyticsService.TrackEvent("MyHCP", new Dictionary<string, string>(), false);

            // ConfigureAwait(false) can assign Token off the calling context, and the
            // auto-property raises no change notification.
            Token = await _loginService.Login.GetToken(CancellationToken.None).ConfigureAwait(false);
        }

        public string Token { get; private set; }
    }
}
