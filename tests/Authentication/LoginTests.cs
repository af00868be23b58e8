/*
 * Tests the login classes against a FakeRangeServer, which takes over the shared HttpExtensions
 * client and records every request with its body. Each test can therefore check both the token a
 * login hands back and the exact form it posted. The password test covers caching, the expiry
 * derived from expires_in, and a 400 answer turning into AuthErrorException. The others cover the
 * Facebook token exchange, refreshing an expired token, and a temporary token obtained through the
 * range client. All of them swap a static client, so the class joins the HttpExtensions collection
 * and never runs beside other tests that do the same.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging.Abstractions;
using SyvaTro.Api.Range;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Models.Session;
using SyvaTro.Api.Range.Authentication;
using SyvaTro.Tests.Range;
using Xunit;
using static SyvaTro.Tests.Range.FakeRangeServer;

namespace SyvaTro.Tests.Authentication
{
    /// <summary>
    /// Joining this collection serializes the class with every other test that replaces the static
    /// HttpExtensions client. Run side by side, one test's responder could answer another test's
    /// request.
    /// </summary>
    [Collection("HttpExtensions")]
    public class LoginTests
    {
        [Fact]
        public async Task PasswordLogin_PostsThePasswordGrantOnce_AndARejectionBecomesAuthErrorException()
        {
            // The responder hands out a token only when the form body carries the right password.
            // Any other body gets a 400 with an OAuth-style error, which the second half of the
            // test relies on.
            var server = new FakeRangeServer((request, body) => body.Contains("password=secret")
                ? Json(new { access_token = "token-1", refresh_token = "refresh-1", expires_in = 3600 })
                : Json(new { error = "invalid_grant", error_description = "Wrong password" }, HttpStatusCode.BadRequest));
            var login = new UserNamePasswordLogin("app", "anna", "secret", new[] { "openid", "profile" }) { BaseUrl = "http://login.test" };

            Assert.Equal("token-1", await login.GetToken(CancellationToken.None));
            // While the first token is still valid, the second call is served from the login
            // itself, so Requests stays at a single entry.
            Assert.Equal("token-1", await login.GetToken(CancellationToken.None));
            Assert.Single(server.Requests);
            Assert.Equal("http://login.test/connect/token", server.Requests[0].Request.RequestUri.AbsoluteUri);
            // The two scopes arrive joined by '+', the form encoding of a space.
            Assert.Equal("grant_type=password&username=anna&password=secret&client_id=app&scope=openid+profile", server.Requests[0].Body);
            // An expires_in of 3600 puts the expiration about an hour out. The 3500-second bound
            // leaves slack for the time the call takes.
            Assert.True(login.TokenExpiration > DateTimeOffset.UtcNow.AddSeconds(3500));

            // This login has no cached token and posts "guess", so the responder takes its 400
            // branch.
            var wrong = new UserNamePasswordLogin("app", "anna", "guess", new[] { "openid" }) { BaseUrl = "http://login.test" };
            var error = await Assert.ThrowsAsync<AuthErrorException>(() => wrong.GetToken(CancellationToken.None));
            Assert.Equal("Wrong password", error.ErrorResponse.ErrorDescription);
        }

        [Fact]
        public async Task FacebookLogin_ExchangesTheFacebookToken_AndTellsListenersOfTheNewToken()
        {
            var server = new FakeRangeServer((request, body) => Json(new { access_token = "token-fb", expires_in = 3600 }));
            var login = new FacebookLogin("app", "fb-token", new[] { "openid" }, false, null) { BaseUrl = "http://login.test" };
            var changes = 0;
            // Counts LoginChanged raises. A single token fetch is expected to raise it exactly
            // once.
            login.LoginChanged += (sender, args) => changes++;

            Assert.Equal("token-fb", await login.GetToken(CancellationToken.None));
            // The false passed to the constructor shows up in the form as create_account=false.
            Assert.Equal("grant_type=fb_access_token&token=fb-token&client_id=app&scope=openid&create_account=false", server.Requests[0].Body);
            Assert.Equal(1, changes);
        }

        [Fact]
        public async Task RefreshTokenLogin_RefreshesAnExpiredToken()
        {
            var server = new FakeRangeServer((request, body) => Json(new { access_token = "fresh", expires_in = 600 }));
            // The expiry lies a minute in the past, so GetToken has to use refresh-1 instead of
            // returning "expired".
            var login = new RefreshTokenLogin("app", "expired", "refresh-1", DateTimeOffset.UtcNow.AddMinutes(-1)) { BaseUrl = "http://login.test" };

            Assert.Equal("fresh", await login.GetToken(CancellationToken.None));
            Assert.Equal("grant_type=refresh_token&refresh_token=refresh-1&client_id=app", server.Requests[0].Body);
            Assert.True(login.IsRefreshable);
            // The answer issued no new refresh token, so the next refresh sends the same one.
            Assert.Equal("refresh-1", login.RefreshToken);
        }

        [Fact]
        public async Task TemporaryLogin_UsesTheTokenFromCreateTempToken()
        {
            // The token's sub claim and account_id are both guest-7, so the PlayerId check below
            // holds whichever of the two the container reads.
            var token = Jwt("guest-7");
            // Requests that RangeClientTests.Site recognizes get its answer; anything it returns
            // null for falls through to the temporary-token reply.
            var server = new FakeRangeServer((request, body) => RangeClientTests.Site(request) ??
                Json(new { account_id = "guest-7", access_token = token, _links = new { } }));
            var client = await RangeClientTests.ConnectAsync(null);

            var temporaryToken = await client.CreateTemporaryTokenAsync("Guest");
            var login = new TempAuthenticationLogin(NullLoggerFactory.Instance, temporaryToken);
            // The container is built over the temporary login, and its PlayerId is expected to be
            // the guest account.
            var container = new SessionContainer(NullLoggerFactory.Instance, new Session(), client, login);

            // The earlier entries come from setting up the client. The third request carries the
            // player name and is sent with no Authorization header.
            Assert.Equal("{\"playerName\":\"Guest\"}", server.Requests[2].Body);
            Assert.Null(server.Requests[2].Request.Headers.Authorization);
            Assert.Equal(token, await login.GetToken(CancellationToken.None));
            Assert.Equal("guest-7", container.PlayerId);
        }
    }
}
