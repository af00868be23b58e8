/*
 * Exception types raised by the HTTP helpers: ApiRequestException for non-success responses,
 * ApiTimeoutException for cancelled calls, and AuthErrorException wrapping an auth error payload.
 * The first two record the request method and URI.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.Api.Range.Abstractions.Extensions
{
    [Serializable]
    public class ApiRequestException : Exception
    {
        public HttpStatusCode StatusCode { get; }

        /// <summary>
        /// Holds the raw response body, which
        /// BetterEnsureSuccessStatusCodeOrThrowErrorResponseException parses into ErrorResponse. It
        /// is empty when the body could not be read.
        /// </summary>
        public string ResponseBody { get; }

        public HttpMethod RequestMethod { get; }
        public Uri RequestUri { get; }


        public ApiRequestException(HttpStatusCode statusCode, string errorMessage, string responseBody, HttpMethod requestMethod, Uri requestUri) : base(errorMessage)
        {
            StatusCode = statusCode;
            ResponseBody = responseBody;
            RequestMethod = requestMethod;
            RequestUri = requestUri;
        }
    }

    [Serializable]
    public class ApiTimeoutException : Exception
    {
        public HttpMethod RequestMethod { get; }

        public Uri RequestUri { get; }

        /// <summary>
        /// The message is the original message, then " @ ", the upper-cased method and the URI; the
        /// original exception stays as InnerException.
        /// </summary>
        public ApiTimeoutException(TaskCanceledException original, HttpMethod requestMethod, Uri requestUri) : base($"{original.Message} @ {requestMethod.Method.ToUpper()} {requestUri}", original)
        {
            RequestMethod = requestMethod;
            RequestUri = requestUri;
        }
    }

    [Serializable]
    public class AuthErrorException : Exception
    {
        public AuthErrorResponse ErrorResponse { get; }

        /// <summary>
        /// The base message is left at the default, so the details live only in ErrorResponse.
        /// </summary>
        public AuthErrorException(AuthErrorResponse errorResponse)
        {
            ErrorResponse = errorResponse;
        }
    }
}
