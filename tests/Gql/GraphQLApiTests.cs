/*
 * Tests GraphQLApi against a real HttpListener on loopback. Listen starts the listener and points
 * the api at it, with a RefreshTokenLogin whose token stays valid for an hour. Answer takes one
 * request, parses its JSON body, writes a canned reply, and returns that body with the
 * Authorization header. Each test starts an api call without awaiting it, answers the call, and
 * only then awaits it, since the call cannot finish before Answer replies.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Authentication;
using SyvaTro.Api.Range.Gql;
using SyvaTro.Api.Range.Gql.Models;
using Xunit;

namespace SyvaTro.Tests.Gql
{
    public class GraphQLApiTests
    {
        [Fact]
        public async Task ProfileStats_PostsTheQueryWithTheToken_AndErrorsBecomeErrorResponseException()
        {
            using var server = Listen(out var api);

            // Started but not awaited, so Answer can pick up its request.
            var statsTask = api.GetProfileStats();
            var (request, authorization) = await Answer(server,
                "{\"data\":{\"me\":{\"scorecards\":[{\"grossScore\":82}],\"stat\":[],\"friends\":{\"accepted\":[],\"received\":[{\"id\":\"f-1\",\"status\":\"PENDING\"}]},\"profile\":{\"showEmail\":true}}}}");
            var stats = await statsTask;

            // The login's token is still valid, so "token-1" is sent as a Bearer token with no
            // refresh in between.
            Assert.Equal("Bearer token-1", authorization);
            Assert.Equal("ProfileStat", (string)request["operationName"]);
            Assert.StartsWith("query ProfileStat", (string)request["query"]);
            Assert.Equal(82, stats.Scorecards.Single().GrossScore);
            Assert.True(stats.FriendsConsents.ShowEmail);
            // The JSON status says PENDING, yet Status is expected to be Received, matching the
            // list the entry arrived in.
            Assert.Equal(FriendsStatus.Received, stats.Friends.Received.Single().Status);

            var failing = api.GetProfileStats();
            // A reply with an errors array and null data makes the call throw, with each message
            // carried as a Description.
            await Answer(server, "{\"errors\":[{\"message\":\"Not signed in\"}],\"data\":null}");
            var error = await Assert.ThrowsAsync<ErrorResponseException>(() => failing);
            Assert.Equal("Not signed in", error.Response.Errors.Single().Description);
        }

        /// <summary>
        /// String fields reach the models as the server sent them, so the app parses ISO times
        /// whatever its culture.
        /// </summary>
        [Fact]
        public async Task Activity_KeepsTheServersTimeText()
        {
            using var server = Listen(out var api);

            var activity = api.GetActivity("a-1", ActivityKind.RANGE_PRACTICE);
            await Answer(server, "{\"data\":{\"node\":{\"strokes\":[{\"measurement\":{\"time\":\"2026-01-25T16:08:14.5+00:00\"}}]}}}");
            // The time stays a string exactly as sent, so no culture is involved in reading it.
            Assert.Equal("2026-01-25T16:08:14.5+00:00", ((RangePracticeActivity)await activity).strokes.Single().measurement.time);
        }

        /// <summary>
        /// A listener on a free loopback port, and the client pointed at it.
        /// </summary>
        private static HttpListener Listen(out GraphQLApi api)
        {
            // Port 0 lets the OS choose a free port. The TcpListener runs only long enough to
            // learn that port and is stopped before HttpListener claims it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // An HttpListener prefix has to end with '/', hence the trailing slash.
            var endpoint = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/graphql/";
            listener.Stop();
            var server = new HttpListener();
            server.Prefixes.Add(endpoint);
            server.Start();
            var login = new RefreshTokenLogin("app", "token-1", "refresh-1", DateTimeOffset.UtcNow.AddHours(1));
            api = new GraphQLApi(NullLoggerFactory.Instance, () => login, () => endpoint);
            return server;
        }

        private static async Task<(JObject Request, string Authorization)> Answer(HttpListener server, string reply)
        {
            var context = await server.GetContextAsync();
            using var reader = new StreamReader(context.Request.InputStream);
            var request = JObject.Parse(await reader.ReadToEndAsync());
            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync(bytes);
            // Closing the response sends it, which lets the pending api call complete.
            context.Response.Close();
            return (request, context.Request.Headers["Authorization"]);
        }
    }
}
