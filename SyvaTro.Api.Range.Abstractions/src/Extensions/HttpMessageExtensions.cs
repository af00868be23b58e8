using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.Api.Range.Abstractions.Extensions
{
    public static class HttpMessageExtensions
    {
        private static class ProtectedResourceErrors
        {
            public const string InvalidToken = "invalid_token";
            public const string ExpiredToken = "expired_token";
        }
        
        /// <summary>
        /// True only for a 401 with a Bearer WWW-Authenticate whose first parameter is
        /// error="invalid_token" or error="expired_token".
        /// </summary>
        public static bool HasInvalidOrExpiredToken(this HttpResponseMessage response)
        {
            if (response.StatusCode != HttpStatusCode.Unauthorized)
            {
                return false;
            }

            var headerValue = response.Headers.WwwAuthenticate?.FirstOrDefault(hv => hv.Scheme == "Bearer");
            if (headerValue?.Parameter == null)
            {
                return false;
            }

            // Error codes that appear later in the parameter list are not looked for.
            if (!headerValue.Parameter.StartsWith("error=", StringComparison.Ordinal))
            {
                return false;
            }

            var separated = headerValue.Parameter.Split(',');
            // Split always returns at least one element, so this branch never returns.
            if (!separated.Any())
            {
                return false;
            }

            var error = separated.First().Replace("error=", "").Trim('"');
            return error == ProtectedResourceErrors.InvalidToken || error == ProtectedResourceErrors.ExpiredToken;
        }

        /// <summary>
        /// Verifies that the response returned a successful status code and if not
        /// it throws an ApiRequestException with an error message that inludes both the
        /// status code and the content of the response.
        /// </summary>
        /// <returns>Task</returns>
        public static async Task BetterEnsureSuccessStatusCode(this HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return;
            }

            var errorMessage = $"{(int)response.StatusCode} ({response.ReasonPhrase})";
            var responseBody = "";
            if (response.Content != null)
            {
                try
                {
                    responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    errorMessage = $"{errorMessage}: {responseBody}";
                    // The content is disposed after it is read, so callers cannot read the body
                    // again. Use ResponseBody instead.
                    response.Content.Dispose();
                }
                catch
                {
                    // ignore
                }
            }

            errorMessage = $"{errorMessage} @ {response.RequestMessage.Method.Method.ToUpper()} {response.RequestMessage.RequestUri}";

            throw new ApiRequestException(response.StatusCode, errorMessage, responseBody, response.RequestMessage.Method, response.RequestMessage.RequestUri);
        }

        /// <summary>
        /// Verifies that the response returned a successful status code and if not
        /// it throws an ApiRequestException with an error message that includes both the
        /// status code and the content of the response.
        /// If the response has the given status code (default HttpStatusCode.BadRequest)
        /// and the content is an error response in the shape of ErrorResponse, it will
        /// throws an ErrorResponseException instead.
        /// </summary>
        /// <returns>Task</returns>
        public static async Task BetterEnsureSuccessStatusCodeOrThrowErrorResponseException(this HttpResponseMessage response, HttpStatusCode statusCode = HttpStatusCode.BadRequest)
        {
            try
            {
                await response.BetterEnsureSuccessStatusCode().ConfigureAwait(false);
            }
            catch (ApiRequestException error)
            {
                if (response.StatusCode == statusCode)
                {
                    try
                    {
                        // A body of "null" deserializes to null, and that null is passed into
                        // ErrorResponseException.
                        var errorResponse = JsonConvert.DeserializeObject<ErrorResponse>(error.ResponseBody);
                        throw new ErrorResponseException(errorResponse, null);
                    }
                    catch (JsonException)
                    {
                        // When the body is not ErrorResponse JSON, the original
                        // ApiRequestException is thrown again.
                        throw error;
                    }
                }
                throw;
            }
        }
    }
}
