using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Gql;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

namespace SyvaTro.Tests.App.Jobs
{
    /// <summary>
    /// The seeded golfer: signs in through the app's own screens, or plays on the stand-in server
    /// as another device of the same account would.
    /// </summary>
    public static class Golfer
    {
        public const string Email = "golfer@example.com";
        public const string Password = "range-golfer-1";

        /// <summary>
        /// From a fresh start: what's new, get started, sign in on the login page, the main tabs.
        /// </summary>
        public static async Task<MainActivityViewModel> SignInAsync(AppTestHost app)
        {
            await app.Send("CloseCommand");
            await app.WaitFor<GetStartedViewModel>();
            await app.Send("SignInCommand");
            await app.WaitFor<LoginViewModel>();
            await app.Send("ExecuteOidcCommand");
            await app.Send(Email);
            await app.Send(Password);
            var main = await app.WaitFor<MainActivityViewModel>();
            await AppTestHost.WaitUntil(() => app.Resolve<IProfileService>().Profile != null);
            return main;
        }

        /// <summary>
        /// A practice on bay 1 with one simulated shot of the club, ended; gives the activity id.
        /// </summary>
        public static async Task<string> PracticeAsync(Uri server, string club, double carry)
        {
            using var http = await ClientAsync(server);
            async Task<JsonNode> Post(string path, object body) => await Json(await http.PostAsJsonAsync(path, body));
            var session = (string)(await Post("api/sessions", new { }))["sessionId"];
            var activity = (string)(await Post($"api/sessions/{session}/activities", new { kind = "Practice", type = "urn:syvatro:dr:practice:1" }))["id"];
            await Post("api/bays/bay-1/players", new { activityId = activity });
            await Post($"api/activities/{activity}/club", new { clubId = club });
            await Post("api/simulator/shots", new { bayId = "bay-1", carry, speedFactor = 50, skipLiveMeasurements = true });
            await AppTestHost.WaitUntil(() => Json(http.GetAsync($"api/activities/{activity}/strokes").Result).Result["items"]?.AsArray().Count > 0);
            await Post($"api/activities/{activity}/end", new { });
            return activity;
        }

        /// <summary>
        /// What the server holds of the golfer's profile.
        /// </summary>
        public static async Task<JsonNode> ProfileAsync(Uri server)
        {
            using var http = await ClientAsync(server);
            return await Json(await http.GetAsync("api/account/profile"));
        }

        /// <summary>
        /// A kiosk's PIN code for quick login, as the kiosk registers it with the cloud.
        /// </summary>
        public static async Task<string> KioskPinAsync(Uri server)
        {
            using var http = await ClientAsync(server);
            return (string)(await Json(await http.PostAsJsonAsync("api/pincodes", new { hostId = "kiosk-1", sessionId = "kiosk-session-1" })))["pinCode"];
        }

        /// <summary>
        /// A GraphQL operation, by the file of its query text in SyvaTro.Api.Range.Gql, as a seeded player's own
        /// device sends it; gives its data.
        /// </summary>
        public static async Task<JsonNode> GraphqlAsync(Uri server, string email, string password, string file, object variables)
        {
            using var resource = typeof(GraphQLApi).Assembly.GetManifestResourceStream("SyvaTro.Api.Range.Gql." + file);
            var query = await new StreamReader(resource).ReadToEndAsync();
            using var http = await ClientAsync(server, email, password);
            var operation = query.Split('(', '{')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries).Last();
            return (await Json(await http.PostAsJsonAsync("graphql", new { operationName = operation, query, variables })))["data"];
        }

        private static async Task<HttpClient> ClientAsync(Uri server, string email = Email, string password = Password)
        {
            var http = new HttpClient { BaseAddress = server };
            var token = await http.PostAsync("connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "password", ["username"] = email, ["password"] = password, ["client_id"] = "tests"
            }));
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)(await Json(token))["access_token"]);
            return http;
        }

        private static async Task<JsonNode> Json(HttpResponseMessage response)
        {
            response.EnsureSuccessStatusCode();
            return JsonNode.Parse(await response.Content.ReadAsStringAsync()) ?? new JsonObject();
        }
    }
}
