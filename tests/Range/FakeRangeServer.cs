/*
 * Provides a fake HTTP handler for the range API tests. Constructing a FakeRangeServer installs it
 * behind the static HttpExtensions client, so the newest instance receives all traffic. Each
 * request is recorded with its body and answered by the responder given at construction. Json,
 * Link and Jwt build the answers a responder returns.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SyvaTro.Api.Range.Abstractions.Extensions;
using Xunit;

namespace SyvaTro.Tests.Range
{
    /// <summary>
    /// Answers the shared HttpExtensions client in place of the servers; tests that swap that
    /// static client join this collection so they never run side by side.
    /// </summary>
    [CollectionDefinition("HttpExtensions")]
    public class HttpExtensionsCollection
    {
    }

    internal class FakeRangeServer : HttpMessageHandler
    {
        /// <summary>
        /// Gets the request and its body text already read, so it can choose an answer by content.
        /// </summary>
        private readonly Func<HttpRequestMessage, string, HttpResponseMessage> _respond;

        public List<(HttpRequestMessage Request, string Body)> Requests { get; } = new();

        public FakeRangeServer(Func<HttpRequestMessage, string, HttpResponseMessage> respond)
        {
            _respond = respond;
            // Installing in the constructor replaces any earlier fake, so a test needs only to
            // create one.
            HttpExtensions.ReplaceHttpClient(new HttpClient(this));
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The body is read before the responder runs and kept, so tests can compare the exact
            // form text. It is null when the request has no content.
            var body = request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken);
            Requests.Add((request, body));
            var response = _respond(request, body);
            // Links the response back to its request, as a real HttpClient response would be.
            response.RequestMessage = request;
            return response;
        }

        public static HttpResponseMessage Json(object body, HttpStatusCode status = HttpStatusCode.OK)
        {
            // A string is sent as it is. Any other object is serialized with Json.NET.
            var text = body as string ?? JsonConvert.SerializeObject(body);
            return new HttpResponseMessage(status) { Content = new StringContent(text, Encoding.UTF8, "application/json") };
        }

        public static object Link(string href, string method = "GET") => new { href, method };

        /// <summary>
        /// An unsigned JWT; the clients read its claims without checking a signature.
        /// </summary>
        public static string Jwt(string sub)
        {
            // Base64url encoding: padding is trimmed, '+' becomes '-', and '/' becomes '_'.
            static string Encode(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            // The header says alg none, and the signature segment is left empty, so the token ends
            // in a bare dot.
            return Encode("{\"alg\":\"none\",\"typ\":\"JWT\"}") + "." + Encode("{\"sub\":\"" + sub + "\"}") + ".";
        }
    }
}
