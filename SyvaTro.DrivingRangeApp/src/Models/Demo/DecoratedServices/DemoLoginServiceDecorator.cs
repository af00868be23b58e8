/*
 * Wraps an injected ILoginService and routes calls by the shared demo switch. The switch is
 * resolved only on first use. In demo mode, initialization, logout and token updates do nothing. A
 * temporary token builds a local login through a container factory, writes its token and account
 * id to settings and publishes a login-changing event. Registration and interactive sign-in always
 * go to the wrapped service. The demo login is cleared when demo mode is switched off.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient.Browser;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Models.Events;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.Demo.DecoratedServices
{
    public class DemoLoginServiceDecorator : ILoginService
    {
        private readonly ILoginService _decoratedService;
        private readonly IQuavitoEventService _eventService;
        private readonly ISettingsService _settingsService;
        private IDemoService? _demoService;

        /// <summary>
        /// The demo service is resolved on first access instead of in the constructor, so it only
        /// needs to be registered before the first call. The null check keeps the EnabledChanged
        /// handler from being attached more than once.
        /// </summary>
        private IDemoService DemoService
        {
            get
            {
                if (_demoService != null) return _demoService;

                _demoService = MvvmCross.Mvx.IoCProvider.Resolve<IDemoService>();
                _demoService.EnabledChanged += DemoServiceOnEnabledChanged;
                return _demoService;
            }
        }

        /// <summary>
        /// The login built from a temporary token in demo mode. It is null until
        /// SetupTemporaryToken runs and again after demo mode is switched off.
        /// </summary>
        private ILogin? _login;

        public DemoLoginServiceDecorator(ILoginService decoratedService, IQuavitoEventService eventService, ISettingsService settingsService)
        {
            _decoratedService = decoratedService;
            _eventService = eventService;
            _settingsService = settingsService;
            Reset();
        }

        private void Reset()
        {
            _login = null;
        }

        private void DemoServiceOnEnabledChanged(object sender, bool enabled)
        {
            if (enabled) return;
            Reset();
        }
        
        public ILogin? Login => DemoService.Enabled ? _login : _decoratedService.Login;
        
        public Task InitializeAsync()
        {
            if (DemoService.Enabled) return Task.CompletedTask;
            return _decoratedService.InitializeAsync();
        }
        
        public Task<SignInResult> RegisterAsync(IBrowser browser, CancellationToken cancellationToken)
        {
            return _decoratedService.RegisterAsync(browser, cancellationToken);
        }

        public Task<SignInResult> SignInAsync(IBrowser browser, CancellationToken cancellationToken = new())
        {
            return _decoratedService.SignInAsync(browser, cancellationToken);
        }

        public async Task SetupTemporaryToken(TemporaryToken tempToken)
        {
            if (DemoService.Enabled)
            {
                // The factory delegate is resolved from the container on each call and turns the
                // temporary token into a demo login.
                var factory = MvvmCross.Mvx.IoCProvider.Resolve<TempAuthenticationLoginFactory.Create>();
                _login = factory(tempToken);

                // The access token is saved with a null second argument and the account id is set
                // before the event is published, so subscribers read the new values.
                await _settingsService.SetAccessTokens(tempToken.AccessToken, null);
                
                _settingsService.AccountId = tempToken.AccountId;
                
                _eventService.GetEvent<LoginChangingEvent>().Publish();
                return;
            }
            // Outside demo mode the wrapped service does all of the token setup.
            await _decoratedService.SetupTemporaryToken(tempToken).ConfigureAwait(false);
        }

        public void Logout(bool publish = true)
        {
            // Logout is ignored in demo mode, so the demo login stays in place until demo mode is
            // switched off.
            if (DemoService.Enabled) return;
            _decoratedService.Logout(publish);
        }

        public Task<bool> UpdateToken(string? token, string? refreshToken, DateTimeOffset tokenExpiration, ILogin login, CancellationToken cancellationToken = new CancellationToken())
        {
            if (!DemoService.Enabled)
            {
                return _decoratedService.UpdateToken(token, refreshToken, tokenExpiration, login, cancellationToken);
            }
            // Demo mode reports a successful update without storing the token or using the
            // expiration time.
            return Task.FromResult(true);
        }

        public Task LogoutAndSetupTemporaryToken(CancellationToken cancellationToken = new CancellationToken())
        {
            if (!DemoService.Enabled)
            {
                return _decoratedService.LogoutAndSetupTemporaryToken(cancellationToken);
            }
            return Task.CompletedTask;
        }
    }
}
