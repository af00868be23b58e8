/*
 * Stands in for the range server in demo mode, implementing the range client with local objects
 * instead of network calls. InitializeAsync must run first: it fills ApiInfo and creates each demo
 * sub-API, passing this client to the bay, session, activity and invitation APIs so they share its
 * state. CreateTemporaryTokenAsync issues signed JWTs for the host or named guests and records
 * each one in TokenItems. FindGuest and FindHost combine those records with the demo session API's
 * sessions, and GetActivityBayPlayer and GetActivityEventPlayer turn the result into activity
 * player objects. Connection and websocket methods complete at once without doing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;
using SyvaTro.Api.Range.Abstractions.Models.Session;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.Demo.Api
{
    public class DemoRangeClient : IRangeClient
    {
        /// <summary>
        /// Symmetric key for the HMAC signature on demo tokens, converted to bytes as UTF-8.
        /// </summary>
        private const string DemoSigningKey = @"DEMO_SIGNING_KEY_PLACEHOLDER_REPLACE_WITH_A_KEY_OF_64_CHARACTERS";
        private readonly IDemoService _demoService;
        /// <summary>
        /// Typed views of the session and activity APIs. Both are null until InitializeAsync has
        /// assigned them, and FindGuest and FindHost dereference DemoSessionApi without a check.
        /// </summary>
        public DemoSessionApi DemoSessionApi => SessionApi as DemoSessionApi;
        public DemoActivityApi DemoActivityApi => ActivityApi as DemoActivityApi;

        /// <summary>
        /// Resolved from the MvvmCross container on first use, which happens when InitializeAsync
        /// builds the asset API.
        /// </summary>
        private readonly Lazy<System.IO.Abstractions.IFileSystem> _fileSystem = new Lazy<System.IO.Abstractions.IFileSystem>(() => MvvmCross.Mvx.IoCProvider.Resolve<System.IO.Abstractions.IFileSystem>());

        /// <summary>
        /// Holds one entry per created token, in creation order. FindHost takes the first entry as
        /// the host, and CreateWebsocket attaches sockets to entries whose Session matches.
        /// </summary>
        public List<TemporaryTokenItem> TokenItems { get; } = new List<TemporaryTokenItem>();

        public DemoRangeClient(IDemoService demoService)
        {
            _demoService = demoService;
        }

        public Task InitializeAsync(CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            // Only the "configuration" link has an address, and "sessions" is an empty link.
            // CurrentVersion echoes the requested API version.
            ApiInfo = new ApiInfo
            {
                CurrentVersion = apiVersion,
                Description = string.Empty,
                Links = new LinksDictionary<string, Link>
                {
                    {"sessions", new Link()},
                    {"configuration", new Link {Href = "https://localhost/1234"}}
                }
            };
            BayApi = new DemoBayApi(_demoService, this);
            ConfigurationApi = new DemoConfigurationApi(_demoService);
            AssetApi = new DemoAssetApi(_demoService, _fileSystem.Value, MvvmCross.Mvx.IoCProvider.Resolve<Microsoft.Extensions.Logging.ILogger<DemoAssetApi>>());
            SessionApi = new DemoSessionApi(this);
            ActivityApi = new DemoActivityApi(this);
            InvitationApi = new DemoInvitationApi(this);
            SimulatorApi = new DemoSimulatorApi();
            StrokeApi = new DemoStrokeApi();
            SiteMembershipApi = new DemoSiteMembershipsApi();
            // Site stays null when the demo service has no API data.
            Site = _demoService.ApiData?.SiteInfo;
            return Task.CompletedTask;
        }

        public Task<ApiInfo> GetApiInfoAsync(Uri siteUrl, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            return Task.FromResult(ApiInfo);
        }

        public Task DisconnectAsync()
        {
            return Task.CompletedTask;
        }

        public Task InitializeWebSocketAsync(bool allBays = true, CancellationToken cancellationToken = new CancellationToken(),
            string apiVersion = "1.0")
        {
            return Task.CompletedTask;
        }

        public Task<TemporaryToken> CreateTemporaryTokenAsync(string playerName = null,
            CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            // Signs with HMAC-SHA256 and uses a SHA-256 digest, keyed by the UTF-8 bytes of the
            // demo key.
            var signingCredentials = new SigningCredentials(
                new SymmetricSecurityKey(Encoding.UTF8.GetBytes(DemoSigningKey)),
                "http://www.w3.org/2001/04/xmldsig-more#hmac-sha256",
                "http://www.w3.org/2001/04/xmlenc#sha256");
            // A null name means the token is for the demo profile itself, so it reuses the
            // profile's subject id and sets temp-account to "false". Any other value, even an
            // empty string, gets a fresh Guid and "true". For example, "" yields a new id with
            // temp-account "true" but, being whitespace, no nickname claim.
            var playerId = playerName == null ? _demoService.Profile.Sub : Guid.NewGuid().ToString();
            var claims = new List<Claim>
            {
                new Claim("sub", playerId),
                new Claim("https://claims.syvatro.com/dr/temp-account", playerName == null ? "false" : "true")
            };
            if (!string.IsNullOrWhiteSpace(playerName))
            {
                claims.Add(new Claim("nickname", playerName));
            }
            var claimsIdentity = new ClaimsIdentity(claims);
            // The issuer ends with the manifest's site id, and is just "site-server." if the
            // service or manifest is null. Tokens expire 3650 days after issue.
            var securityTokenDescriptor = new SecurityTokenDescriptor
            {
                Issuer = @"site-server." + _demoService?.Manifest?.SiteId,
                Audience = "dr-site-api",
                Subject = claimsIdentity,
                IssuedAt = DateTime.UtcNow,
                Expires = DateTime.UtcNow + TimeSpan.FromDays(3650),
                SigningCredentials = signingCredentials
            };
            var tokenHandler = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler();
            // CreateJwtSecurityToken builds and signs the token. WriteToken serializes it to the
            // compact string returned as AccessToken.
            var token = tokenHandler.CreateJwtSecurityToken(securityTokenDescriptor);
            var tokenString = tokenHandler.WriteToken(token);
            var temporaryToken = new TemporaryToken
            {
                AccountId = playerId,
                AccessToken = tokenString
            };

            // Recorded so later lookups by account id or access token can find this token and its
            // nickname.
            TokenItems.Add(new TemporaryTokenItem()
            {
                TemporaryToken = temporaryToken,
                Nickname = playerName
            });
            return Task.FromResult(temporaryToken);
        }

        public Task<Site> GetRangeInfoAsync(CancellationToken cancellationToken = new CancellationToken(),
            string apiVersion = "1.0")
        {
            // Re-reads the site from the demo service on every call, replacing the value set
            // during initialization.
            Site = _demoService.ApiData.SiteInfo;
            return Task.FromResult(Site);
        }

        public Task<JObject> GetWsSubscriptionsAsync(CancellationToken cancellationToken = new CancellationToken(),
            string apiVersion = "1.0")
        {
            return Task.FromResult(JObject.FromObject(new { }));
        }

        [Obsolete]
        public Task SimulateShotAsync(SimulateShotRequest request, CancellationToken cancellationToken = new CancellationToken(),
            string apiVersion = "1.0")
        {
            return Task.CompletedTask;
        }

        public Task SendWebSocketMessage(string message)
        {
            return Task.CompletedTask;
        }

        public IWebSocket CreateWebsocket(LinkObject linkObject, string key)
        {
            // Delegates to the URL overload, which always returns a new DemoWebSocket, so the cast
            // succeeds.
            var ws = CreateWebsocket(null) as DemoWebSocket;
            // Only sessions are linked: the socket is stored on the first token item whose Session
            // equals this one. Other link objects get an unattached socket.
            if (linkObject is Session session)
            {
                var sessionItem = TokenItems.FirstOrDefault(i => i.Session == session);
                if (sessionItem != null) sessionItem.WebSocket = ws;
            }
            return ws;
        }

        public IWebSocket CreateWebsocket(string url)
        {
            return new DemoWebSocket();
        }

        public PlayerItem FindGuest(string guestPlayerId)
        {
            // Looks up in two steps: first the token by account id, then the guest session keyed
            // by that token's access token. A miss at either step returns null.
            var guestToken = TokenItems.FirstOrDefault(t => t.TemporaryToken.AccountId == guestPlayerId);

            if (guestToken == null) return null;

            // When no key matches, FirstOrDefault yields a default pair whose Value is null, which
            // the check below catches.
            var session = DemoSessionApi.GuestSessions.FirstOrDefault(s => s.Key.Token == guestToken.TemporaryToken.AccessToken).Value;

            if (session == null) return null;

            return new PlayerItem
            {
                Session = session,
                TokenItem = guestToken
            };
        }


        public async Task<PlayerItem> FindHost()
        {
            // Reads the stored access tokens and the profile from the settings service at call
            // time.
            var settingsService = MvvmCross.Mvx.IoCProvider.Resolve<ISettingsService>();
            var tokens = await settingsService.GetAccessTokens();

            // Never returns null. The token item is the first recorded one if any exist. Otherwise
            // it is a fresh item built from the settings profile, with the stored account id and
            // the localized player-one name as fallbacks and the first element of the stored token
            // tuple as access token.
            return new PlayerItem
            {
                Session = DemoSessionApi.CurrentSession,
                TokenItem = TokenItems.FirstOrDefault() ?? new TemporaryTokenItem
                {
                    TemporaryToken = new TemporaryToken()
                    {
                        AccountId = settingsService.Profile?.Id ?? settingsService.AccountId,
                        AccessToken = tokens.Item1
                    },
                    Nickname = settingsService.Profile?.Nickname ??  Strings.GamesPlayerOneText
                }
            };
        }

        public async Task<ActivityBayPlayer> GetActivityBayPlayer(string playerId)
        {
            // Guests take precedence. An id that matches no guest falls back to FindHost, which
            // never returns null, so any unknown id resolves to the host player.
            var guest = FindGuest(playerId);
            if (guest != null)
            {
                return new ActivityBayPlayer
                {
                    Id = guest.TokenItem.TemporaryToken.AccountId,
                    Nickname = guest.TokenItem.Nickname,
                    SessionId = guest.Session.SessionId,
                };
            }
            var host = await FindHost();
            if (host == null) return null;

            return new ActivityBayPlayer
            {
                Id = host.TokenItem.TemporaryToken.AccountId,
                Nickname = host.TokenItem.Nickname,
                SessionId = host.Session.SessionId,
            };
        }

        public async Task<ActivityEventPlayer> GetActivityEventPlayer(string playerId)
        {
            // Copies the same three fields from the bay player.
            var player = await GetActivityBayPlayer(playerId);
            if (player == null) return null;
            return new ActivityEventPlayer
            {
                Id = player.Id,
                Nickname = player.Nickname,
                SessionId = player.SessionId
            };
        }

        public Task<SiteTime> GetRangeInfoTimeAsync(CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            // Both times are the current UTC time with zone "UTC", so the local and UTC values
            // always agree.
            return Task.FromResult(new SiteTime()
            {
                UtcTime = DateTimeOffset.UtcNow,
                LocalTime = DateTimeOffset.UtcNow,
                Timezone = "UTC",
            });
        }

        public Task InitializeWebSocketAsync(CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            return Task.CompletedTask;
        }

        public Task SubscribeToMeasurementsAsync(CancellationToken ct, string connectionId = null, params string[] bays)
        {
            return Task.CompletedTask;
        }

        public ILogin Login { get; set; }

        public event EventHandler<LiveTrajectoryMessage> LiveTrajectory;

        public event EventHandler<StrokeMessage> Measurement;

        public event EventHandler<string> OtherWsMessage;

        public event EventHandler Disconnected;
        /// <summary>
        /// Null until InitializeAsync assigns it, so GetApiInfoAsync returns null before
        /// initialization.
        /// </summary>
        public ApiInfo ApiInfo { get; private set; }

        public bool IsConnected { get; set; }

        public Site Site { get; private set; }

        public IBayApi BayApi { get; private set; }

        public IActivityApi ActivityApi { get; private set; }

        public ISessionApi SessionApi { get; private set; }

        public IInvitationApi InvitationApi { get; private set; }

        public IConfigurationApi ConfigurationApi { get; private set; }

        public IAssetApi AssetApi { get; private set; }

        public IStrokeApi StrokeApi { get; private set; }

        public ISimulatorApi SimulatorApi { get; private set; }

        public ISiteMembershipApi SiteMembershipApi { get; private set; }

        public IRangeBookingApi BookingApi { get; private set; }
        public void Dispose()
        {

        }

        public Uri BaseUrl { get; }
    }
}
