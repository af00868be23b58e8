/*
 * Wraps a real CloudLogin, which it builds itself, and checks the shared demo switch on each
 * account call. When demo mode is on, profile reads and edits use the profile held by the demo
 * service. Sign-up, password and username-check calls report success without a network call.
 * Consent calls return empty results or hand back the input. When demo mode is off, every call
 * goes to the wrapped service. The demo-only login is kept apart from the real one and cleared
 * when demo mode is switched off. The OpenID configuration always comes from the wrapped service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross;
using SyvaTro.Api.Range;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Facility;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.Demo.DecoratedServices
{
    public class DemoCloudLoginDecorator : ICloudLogin
    {
        private readonly CloudLogin _decoratedService;
        private readonly IDemoService _demoService;
        private ILogin? _login;

        public DemoCloudLoginDecorator(ILoggerFactory loggerFactory, ILogin login, string baseUrl)
        {
            // BaseUrl is parsed here from the same string given to CloudLogin. new Uri throws if
            // baseUrl is not an absolute URI, so construction fails before the wrapped service is
            // built.
            BaseUrl = new Uri(baseUrl);

            _decoratedService = new CloudLogin(loggerFactory, login, baseUrl);
            // Resolved from the MvvmCross container, so IDemoService must be registered before
            // this decorator is created.
            _demoService = Mvx.IoCProvider.Resolve<IDemoService>();
            _demoService.EnabledChanged += DemoServiceOnEnabledChanged;
            Reset();
        }

        private void Reset()
        {
            _login = null;
        }

        /// <summary>
        /// Switching demo mode off drops the demo login, so a later demo session starts signed out.
        /// Switching it on leaves the state as it is.
        /// </summary>
        private void DemoServiceOnEnabledChanged(object sender, bool enabled)
        {
            if (enabled) return;
            Reset();
        }

        public ILogin Login
        {
            // The demo getter returns the login stored while demo mode was on, which is null until
            // it is set.
            get => _demoService.Enabled ? _login : _decoratedService.Login;
            set
            {
                if (_demoService.Enabled) _login = value;
                else _decoratedService.Login = value;
            }
        }

        public Task InitializeAsync(CancellationToken cancellationToken = new(), string apiVersion = "1.0")
        {
            if (!_demoService.Enabled) return _decoratedService.InitializeAsync(cancellationToken, apiVersion);
            return Task.CompletedTask;
        }

        public Task<ApiInfo> GetApiInfoAsync(Uri siteUrl, CancellationToken cancellationToken = new(), string apiVersion = "1.0")
        {
            if (_demoService.Enabled)
            {
                return Task.FromResult(new ApiInfo
                {
                    Links = new LinksDictionary<string, Link>()
                });
            }
            return _decoratedService.GetApiInfoAsync(siteUrl, cancellationToken, apiVersion);
        }

        public Uri BaseUrl { get; }

        public Task<Profile?> GetProfileAsync(CancellationToken cancellationToken = new(), string? apiVersion = default)
        {
            if (!_demoService.Enabled) return _decoratedService.GetProfileAsync(cancellationToken, apiVersion);
            // Returns the demo service's profile object as it stands, which may be null if none
            // has been set.
            return Task.FromResult(_demoService.Profile);
        }

        public Task<Profile?> SaveProfileAsync(Profile profile, CancellationToken cancellationToken = new(), string? apiVersion = default)
        {
            if (!_demoService.Enabled) return _decoratedService.SaveProfileAsync(profile, cancellationToken, apiVersion);
            // The given object replaces the demo profile, so the next GetProfileAsync returns this
            // same instance.
            _demoService.Profile = profile;
            return Task.FromResult<Profile?>(profile);
        }

        public Task<bool> SignupAsync(SignupProfile profile, CancellationToken cancellationToken = new(), string? apiVersion = default)
        {
            if (!_demoService.Enabled) return _decoratedService.SignupAsync(profile, cancellationToken, apiVersion);
            // No demo account is created. Sign-up only reports success.
            return Task.FromResult(true);
        }

        public Task<PasswordRules?> GetPasswordRulesAsync(CancellationToken cancellationToken = new(), string? apiVersion = default)
        {
            if (!_demoService.Enabled) return _decoratedService.GetPasswordRulesAsync(cancellationToken, apiVersion);
            // A default-constructed rules object is returned, so any rule checks run against its
            // default values.
            return Task.FromResult<PasswordRules?>(new PasswordRules());
        }

        public Task<bool> CheckUsernameUniquenessAsync(string username, CancellationToken cancellationToken = new(), string? apiVersion = default)
        {
            if (!_demoService.Enabled) return _decoratedService.CheckUsernameUniquenessAsync(username, cancellationToken, apiVersion);
            // Returns true for any username in demo mode.
            return Task.FromResult(true);
        }

        public Task<ProfilePictureResponse?> UploadProfilePicture(Stream stream, CancellationToken cancellationToken = new(), string? apiVersion = default)
        {
            if (!_demoService.Enabled) return _decoratedService.UploadProfilePicture(stream, cancellationToken, apiVersion);
            // The stream is never read in demo mode. The reply echoes the demo profile's current
            // picture URL. The ! means a demo profile must already exist, or this throws
            // NullReferenceException.
            return Task.FromResult<ProfilePictureResponse?>(new ProfilePictureResponse
            {
                PictureUrl = _demoService.Profile!.PictureUrl
            });
        }

        public Task RemoveProfilePicture(CancellationToken cancellationToken = new(), string apiVersion = "1.0")
        {
            if (!_demoService.Enabled) return _decoratedService.RemoveProfilePicture(cancellationToken, apiVersion);
            // Clears the URL on the shared demo profile, so later profile reads and
            // UploadProfilePicture both show no picture.
            _demoService.Profile!.PictureUrl = null;
            return Task.CompletedTask;
        }

        public Task<bool> ResetPasswordAsync(ResetPassword request, CancellationToken cancellationToken = new(), string? apiVersion = default)
        {
            if (!_demoService.Enabled) return _decoratedService.ResetPasswordAsync(request, cancellationToken, apiVersion);
            return Task.FromResult(true);
        }

        public Task<bool> ChangePasswordAsync(ChangePassword request, CancellationToken cancellationToken = new(), string? apiVersion = default)
        {
            if (!_demoService.Enabled) return _decoratedService.ChangePasswordAsync(request, cancellationToken, apiVersion);
            return Task.FromResult(true);
        }

        public Task<bool> ChangeEmailAddressAsync(ChangeEmailAddress request, CancellationToken cancellationToken = new(), string? apiVersion = default)
        {
            if (!_demoService.Enabled) return _decoratedService.ChangeEmailAddressAsync(request, cancellationToken, apiVersion);

            // Only the email address is copied into the demo profile. The ! again requires a demo
            // profile to exist.
            _demoService.Profile!.EmailAddress = request.EmailAddress;
            return Task.FromResult(true);
        }

        public Task<OpenIdConfiguration?> GetOpenIdConfigurationAsync(CancellationToken cancellationToken = new(), string apiVersion = default)
        {
            // No need to decorate since we'll only use this as part of a login.
            return _decoratedService.GetOpenIdConfigurationAsync(cancellationToken, apiVersion);
        }

        public Task<PaginatedResponse<AccountConsent>?> GetConsentsAsync(CancellationToken cancellationToken = new(), string? apiVersion = default)
        {
            if (_demoService.Enabled)
            {
                // An empty page is returned, and nothing added through AddConsentAsync or
                // EditConsentAsync is remembered here.
                return Task.FromResult<PaginatedResponse<AccountConsent>>(new PaginatedResponse<AccountConsent>());
            }
            return _decoratedService.GetConsentsAsync(cancellationToken, apiVersion);
        }

        public Task<AccountConsent?> EditConsentAsync(AccountConsent consent, CancellationToken cancellationToken = new(), string? apiVersion = default)
        {
            if (!_demoService.Enabled) return _decoratedService.EditConsentAsync(consent, cancellationToken, apiVersion);
            // The consent is handed back unchanged as if the edit were saved.
            return Task.FromResult<AccountConsent?>(consent);
        }

        public Task<AccountConsent?> AddConsentAsync(FacilityConsent consent, bool accepted, CancellationToken cancellationToken = new(), string? apiVersion = default)
        {
            if (!_demoService.Enabled) return _decoratedService.AddConsentAsync(consent, accepted, cancellationToken, apiVersion);
            // The facility consent is converted with the accepted flag and returned, but it is not
            // stored anywhere.
            return Task.FromResult<AccountConsent?>(consent.ToAccountConsent(accepted));
        }

        public Task<IEnumerable<AccountPartner>?> GetGroupedConsentsAsync(CancellationToken cancellationToken = new(), string? apiVersion = default)
        {
            if (!_demoService.Enabled) return _decoratedService.GetGroupedConsentsAsync(cancellationToken, apiVersion);
            // An empty array means demo accounts have no grouped partner consents.
            return Task.FromResult<IEnumerable<AccountPartner>?>(new AccountPartner[0]);
        }
    }
}
