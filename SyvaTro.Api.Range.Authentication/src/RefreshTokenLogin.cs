/*
 * Holds an access token and renews it with the refresh_token grant against /connect/token under
 * BaseUrl. GetToken returns the token while TokenIsValid holds; otherwise Login takes a one-slot
 * semaphore and checks validity again. Concurrent callers that find the token expired therefore
 * send a single refresh, and the others get its result. A successful refresh replaces the token,
 * keeps or replaces the refresh token, resets the expiry and raises RaiseLoginChanged. Invalidate
 * clears the token so the next call refreshes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.Api.Range.Authentication
{
    public class RefreshTokenLogin : Login
    {
        /// <summary>
        /// Valid means a non-blank token whose expiry is still in the future.
        /// </summary>
        private bool TokenIsValid => !string.IsNullOrWhiteSpace(Token) && TokenExpiration > DateTimeOffset.UtcNow;

        public string ClientId { get; }

        /// <summary>
        /// Lets only one refresh run at a time across all callers of this instance.
        /// </summary>
        readonly SemaphoreSlim _lock = new SemaphoreSlim(1);

        /// <summary>
        /// IsRefreshable depends on whether a non-blank refresh token was passed in. The given
        /// expiry decides whether the first GetToken refreshes at once.
        /// </summary>
        public RefreshTokenLogin(string clientId, string accessToken, string refreshToken, DateTimeOffset tokenExpiration):base()
        {
            ClientId = clientId;
            Token = accessToken;
            RefreshToken = refreshToken;
            IsRefreshable = !string.IsNullOrWhiteSpace(RefreshToken);
            TokenExpiration = tokenExpiration;
        }

        public override async Task<string> GetToken(CancellationToken cancellationToken)
        {
            if (TokenIsValid)
            {
                return Token;
            }

            return await Login(RefreshToken, ClientId, cancellationToken);
        }

        private async Task<string> Login(string refreshToken, string clientId, CancellationToken cancellationToken)
        {
            try
            {
                await _lock.WaitAsync().ConfigureAwait(continueOnCapturedContext: false);
                // Checked again after the wait, because another caller may have refreshed while
                // this one was queued.
                if (TokenIsValid)
                {
                    return Token;
                }

                var payload = new Dictionary<string, string>
                {
                    { "grant_type", "refresh_token" },
                    { "refresh_token", refreshToken },
                    { "client_id", clientId }
                };

                var content = new FormUrlEncodedContent(payload);
                HttpResponseMessage response = null;

                try
                {
                    var url = BuildUrl(BaseUrl, "/connect/token");
                    response = await url.PerformResponseAsync("POST", null, content, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                }
                catch (TaskCanceledException e)
                {
                    throw new ApiTimeoutException(e, response?.RequestMessage.Method, response?.RequestMessage.RequestUri);
                }

                // Here any 400 body is parsed into an AuthErrorException, with no fallback if
                // parsing fails.
                if (!response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.BadRequest)
                {
                    string errorText = await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                    var errorModel = JsonConvert.DeserializeObject<AuthErrorResponse>(errorText);
                    throw new AuthErrorException(errorModel);
                }


                await response.BetterEnsureSuccessStatusCode();

                string responseText = await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                var jResponse = JsonConvert.DeserializeObject<JObject>(responseText);
                Token = jResponse["access_token"].Value<string>();
                // If the response omits refresh_token, the current RefreshToken is kept for the
                // next refresh.
                RefreshToken = jResponse["refresh_token"]?.Value<string>() ?? RefreshToken;
                // expires_in 3600 gives an expiry 3570 seconds ahead, so renewal happens 30
                // seconds early.
                TokenExpiration = DateTimeOffset.UtcNow.AddSeconds(jResponse["expires_in"].Value<int>() - 30);
                RaiseLoginChanged();

                return Token;
            }
            finally
            {
                // Released on every exit, including the early return and thrown errors, so waiting
                // callers are not left blocked.
                _lock.Release();
            }
        }

        public override void Invalidate()
        {
            base.Invalidate();
            Token = null;
            // MinValue makes TokenIsValid false even if Token is later set again without a new
            // expiry.
            TokenExpiration = DateTimeOffset.MinValue;
        }
    }
}
