/*
 * Gets a bearer token with the OAuth client credentials flow through IdentityModel. The
 * authority's discovery document supplies the token endpoint, and the client id, secret and
 * space-joined scopes are sent there. GetToken returns the stored token while it is present and
 * unexpired; otherwise it calls Login, which stores the new token and its expiry and raises
 * RaiseLoginChanged. Both HTTP calls use HttpExtensions.HttpClient when it is set, else a new
 * HttpClient.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.Client;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;

namespace SyvaTro.Api.Range.Authentication
{
    public class MachineToMachineLogin : Login
    {
        private readonly ILogger _logger;

        public string AuthenticationServerUrl { get; set; }

        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        public string[] AuthScopes { get; set; }

        /// <summary>
        /// With this form, the server URL, client credentials and scopes must be set through the
        /// properties before GetToken is called.
        /// </summary>
        public MachineToMachineLogin(ILoggerFactory loggerFactory)
        {
            _logger = loggerFactory.CreateLogger<MachineToMachineLogin>();
        }

        public MachineToMachineLogin(ILoggerFactory loggerFactory, string authenticationServerUrl, string clientId, string clientSecret, string[] authScopes) : this(loggerFactory)
        {
            AuthenticationServerUrl = authenticationServerUrl;
            ClientId = clientId;
            ClientSecret = clientSecret;
            AuthScopes = authScopes;
        }

        public override async Task<string> GetToken(CancellationToken cancellationToken)
        {
            if (!string.IsNullOrWhiteSpace(Token))
            {
                // Expiry is honoured, so a token past TokenExpiration triggers a fresh login.
                if (DateTimeOffset.UtcNow < TokenExpiration)
                {
                    return Token;
                }
            }

            return await Login(AuthenticationServerUrl, ClientId, ClientSecret, AuthScopes, cancellationToken);
        }

        private async Task<string> Login(string authenticationServerUrl, string clientId, string clientSecret, string[] authScopes, CancellationToken cancellationToken)
        {
            _logger?.LogInformation("GetRemoteBearerToken");

            // discover endpoints from metadata
            var httpClient = HttpExtensions.HttpClient ?? new HttpClient();

            // Discovery resolves the token endpoint from authenticationServerUrl. IdentityModel
            // reports failures, including network errors held in discovery.Exception, through
            // IsError, and they are rethrown below as a plain Exception carrying the library's
            // error text.
            DiscoveryDocumentResponse discovery = await httpClient.GetDiscoveryDocumentAsync(authenticationServerUrl, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            if (discovery.IsError)
            {
                throw new Exception(discovery.Error, discovery.Exception);
            }

            // request token
            TokenResponse tokenResponse = await httpClient.RequestClientCredentialsTokenAsync(new ClientCredentialsTokenRequest
            {
                Address = discovery.TokenEndpoint,

                ClientId = clientId,
                ClientSecret = clientSecret,
                Scope = string.Join(" ", authScopes)
            }, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            // A token error throws with the error code and description on separate lines, before
            // anything is stored, so the previous Token and expiry stay as they were.
            if (tokenResponse.IsError)
            {
                throw new Exception(tokenResponse.Error + Environment.NewLine + tokenResponse.ErrorDescription, tokenResponse.Exception);
            }

            Token = tokenResponse.AccessToken;
            // Uses the same 30-second margin as the other logins: ExpiresIn 3600 yields an expiry
            // 3570 seconds ahead.
            TokenExpiration = DateTimeOffset.UtcNow.AddSeconds(tokenResponse.ExpiresIn - 30);
            RaiseLoginChanged();

            return Token;
        }
    }
}
