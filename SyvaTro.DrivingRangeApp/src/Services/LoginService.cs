using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using Microsoft.Extensions.Logging;
using MvvmCross;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    /// <summary>
    /// Signs in and registers through OpenID Connect on the cloud login server, in a browser the
    /// platform supplies, and keeps the resulting login and its tokens. With nobody signed in, a
    /// temporary token from the site stands in. Every change of login publishes
    /// LoginChangingEvent, unless a logout asks not to.
    /// </summary>
    public class LoginService : ILoginService
    {
        private const string MergeAccountLink = "merge_account";

        private readonly ISettingsService _settingsService;
        private readonly IQuavitoEventService _eventService;
        private readonly ILogger<LoginService> _logger;
        private readonly RefreshTokenLoginFactory.Create _refreshTokenLoginFactory;
        private readonly TempAuthenticationLoginFactory.Create _tempAuthenticationLoginFactory;

        /// <summary>
        /// Resolved on first use, because the site service itself depends on this service.
        /// </summary>
        private readonly Lazy<ISiteService> _siteService = new Lazy<ISiteService>(() => Mvx.IoCProvider.Resolve<ISiteService>());

        public LoginService(ISettingsService settingsService,
                            IQuavitoEventService eventService,
                            ILogger<LoginService> logger,
                            RefreshTokenLoginFactory.Create refreshTokenLoginFactory,
                            TempAuthenticationLoginFactory.Create tempAuthenticationLoginFactory)
        {
            _settingsService = settingsService;
            _eventService = eventService;
            _logger = logger;
            _refreshTokenLoginFactory = refreshTokenLoginFactory;
            _tempAuthenticationLoginFactory = tempAuthenticationLoginFactory;
            // The stored login is there from the start, before anything asks who is signed in.
            InitializeAsync().GetAwaiter().GetResult();
        }

        public ILogin Login { get; private set; }

        /// <summary>
        /// Rebuilds the login from the stored tokens, once; with no stored access token, Login
        /// stays null.
        /// </summary>
        public async Task InitializeAsync()
        {
            if (Login != null)
            {
                return;
            }

            var (accessToken, refreshToken) = await _settingsService.GetAccessTokens().ConfigureAwait(false);
            if (string.IsNullOrEmpty(accessToken))
            {
                return;
            }

            Login = _settingsService.TemporaryAccount
                ? _tempAuthenticationLoginFactory(new TemporaryToken { AccessToken = accessToken, AccountId = _settingsService.AccountId })
                : CreateRefreshTokenLogin(accessToken, refreshToken, _settingsService.AccessTokenExpiration);
        }

        /// <summary>
        /// The login page opens on its registration form (prompt=create).
        /// </summary>
        public Task<SignInResult> RegisterAsync(IBrowser browser, CancellationToken cancellationToken)
        {
            var request = new LoginRequest { FrontChannelExtraParameters = new IdentityModel.Client.Parameters { { "prompt", "create" } } };
            return SignInAsync(browser, request, cancellationToken);
        }

        public Task<SignInResult> SignInAsync(IBrowser browser, CancellationToken cancellationToken = default)
        {
            return SignInAsync(browser, new LoginRequest(), cancellationToken);
        }

        private async Task<SignInResult> SignInAsync(IBrowser browser, LoginRequest request, CancellationToken cancellationToken)
        {
            var client = new OidcClient(new OidcClientOptions
            {
                Authority = _settingsService.CloudLoginBaseUrl.AbsoluteUri.TrimEnd('/'),
                ClientId = Apis.SyvatroCloudClientId,
                ClientSecret = Apis.SyvatroCloudClientSecret,
                RedirectUri = Apis.LoginRedirectUrl,
                Scope = string.Join(" ", Scopes.AllScopes),
                Browser = browser,
                LoadProfile = false,
                IdentityTokenValidator = new NoValidationIdentityTokenValidator()
            });

            var result = await client.LoginAsync(request, cancellationToken).ConfigureAwait(false);
            if (result.IsError)
            {
                _logger.LogWarning("Sign-in failed: {Error} {Description}", result.Error, result.ErrorDescription);
                return result.Error == nameof(BrowserResultType.UserCancel) ? SignInResult.UserCancelled : SignInResult.Failed;
            }

            var login = CreateRefreshTokenLogin(result.AccessToken, result.RefreshToken, result.AccessTokenExpiration);
            await MergeTemporaryAccount(login, cancellationToken).ConfigureAwait(false);

            _settingsService.AccountId = result.User?.Claims.FirstOrDefault(c => c.Type == "sub")?.Value;
            _settingsService.TemporaryAccount = false;
            return await UpdateToken(result.AccessToken, result.RefreshToken, result.AccessTokenExpiration, login, cancellationToken).ConfigureAwait(false)
                ? SignInResult.Ok
                : SignInResult.Failed;
        }

        /// <summary>
        /// What a guest did under the temporary account moves to the account just signed in to.
        /// A failed merge is logged and does not stop the sign-in.
        /// </summary>
        private async Task MergeTemporaryAccount(ILogin login, CancellationToken cancellationToken)
        {
            var mergeLink = _settingsService.TemporaryAccountMergeLink;
            if (!_settingsService.TemporaryAccount || mergeLink == null)
            {
                return;
            }

            try
            {
                var (temporaryAccessToken, _) = await _settingsService.GetAccessTokens().ConfigureAwait(false);
                var request = new MergeAccountRequest { TempAccessToken = temporaryAccessToken };
                await mergeLink.PerformAsync(login, request, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Could not merge the temporary account");
            }

            _settingsService.TemporaryAccountMergeLink = null;
        }

        public async Task SetupTemporaryToken(TemporaryToken tempToken)
        {
            Login = _tempAuthenticationLoginFactory(tempToken);
            await _settingsService.SetAccessTokens(tempToken.AccessToken, null).ConfigureAwait(false);
            _settingsService.AccountId = tempToken.AccountId;
            _settingsService.TemporaryAccount = true;
            _settingsService.TemporaryAccountMergeLink = tempToken.Links != null && tempToken.Links.TryGetValue(MergeAccountLink, out var link) ? link : null;

            _eventService.GetEvent<LoginChangingEvent>().Publish();
        }

        public void Logout(bool publish = true)
        {
            Login = null;
            _settingsService.ClearAccessTokens();
            _settingsService.AccountId = default;
            _settingsService.TemporaryAccount = true;
            _settingsService.TemporaryAccountMergeLink = null;
            _settingsService.Profile = null;

            if (publish)
            {
                _eventService.GetEvent<LoginChangingEvent>().Publish();
            }
        }

        public async Task<bool> UpdateToken(string token, string refreshToken, DateTimeOffset tokenExpiration, ILogin login, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(token) || login == null)
            {
                return false;
            }

            cancellationToken.ThrowIfCancellationRequested();
            await _settingsService.SetAccessTokens(token, refreshToken).ConfigureAwait(false);
            _settingsService.AccessTokenExpiration = tokenExpiration;
            Login = login;

            _eventService.GetEvent<LoginChangingEvent>().Publish();
            return true;
        }

        /// <summary>
        /// Logs out without publishing, then asks the connected site for a temporary token; the
        /// change is published once, by whichever of the two ends it.
        /// </summary>
        public async Task LogoutAndSetupTemporaryToken(CancellationToken cancellationToken = default)
        {
            Logout(false);

            var rangeClient = _siteService.Value.RangeClient;
            if (rangeClient == null)
            {
                _eventService.GetEvent<LoginChangingEvent>().Publish();
                return;
            }

            var temporaryToken = await rangeClient.CreateTemporaryTokenAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
            await SetupTemporaryToken(temporaryToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The login refreshes its token against the configured login server, not its default one.
        /// </summary>
        private ILogin CreateRefreshTokenLogin(string accessToken, string refreshToken, DateTimeOffset tokenExpiration)
        {
            var login = _refreshTokenLoginFactory(Apis.SyvatroCloudClientId, accessToken, refreshToken, tokenExpiration);
            login.BaseUrl = _settingsService.CloudLoginBaseUrl.AbsoluteUri;
            return login;
        }
    }
}
