/*
 * Gets a bearer token by posting an API key as a form-encoded api_key grant to a configured token
 * endpoint, then keeps it in the inherited Token. GetToken passes the ApiKey and TokenEndpoint
 * properties to the private Login. Login returns the stored token whenever one is present, so only
 * the first call, or a call after Token is cleared, goes over the network. The check looks only at
 * Token, not at TokenExpiration.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;

namespace SyvaTro.Api.Range.Authentication
{
    public class ApiKeyLogin : Login
    {
        private readonly ILogger _logger;

        public string ApiKey { get; set; }
        public string TokenEndpoint { get; set; }

        /// <summary>
        /// With this form, ApiKey and TokenEndpoint must be set through their properties before
        /// GetToken is called.
        /// </summary>
        public ApiKeyLogin(ILoggerFactory loggerFactory)
        {
            _logger = loggerFactory.CreateLogger<ApiKeyLogin>();
        }

        public ApiKeyLogin(ILoggerFactory loggerFactory, string apiKey, string tokenEndpoint) : this(loggerFactory)
        {
            ApiKey = apiKey;
            TokenEndpoint = tokenEndpoint;
        }

        private async Task<string> Login(
            string apiKey,
            string tokenEndpoint,
            CancellationToken cancellationToken)
        {
            // A token counts as present unless it is null, empty or whitespace.
            if (!string.IsNullOrWhiteSpace(Token))
            {
                return Token;
            }

            _logger?.LogInformation("GetLocalBearerToken");

            var payload = new Dictionary<string, string>
            {
                { "grant_type", "api_key" },
                { "api_key", apiKey }
            };

            var content = new FormUrlEncodedContent(payload);
            HttpResponseMessage response = null;

            try
            {
                response = await tokenEndpoint.PerformResponseAsync("POST", null, content, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (TaskCanceledException e)
            {
                throw new ApiTimeoutException(e, response?.RequestMessage.Method, response?.RequestMessage.RequestUri);
            }

            // A non-success status stops here, before the body is parsed as a token response.
            await response.BetterEnsureSuccessStatusCode().ConfigureAwait(continueOnCapturedContext: false);

            string responseText = await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
            var jResponse = JsonConvert.DeserializeObject<JObject>(responseText);
            // The body must be a JSON object with an access_token field. RaiseLoginChanged runs
            // only after Token is updated, so listeners see the new value.
            Token = jResponse["access_token"].Value<string>();
            RaiseLoginChanged();

            return Token;
        }

        public override Task<string> GetToken(CancellationToken cancellationToken)
        {
            return Login(ApiKey, TokenEndpoint, cancellationToken);
        }
    }
}
