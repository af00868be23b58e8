/*
 * Counts a user as signed in only when a login exists, that login is not a temporary
 * authentication login, and the settings do not mark the account as temporary. Failing any one of
 * these three yields false.
 */
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.Api.Range.Authentication;

namespace SyvaTro.DrivingRangeApp.UseCases
{
    public class IsUserSignedInUseCase
    {
        private readonly ILoginService _loginService;
        private readonly ISettingsService _settingsService;

        public IsUserSignedInUseCase(ILoginService loginService, ISettingsService settingsService)
        {
            _loginService = loginService;
            _settingsService = settingsService;
        }

        public bool Run()
        {
            var login = _loginService.Login;

            return login != null &&
                   !(login is TempAuthenticationLogin) &&
                   !_settingsService.TemporaryAccount;
        }
    }
}
