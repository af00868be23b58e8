/*
 * Handles sign-in state: initialization, registration and sign-in through an OIDC browser,
 * temporary tokens, token updates and logout, whose publish flag defaults to true.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient.Browser;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Models.Account;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface ILoginService
    {
        ILogin Login { get; }

        Task InitializeAsync();

        Task<SignInResult> RegisterAsync(IBrowser browser, CancellationToken cancellationToken);

        Task<SignInResult> SignInAsync(IBrowser browser, CancellationToken cancellationToken = default);

        Task SetupTemporaryToken(TemporaryToken tempToken);

        void Logout(bool publish = true);

        /// <summary>
        /// Takes a new token, refresh token and expiry for the given login and reports the outcome
        /// as a bool.
        /// </summary>
        Task<bool> UpdateToken(string token, string refreshToken, DateTimeOffset tokenExpiration, ILogin login, CancellationToken cancellationToken = default);

        Task LogoutAndSetupTemporaryToken(CancellationToken cancellationToken = default);
    }
}
