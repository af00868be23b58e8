/*
 * Gets and caches an access token by posting the username, password, client id and scopes as a
 * form to the token endpoint under BaseUrl. GetToken returns the stored Token while it is still
 * valid; otherwise it calls Login. Login sends the request, turns failures into exceptions, and
 * stores Token, RefreshToken and TokenExpiration on the base Login before calling
 * RaiseLoginChanged. Username, Password and Scopes can be set at any time, but the new values are
 * used only at the next login after the current token expires.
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
    /// <summary>
    /// Resource-owner password login against BaseUrl + "/connect/token".
    /// </summary>
    public class UserNamePasswordLogin : Login
    {
        /// <summary>
        /// Set only in the constructor; the second constructor chains to the first, so both set it.
        /// </summary>
        public string ClientId { get; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string[] Scopes { get; set; }

        public UserNamePasswordLogin(string clientId)
        {
            ClientId = clientId;
        }

        public UserNamePasswordLogin(string clientId, string username, string password, string[] scopes) : this(clientId)
        {
            Username = username;
            Password = password;
            Scopes = scopes;
        }

        private async Task<string> Login(string username,
            string password,
            string clientId,
            string[] scopes,
            CancellationToken cancellationToken)
        {
            // A null Scopes array gives an empty scope value. For example, {"read","write"} is
            // joined as "read write".
            var payload = new Dictionary<string, string>
            {
                { "grant_type", "password" },
                { "username", username },
                { "password", password },
                { "client_id", clientId },
                { "scope", string.Join(" ", scopes ?? new string[0]) }
            };

            var content = new FormUrlEncodedContent(payload);
            // If the request throws, response is never assigned, so the ApiTimeoutException below
            // gets a null method and URI.
            HttpResponseMessage response = null;
            try
            {
                var url = BuildUrl(BaseUrl, "/connect/token");
                // Only TaskCanceledException is wrapped; any other exception from the request
                // propagates unchanged.
                response = await url.PerformResponseAsync("POST", null,  content, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (TaskCanceledException e)
            {
                throw new ApiTimeoutException(e, response?.RequestMessage.Method, response?.RequestMessage.RequestUri);
            }


            // A 400 with a parsable error body becomes AuthErrorException. A body that fails to
            // parse falls through to the status check below.
            if (!response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.BadRequest)
            {
                try
                {
                    //Attempt to convert 'BadRequest' to error model..
                    string errorText = await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                    var errorModel = JsonConvert.DeserializeObject<AuthErrorResponse>(errorText);
                    
                    //Error model found. Throw as AuthErrorException.
                    throw new AuthErrorException(errorModel);
                }
                catch (Exception ex)
                {
                    // The bare throw lets the AuthErrorException from the try block escape. Any
                    // other exception, such as a read or parse failure, is discarded here.
                    if (ex is AuthErrorException)
                        throw;
                }
            }

            await response.BetterEnsureSuccessStatusCode().ConfigureAwait(continueOnCapturedContext: false);

            string responseText = await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
            var jResponse = JsonConvert.DeserializeObject<JObject>(responseText);
            // access_token and expires_in are required: reading a missing one throws rather than
            // giving null, unlike the refresh_token read below it.
            Token = jResponse["access_token"].Value<string>();
            // RefreshToken is stored but never used by this class.
            RefreshToken = jResponse["refresh_token"]?.Value<string>();
            // Expiry is set 30 seconds early. For example, expires_in 300 gives 270 seconds.
            TokenExpiration = DateTimeOffset.UtcNow.AddSeconds(jResponse["expires_in"].Value<int>() - 30);
            // Raised only after all three token fields are updated, so listeners see the new
            // values together.
            RaiseLoginChanged();

            return Token;
        }


        public override async Task<string> GetToken(CancellationToken cancellationToken)
        {
            // A cached token is returned only while it has not yet expired.
            if (!string.IsNullOrWhiteSpace(Token) && TokenExpiration > DateTimeOffset.UtcNow)
            {
                return Token;
            }
            // Nothing serialises this call, so concurrent callers holding an expired token each
            // send their own login request.
            return await Login(Username, Password, ClientId, Scopes, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }

    }
}
