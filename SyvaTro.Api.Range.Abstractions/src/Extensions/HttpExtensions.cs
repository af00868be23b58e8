/*
 * Sends API calls through one static HttpClient and turns the responses into strings, JSON objects
 * or typed models. Every call funnels into PerformResponseAsync: MakeRequestMessage maps the verb
 * and Accept header and asks the login for a bearer token, AddHttpContent attaches the body, and
 * the optional RequestHandler sees the request. The optional ResponseHandler then sees the
 * response. A 401 for an invalid or expired token with a refreshable login triggers one rebuild
 * and resend. The string, JObject and typed variants build on top of it and throw
 * ApiRequestException for failed statuses and ApiTimeoutException for cancellations.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.Api.Range.Abstractions.Extensions
{
    public static class HttpExtensions
    {
        /// <summary>
        /// Shared by all calls in the process. It is replaced only through ResetHttpClient or
        /// ReplaceHttpClient, which cancel and dispose the previous instance first, so requests
        /// still in flight on it are cancelled.
        /// </summary>
        public static HttpClient HttpClient { get; private set; }

        static HttpExtensions()
        {
            ResetHttpClient();
        }

        /// <summary>
        /// Creates a fresh client with the given timeout in seconds, 100 by default; the static
        /// constructor runs this on first access.
        /// </summary>
        public static void ResetHttpClient(int timeoutInSeconds = 100)
        {
            if (HttpClient != null)
            {
                HttpClient.CancelPendingRequests();
                HttpClient.Dispose();
                HttpClient = null;
            }

            HttpClient = new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(timeoutInSeconds)
            };
        }

        /// <summary>
        /// Takes ownership of the given client: the current one is cancelled and disposed, and the
        /// new one is disposed in turn by the next Reset or Replace call.
        /// </summary>
        public static void ReplaceHttpClient(HttpClient httpClient)
        {
            if (HttpClient != null)
            {
                HttpClient.CancelPendingRequests();
                HttpClient.Dispose();
                HttpClient = null;
            }

            HttpClient = httpClient;
        }

        /// <summary>
        /// Optional hooks that see every outgoing request, including the resend after a token
        /// refresh, and the final response; null turns them off.
        /// </summary>
        public static IHttpExtensionsRequestHandler RequestHandler { get; set; }

        public static IHttpExtensionsResponseHandler ResponseHandler { get; set; }

        /// <summary>
        /// The Link overloads only unpack Href and Method and forward to the string-based versions.
        /// </summary>
        public static Task<string> PerformAsync(this Link link, ILogin login, object content = null, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = null)
        {
            return PerformAsync(link.Href, link.Method, login, content, cancellationToken, apiVersion);
        }

        public static Task<HttpResponseMessage> PerformResponseAsync(this Link link, ILogin login, object content = null, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = null)
        {
            return PerformResponseAsync(link.Href, link.Method, login, content, cancellationToken, apiVersion);
        }

        public static Task<JObject> PerformJObjectAsync(this Link link, ILogin login, object content = null, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = null)
        {
            return PerformJObjectAsync(link.Href, link.Method, login, content, cancellationToken, apiVersion);
        }

        public static Task<T> PerformAsync<T>(this Link link, ILogin login, object content = null, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = null)
        {
            return PerformAsync<T>(link.Href, link.Method, login, content, cancellationToken, apiVersion);
        }

        public static async Task<T> PerformAsync<T>(this string url, string requestType, ILogin login, object content = null, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = null)
        {
            // Content is handed on as it is, so it is sent as the other overloads send it.
            var resultJson = await PerformAsync(url, requestType, login, content, cancellationToken, apiVersion).ConfigureAwait(false);
            // Json.NET maps the success body to T; a failed status has already thrown before this
            // point.
            var result = JsonConvert.DeserializeObject<T>(resultJson);
            // A paginated result keeps the login used for this call on its Login property.
            if (result is PaginatedResponse paginated)
            {
                paginated.Login = login;
            }
            return result;
        }

        /// <summary>
        /// Performs an API call (GET, POST, DELETE, or PUT) and returns string content.
        /// </summary>
        public static async Task<string> PerformAsync(string url, string requestType, ILogin login, object content = null, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = null)
        {
            var response = await PerformResponseAsync(url, requestType, login, content, cancellationToken, apiVersion).ConfigureAwait(false);
            // A non-success status throws ApiRequestException here with the status, reason, body,
            // method and URI, so only successful bodies are read below.
            await response.BetterEnsureSuccessStatusCode().ConfigureAwait(false);
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Performs an API call (GET, POST, DELETE, or PUT) and returns json object content.
        /// </summary>
        public static async Task<JObject> PerformJObjectAsync(string url, string requestType, ILogin login, object content = null, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = null)
        {
            var resultJson = await PerformAsync(url, requestType, login, content, cancellationToken, apiVersion).ConfigureAwait(false);
            // JObject.Parse throws JsonReaderException when the body is not a JSON object, for
            // example an array or an empty body.
            return JObject.Parse(resultJson);
        }

        /// <summary>
        /// Performs an API call (GET, POST, DELETE, or PUT) and returns response content.
        /// </summary>
        public static async Task<HttpResponseMessage> PerformResponseAsync(this string url, string requestType, ILogin login, object content = null, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = null)
        {
            // The token lookup happens inside MakeRequestMessage, so each attempt carries whatever
            // token the login returns at that moment.
            var request = await MakeRequestMessage(requestType, url, login, cancellationToken, apiVersion).ConfigureAwait(false);
            AddHttpContent(request, content);
            RequestHandler?.HandleRequest(request);
            try
            {
                var response = await HttpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
                // If token has expired, fetch a new one and try again
                if (login != null && login.IsRefreshable && response.HasInvalidOrExpiredToken())
                {
                    // Invalidate is called before rebuilding so the fresh message asks the login
                    // for its token again. A new HttpRequestMessage is needed because HttpClient
                    // refuses to send the same one twice.
                    login.Invalidate();
                    request = await MakeRequestMessage(requestType, url, login, cancellationToken, apiVersion).ConfigureAwait(false);
                    AddHttpContent(request, content);
                    RequestHandler?.HandleRequest(request);
                    // There is only one retry: a second 401 goes back to the caller unchanged.
                    response = await HttpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
                ResponseHandler?.HandleResponse(response);
                return response;
            }
            catch (TaskCanceledException error)
            {
                // Any TaskCanceledException from sending, whether from the client Timeout or the
                // caller's token, is rethrown as ApiTimeoutException naming the method and URI of
                // the last request built.
                throw new ApiTimeoutException(error, request.Method, request.RequestUri);
            }
        }

        private static async Task<HttpRequestMessage> MakeRequestMessage(string requestType, string url, ILogin login, CancellationToken cancellationToken, string apiVersion = null)
        {
            HttpMethod httpMethod;
            // Verbs are matched exactly and case-sensitively, so "get" or "PATCH" throws
            // ArgumentException.
            switch (requestType)
            {
                case "POST":
                    httpMethod = HttpMethod.Post;
                    break;
                case "PUT":
                    httpMethod = HttpMethod.Put;
                    break;
                case "DELETE":
                    httpMethod = HttpMethod.Delete;
                    break;
                case "GET":
                    httpMethod = HttpMethod.Get;
                    break;
                default:
                    throw new ArgumentException("MakeRequest does not support the requestType: " + requestType, nameof(requestType));
            }
            var requestMessage = new HttpRequestMessage(httpMethod, url);
            // With apiVersion 2 the Accept header becomes application/json;version=2, replacing
            // any earlier Accept value.
            if (apiVersion != null)
            {
                if (requestMessage.Headers.Contains("Accept"))
                {
                    requestMessage.Headers.Remove("Accept");
                }
                requestMessage.Headers.Add("Accept", "application/json;version=" + apiVersion);
            }
            await FetchTokenAndAddAuthorizationHeader(login, requestMessage, cancellationToken).ConfigureAwait(false);
            return requestMessage;
        }

        private static void AddHttpContent(HttpRequestMessage request, object content)
        {
            // GET requests never carry a body, so any content given for them is ignored.
            if (request.Method == HttpMethod.Get)
            {
                return;
            }

            // Ready-made HttpContent is attached as it is and keeps its own content type.
            if (content is HttpContent httpContent)
            {
                request.Content = httpContent;
                return;
            }

            // A string is sent verbatim, anything else goes through Json.NET, and null becomes an
            // empty object, so a POST with no content sends {} as UTF-8 application/json.
            var body = content is string str ? str : JsonConvert.SerializeObject(content ?? new JObject());
            request.Content = new StringContent(body, Encoding.UTF8, "application/json");
        }

        private static async Task FetchTokenAndAddAuthorizationHeader(ILogin login, HttpRequestMessage requestMessage, CancellationToken cancellationToken)
        {
            // Without a login the request goes out with no Authorization header.
            if (login == null)
            {
                return;
            }

            try
            {
                var token = await login.GetToken(cancellationToken).ConfigureAwait(false);
                // A blank or whitespace token leaves the header off instead of sending an empty
                // Bearer value.
                if (!string.IsNullOrWhiteSpace(token))
                {
                    requestMessage.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                }
            }
            catch (TaskCanceledException error)
            {
                // Cancellation while fetching the token is reported the same way as a cancelled
                // send.
                throw new ApiTimeoutException(error, requestMessage.Method, requestMessage.RequestUri);
            }
        }
    }
}
