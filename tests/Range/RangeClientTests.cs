/*
 * Tests drive a RangeClient against a FakeRangeServer, whose delegate turns each request and its
 * body into a canned response. The shared Site helper answers the root and rangeinfo documents, so
 * each test's delegate only handles the calls under test. ConnectAsync builds and initializes a
 * client. Each test then checks server.Requests, the recorded requests in order, for URLs,
 * methods, Authorization headers and bodies. The tests cover link following and paging, token
 * refresh on an invalid_token 401, the mapping of error statuses to ApiRequestException, session
 * stroke links, and the body that PerformAsync sends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using SyvaTro.Api.Range;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Models.Session;
using SyvaTro.Api.Range.Authentication;
using Xunit;
using static SyvaTro.Tests.Range.FakeRangeServer;

namespace SyvaTro.Tests.Range
{
    /// <summary>
    /// xUnit runs the tests of one named collection one at a time, so these never overlap with the
    /// other tests in "HttpExtensions".
    /// </summary>
    [Collection("HttpExtensions")]
    public class RangeClientTests
    {
        /// <summary>
        /// A HAL-style root whose _links map relation names to URLs; only create_temp_token carries
        /// the POST method, and the others use the default of the Link helper.
        /// </summary>
        private static readonly object ApiRoot = new
        {
            _links = new Dictionary<string, object>
            {
                ["rangeinfo"] = Link("http://site.test/api/rangeinfo"),
                ["bays"] = Link("http://site.test/api/bays"),
                ["session"] = Link("http://site.test/api/session"),
                ["create_temp_token"] = Link("http://site.test/api/temptoken", "POST"),
            }
        };

        /// <summary>
        /// The root and site documents every client reads first; null for any other path.
        /// </summary>
        internal static HttpResponseMessage Site(HttpRequestMessage request) => request.RequestUri.AbsolutePath switch
        {
            "/api" => Json(ApiRoot),
            "/api/rangeinfo" => Json(new { id = "site-1", facilityId = "facility-1" }),
            _ => null
        };

        /// <summary>
        /// InitializeAsync reads the root and then rangeinfo, so every connected client has already
        /// made two requests, at indexes 0 and 1 of server.Requests, before the test's own calls.
        /// </summary>
        internal static async Task<RangeClient> ConnectAsync(ILogin login)
        {
            var client = new RangeClient(NullLoggerFactory.Instance, login, "http://site.test");
            await client.InitializeAsync();
            return client;
        }

        [Fact]
        public async Task Initialize_FollowsRootLinks_AndBaysFollowNextPagesUntilThePageRepeats()
        {
            // An empty query serves page 1. Any query serves page 2, whose next link points back
            // at page 2 itself, so the client must stop on a repeated page rather than on a
            // missing link.
            var server = new FakeRangeServer((request, body) => Site(request) ?? (request.RequestUri.Query == ""
                ? Json(new { page = 1, items = new[] { new { id = "bay-1" } }, _links = new { next = Link("http://site.test/api/bays?page=2") } })
                : Json(new { page = 2, items = new[] { new { id = "bay-2" } }, _links = new { next = Link("http://site.test/api/bays?page=2") } })));

            var client = await ConnectAsync(new TokenOnlyLogin("token"));
            var bays = await client.BayApi.GetBaysAsync();

            Assert.Equal("site-1", client.Site.Id);
            Assert.Equal(new[] { "bay-1", "bay-2" }, bays.Select(b => b.Id));
            // Five requests: root, rangeinfo, bays, bays?page=2, and bays?page=2 again; the
            // repeated page ends the loop without adding bay-2 twice.
            Assert.Equal(5, server.Requests.Count);
            // The root is fetched without credentials; every request after it carries the login's
            // bearer token.
            Assert.Null(server.Requests[0].Request.Headers.Authorization);
            Assert.All(server.Requests.Skip(1), r => Assert.Equal("Bearer token", r.Request.Headers.Authorization.ToString()));
        }

        [Fact]
        public async Task InvalidToken_IsRefreshedOnce_AndTheRequestSentAgain()
        {
            // Site is tried first, which matters because the root request has no Authorization
            // header and reading its Parameter would throw.
            var server = new FakeRangeServer((request, body) => Site(request) ?? request.RequestUri.AbsolutePath switch
            {
                "/connect/token" => Json(new { access_token = "new", refresh_token = "refresh-2", expires_in = 3600 }),
                _ when request.Headers.Authorization.Parameter == "old" => InvalidToken(),
                _ => Json(new { sessionId = "session-1" }),
            });
            var login = new RefreshTokenLogin("app", "old", "refresh-1", DateTimeOffset.UtcNow.AddHours(1)) { BaseUrl = "http://login.test/any/path" };

            var client = await ConnectAsync(login);
            var session = await client.SessionApi.GetSessionAsync();

            Assert.Equal("session-1", session.SessionId);
            var refresh = server.Requests.Single(r => r.Request.RequestUri.AbsoluteUri == "http://login.test/connect/token");
            // The refresh is a form-encoded body carrying the old refresh token and the client id
            // given to the login.
            Assert.Equal("grant_type=refresh_token&refresh_token=refresh-1&client_id=app", refresh.Body);
            Assert.Equal("Bearer new", server.Requests.Last().Request.Headers.Authorization.ToString());
            // The login keeps the rotated refresh token from the token response.
            Assert.Equal("refresh-2", login.RefreshToken);
        }

        [Fact]
        public async Task ErrorStatus_ThrowsApiRequestExceptionWithTheBody_AndATokenThatCannotRefreshIsNotRetried()
        {
            // The error body is expected back verbatim in ResponseBody.
            const string notFound = "{\"errors\":[{\"code\":\"NoSession\"}]}";
            var server = new FakeRangeServer((request, body) => Site(request) ??
                (request.Headers.Authorization.Parameter == "stale" ? InvalidToken() : Json(notFound, HttpStatusCode.NotFound)));

            var client = await ConnectAsync(new TokenOnlyLogin("token"));
            var error = await Assert.ThrowsAsync<ApiRequestException>(() => client.SessionApi.GetSessionAsync());
            Assert.Equal(HttpStatusCode.NotFound, error.StatusCode);
            Assert.Equal(notFound, error.ResponseBody);

            // Swapping Login on a connected client makes later requests use the new token.
            client.Login = new TokenOnlyLogin("stale");
            var unauthorized = await Assert.ThrowsAsync<ApiRequestException>(() => client.SessionApi.GetSessionAsync());
            Assert.Equal(HttpStatusCode.Unauthorized, unauthorized.StatusCode);
            // Exactly one stale request: a TokenOnlyLogin has nothing to refresh with, so the 401
            // becomes an exception with no resend. The ?. skips the root request, which had no
            // header.
            Assert.Equal(1, server.Requests.Count(r => r.Request.Headers.Authorization?.Parameter == "stale"));
        }

        [Fact]
        public async Task SessionStrokes_AreListedAndDeletedThroughTheSessionStrokesLink()
        {
            var strokeId = Guid.NewGuid();
            // DELETE gets 204 with no body. Any other request gets one page whose empty _links has
            // no next, so listing stops after it.
            var server = new FakeRangeServer((request, body) => Site(request) ?? (request.Method == HttpMethod.Delete
                ? new HttpResponseMessage(HttpStatusCode.NoContent)
                : Json(new { page = 1, items = new[] { new { Id = strokeId } }, _links = new { } })));
            var client = await ConnectAsync(new TokenOnlyLogin(Jwt("p-1")));
            var session = JsonConvert.DeserializeObject<Session>("{\"_links\":{\"strokes\":{\"href\":\"http://site.test/api/session/strokes\",\"method\":\"GET\"}}}");
            var container = new SessionContainer(NullLoggerFactory.Instance, session, client, client.Login);

            var strokes = await container.GetStrokesAsync(true);
            await container.DeleteStrokeAsync(strokeId);

            Assert.Equal(strokeId, strokes.Single().Id);
            // Index 2 is the first request after connecting. Passing true shows up as
            // excludeMeasurements=false in the query.
            Assert.Equal("http://site.test/api/session/strokes?excludeMeasurements=false", server.Requests[2].Request.RequestUri.AbsoluteUri);
            // Deleting appends the stroke id to the strokes link URL.
            Assert.Equal((HttpMethod.Delete, $"http://site.test/api/session/strokes/{strokeId}"), (server.Requests[3].Request.Method, server.Requests[3].Request.RequestUri.AbsoluteUri));
        }

        [Fact]
        public async Task TypedCall_SendsItsContentAsTheStringCallDoes()
        {
            // No Site and no client here: the PerformAsync extension is called straight on a URL
            // string.
            var server = new FakeRangeServer((request, body) => Json(new { id = "bay-1" }));

            await "http://site.test/api/bays".PerformAsync<Dictionary<string, string>>("POST", null);
            await "http://site.test/api/bays".PerformAsync<Dictionary<string, string>>("POST", null, "{\"id\":\"bay-1\"}");
            await "http://site.test/api/bays".PerformAsync<Dictionary<string, string>>("PUT", null, new StringContent("name=Bay 1"));

            // No content is sent as "{}", a string as given, and an HttpContent as its own text.
            Assert.Equal(new[] { "{}", "{\"id\":\"bay-1\"}", "name=Bay 1" }, server.Requests.Select(r => r.Body));
        }

        /// <summary>
        /// A 401 whose WWW-Authenticate carries error="invalid_token"; the refresh test expects the
        /// client to refresh and resend on it.
        /// </summary>
        private static HttpResponseMessage InvalidToken()
        {
            var response = new HttpResponseMessage(HttpStatusCode.Unauthorized);
            response.Headers.WwwAuthenticate.Add(new AuthenticationHeaderValue("Bearer", "error=\"invalid_token\""));
            return response;
        }
    }
}
