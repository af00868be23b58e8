/*
 * Exchanges a Facebook access token for an API bearer token by posting an fb_access_token grant to
 * the /connect/token path under the inherited BaseUrl. GetToken reuses the stored token until
 * TokenExpiration. Otherwise the private Login builds the form from the constructor values and
 * posts it. It turns a readable BadRequest body into an AuthErrorException, then stores the access
 * token, the optional refresh token and the expiry before raising RaiseLoginChanged. All settings
 * are get-only, so they can only come from the five-argument constructor.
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
    public class FacebookLogin : Login
    {
        public string ClientId { get; }
        public string FacebookAccessToken { get; }
        public string[] Scopes { get; }
        public bool CreateAccount { get; }
        public string Email { get; }

        /// <summary>
        /// With this constructor every setting stays at its default, since the properties have no
        /// setters.
        /// </summary>
        public FacebookLogin()
        {
        }

        public FacebookLogin(string clientId, string facebookAccessToken, string[] scopes, bool createAccount, string email)
        {
            ClientId = clientId;
            FacebookAccessToken = facebookAccessToken;
            Scopes = scopes;
            CreateAccount = createAccount;
            Email = email;
        }

        private async Task<string> Login(
            string facebookAccessToken,
            string clientId,
            string[] scopes,
            bool createAccount,
            string email,
            CancellationToken cancellationToken = default)
        {
            // Scopes are joined with single spaces, so {"openid","profile"} becomes "openid
            // profile". create_account is sent as lowercase "true" or "false" instead of
            // bool.ToString's "True" or "False".
            var payload = new Dictionary<string, string>
            {
                { "grant_type", "fb_access_token" },
                {
                    "token", facebookAccessToken
                },
                {
                    "client_id", clientId
                },
                {
                    "scope", string.Join(" ", scopes)
                },
                {
                    "create_account", createAccount.ToString().ToLower()
                },
            };

            // account_email is sent only when an email is given; null or empty leaves the field
            // out.
            if (!string.IsNullOrEmpty(email))
            {
                payload.Add("account_email", email);
            }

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

            // Only a 400 response is read as an error model; other failures go straight to
            // BetterEnsureSuccessStatusCode.
            if (!response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.BadRequest)
            {
                // If reading or deserializing the body throws, the catch filter swallows that
                // exception and the code falls through to BetterEnsureSuccessStatusCode. The
                // AuthErrorException fails the filter, so it propagates to the caller.
                try
                {
                    //Attempt to convert 'BadRequest' to error model..
                    string errorText = await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                    var errorModel = JsonConvert.DeserializeObject<AuthErrorResponse>(errorText);

                    //Error model found. Throw as AuthErrorException.
                    throw new AuthErrorException(errorModel);
                }
                catch (Exception ex) when (!(ex is AuthErrorException))
                {
                }
            }

            await response.BetterEnsureSuccessStatusCode().ConfigureAwait(continueOnCapturedContext: false);

            string responseText = await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
            var jResponse = JsonConvert.DeserializeObject<JObject>(responseText);
            Token = jResponse["access_token"].Value<string>();
            // refresh_token is optional and becomes null when the response omits it.
            RefreshToken = jResponse["refresh_token"]?.Value<string>();
            // The expiry is set 30 seconds before the server's, so the token is renewed early:
            // expires_in 3600 gives an expiry 3570 seconds from now. expires_in must be present,
            // and a value under 30 puts the expiry in the past, so the next GetToken logs in
            // again.
            TokenExpiration = DateTimeOffset.UtcNow.AddSeconds(jResponse["expires_in"].Value<int>() - 30);
            RaiseLoginChanged();

            return Token;
        }

        public override async Task<string> GetToken(CancellationToken cancellationToken)
        {
            // The stored token is returned only while it is present and TokenExpiration has not
            // passed; otherwise a new login is made.
            if (!string.IsNullOrWhiteSpace(Token) && TokenExpiration > DateTimeOffset.UtcNow)
            {
                return Token;
            }

            return await Login(FacebookAccessToken, ClientId, Scopes, CreateAccount, Email, cancellationToken);
        }
    }
}
