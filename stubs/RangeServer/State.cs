// Part of the RangeServer stand-in (see Program.cs): the in-memory state of the site, cloud and login
// servers, seeded from seed.json, the JSON views the clients read, and the session websockets that
// carry the live events. Callers lock the instance around every read or change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;

public class State
{
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);
    public static readonly JsonNodeOptions CaseInsensitive = new() { PropertyNameCaseInsensitive = true };

    public JsonObject Seed { get; }
    public JsonObject Site => Seed["site"].AsObject();
    public string SiteId => (string)Site["id"];
    public List<JsonObject> Bays { get; }
    public List<JsonObject> Targets { get; }
    public List<JsonObject> LaunchAreas { get; }
    public Jwt Jwt { get; } = new();
    public Random Random { get; } = new();
    public List<Account> Accounts { get; } = new();
    public List<Session> Sessions { get; } = new();
    public List<Activity> Activities { get; } = new();
    // Past activities of accounts from their other devices (course rounds, sessions, tests), as seeded.
    public List<JsonObject> PastActivities { get; }
    public List<Invitation> Invitations { get; } = new();
    public List<Friendship> Friendships { get; } = new();
    public Dictionary<string, Grant> Grants { get; } = new();
    public List<PinCode> PinCodes { get; } = new();

    private State(JsonObject seed)
    {
        Seed = seed;
        PastActivities = seed["pastActivities"]?.AsArray().Select(a => a.AsObject()).ToList() ?? new List<JsonObject>();
        Bays = seed["bays"].AsArray().Select(b => b.AsObject()).ToList();
        Targets = seed["targets"].AsArray().Select(t => t.AsObject()).ToList();
        Bays.ForEach(b => b["worldLocation"] = World(b["siteLocation"]));
        Targets.ForEach(t => t["worldCoordinate"] = World(t["siteLocation"]));
        LaunchAreas = seed["launchAreas"].AsArray().Select(area => new JsonObject
        {
            ["id"] = (string)area["id"],
            ["name"] = (string)area["name"],
            ["isActive"] = true,
            ["isValid"] = true,
            ["description"] = "",
            ["createdAt"] = DateTimeOffset.UtcNow,
            ["lastUpdatedAt"] = DateTimeOffset.UtcNow,
            ["vertices"] = new JsonArray(area["points"].AsArray().Select(p => (JsonNode)new JsonObject
            {
                ["sitePoint"] = new JsonObject { ["X"] = (double)p[0], ["Y"] = (double)p[1], ["Z"] = (double)p[2] },
                ["worldPoint"] = World(new JsonObject { ["X"] = (double)p[0], ["Y"] = (double)p[1], ["Z"] = (double)p[2] })
            }).ToArray())
        }).ToList();

        Accounts.Add(SeededAccount(seed["account"]));
        // The other players, in the account's shape, for friends and games between accounts.
        Accounts.AddRange(seed["players"]?.AsArray().Select(SeededAccount) ?? Enumerable.Empty<Account>());
    }

    private Account SeededAccount(JsonNode seeded)
    {
        var account = new Account
        {
            Sub = (string)seeded["sub"],
            Username = (string)seeded["username"],
            Password = (string)seeded["password"],
            Email = (string)seeded["email"],
            Nickname = (string)seeded["nickname"],
            GivenName = (string)seeded["givenName"],
            FamilyName = (string)seeded["familyName"],
            Hcp = (double?)seeded["hcp"],
            MembershipExpiresAt = (DateTimeOffset?)seeded["membershipExpiresAt"],
            Scopes = seeded["scopes"].AsArray().Select(s => (string)s).ToArray()
        };
        foreach (var type in seeded["bag"].AsArray().Select(t => (string)t))
        {
            account.Bag.Add(NewBagClub(account, ClubName(type), type, false));
        }

        return account;
    }

    public static State Load(string path) => new(JsonNode.Parse(File.ReadAllText(path)).AsObject());

    public Account FindAccount(string sub) => Accounts.FirstOrDefault(a => a.Sub == sub);

    public Session OpenSession(string sub) => Sessions.LastOrDefault(s => s.Sub == sub && !s.Ended);

    public Activity ActivityOnBay(string bayId) =>
        Activities.FirstOrDefault(a => a.EndedAt == null && a.Bays.Any(b => b.BayId == bayId && b.EndedAt == null));

    public IEnumerable<Session> SessionsOf(Activity activity, string exceptSub = null) =>
        activity.Players.Where(p => p.Sub != exceptSub).Select(p => Sessions.FirstOrDefault(s => s.Id == p.SessionId)).Where(s => s != null);

    public Account AddTempAccount(string nickname)
    {
        var account = new Account { Sub = Guid.NewGuid().ToString(), Nickname = nickname, Temp = true, Scopes = new[] { "dr:play" } };
        Accounts.Add(account);
        return account;
    }

    /// <summary>
    /// An account made on the sign-up page: the user name is its e-mail address and, before the @,
    /// its player name.
    /// </summary>
    public Account AddAccount(string username, string password)
    {
        var account = new Account
        {
            Sub = Guid.NewGuid().ToString(), Username = username, Password = password, Email = username, Nickname = username.Split('@')[0],
            Scopes = new[] { "openid", "profile", "offline_access", "dr:play" }
        };
        Accounts.Add(account);
        return account;
    }

    public string TempToken(Account account)
    {
        var claims = TokenClaims(account, "site-server." + SiteId, "dr-site-api", TimeSpan.FromDays(30));
        claims["https://claims.syvatro.com/dr/temp-account"] = "true";
        return Jwt.Issue(claims);
    }

    public string AccessToken(Account account, string issuer, string clientId)
    {
        var claims = TokenClaims(account, issuer, "syvatro-range-api", TimeSpan.FromSeconds(TokenLifetime));
        claims["client_id"] = clientId;
        claims["scope"] = new JsonArray(account.Scopes.Select(s => (JsonNode)s).ToArray());
        claims["email"] = account.Email;
        return Jwt.Issue(claims);
    }

    public int TokenLifetime => (int)Seed["tokenLifetimeSeconds"];

    public static JsonObject TokenClaims(Account account, string issuer, string audience, TimeSpan lifetime)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var claims = new JsonObject
        {
            ["iss"] = issuer,
            ["aud"] = audience,
            ["sub"] = account.Sub,
            ["jti"] = Guid.NewGuid().ToString("N"),
            ["iat"] = now,
            ["nbf"] = now,
            ["exp"] = now + (long)lifetime.TotalSeconds
        };
        if (account.Nickname != null)
        {
            claims["nickname"] = account.Nickname;
        }

        return claims;
    }

    /// <summary>
    /// Sends one envelope { type, subType, id, time, payload } to every socket of the sessions.
    /// </summary>
    public static void Send(IEnumerable<Session> sessions, string type, object payload, string subType = null, DateTimeOffset? time = null)
    {
        var text = Envelope(type, payload, subType, time);
        foreach (var socket in sessions.Distinct().SelectMany(s => s.Sockets).ToList())
        {
            socket.Post(text);
        }
    }

    public static string Envelope(string type, object payload, string subType = null, DateTimeOffset? time = null) =>
        JsonSerializer.Serialize(new { type, subType, id = Guid.NewGuid().ToString(), time = time ?? DateTimeOffset.UtcNow, payload }, Json);

    public static JsonObject EventArgs(Activity activity) => new()
    {
        ["eventId"] = Guid.NewGuid().ToString(),
        ["eventTimestamp"] = DateTimeOffset.UtcNow,
        ["activity"] = new JsonObject { ["id"] = activity.Id, ["kind"] = activity.Kind, ["type"] = activity.Type }
    };

    public static JsonObject Links(params (string Rel, string Method, string Href)[] links)
    {
        var result = new JsonObject();
        foreach (var (rel, method, href) in links)
        {
            result[rel] = new JsonObject { ["href"] = href, ["method"] = method, ["templated"] = href.Contains('{') };
        }

        return result;
    }

    /// <summary>
    /// One page of a paged reply (copies, so it can be written outside the lock); page and pageSize
    /// come from the query, and a next link is given while items remain.
    /// </summary>
    public static object Page(IEnumerable<object> all, HttpRequest request)
    {
        var items = all.Select(i => i is JsonNode node ? node.DeepClone() : i).ToList();
        var page = int.TryParse(request.Query["page"], out var p) && p > 0 ? p : 1;
        var size = int.TryParse(request.Query["pageSize"], out var s) && s > 0 ? s : 100;
        var links = new JsonObject();
        if (page * size < items.Count)
        {
            var query = new QueryBuilder(request.Query.Where(q => q.Key != "page").SelectMany(q => q.Value.Select(v => KeyValuePair.Create(q.Key, v))));
            query.Add("page", (page + 1).ToString());
            links["next"] = new JsonObject { ["href"] = $"{request.Scheme}://{request.Host}{request.Path}{query}", ["method"] = "GET" };
        }

        return new { page, pageSize = size, pageCount = (items.Count + size - 1) / size, total = items.Count, items = items.Skip((page - 1) * size).Take(size), _links = links };
    }

    public JsonObject BayView(string baseUrl, JsonObject bay)
    {
        var view = bay.DeepClone().AsObject();
        var id = (string)bay["id"];
        var occupied = ActivityOnBay(id) != null;
        view["isDynamic"] = (bool?)bay["isDynamic"] == true;
        view["isOccupied"] = occupied;
        view["isClaimable"] = !occupied;
        view["availability"] = occupied ? "Occupied" : "Available";
        view["_links"] = Links(("add_player", "POST", $"{baseUrl}/api/bays/{id}/players"), ("select_player", "POST", $"{baseUrl}/api/bays/{id}/current_player"));
        return view;
    }

    /// <summary>
    /// The dynamic bay (a spot on the grass) that a ball launched at the site location [x, y, z] is
    /// hit from: a dynamic bay within a metre of it, else a new one there. Null when the location
    /// lies in no launch area.
    /// </summary>
    public JsonObject DynamicBay(JsonNode location)
    {
        var at = (location as JsonArray)?.Select(v => (double)v).ToArray();
        if (at?.Length != 3 || !Seed["launchAreas"].AsArray().Any(a => Inside(a["points"].AsArray(), at[0], at[2])))
        {
            return null;
        }

        var dynamicBays = Bays.Where(b => (bool?)b["isDynamic"] == true).ToList();
        var bay = dynamicBays.FirstOrDefault(b => Math.Abs((double)b["siteLocation"]["X"] - at[0]) < 1 && Math.Abs((double)b["siteLocation"]["Z"] - at[2]) < 1);
        if (bay == null)
        {
            var number = dynamicBays.Count + 1;
            bay = new JsonObject
            {
                ["id"] = "dynamic-bay-" + number,
                ["name"] = "Grass " + number,
                ["description"] = "",
                ["siteLocation"] = new JsonObject { ["X"] = at[0], ["Y"] = at[1], ["Z"] = at[2] },
                ["isDynamic"] = true
            };
            bay["worldLocation"] = World(bay["siteLocation"]);
            Bays.Add(bay);
        }

        return bay;
    }

    /// <summary>
    /// Sends a DynamicBayLaunchMeasurementEvent for a ball hit from the dynamic bay to every socket
    /// whose session listens for them; gives its payload.
    /// </summary>
    public JsonObject AnnounceLaunch(JsonObject bay)
    {
        var at = bay["siteLocation"];
        var occupied = ActivityOnBay((string)bay["id"]) != null;
        var launch = new JsonObject
        {
            ["id"] = Guid.NewGuid().ToString(),
            ["bayId"] = (string)bay["id"],
            ["bayName"] = (string)bay["name"],
            ["bayPosition"] = new JsonArray((double)at["X"], (double)at["Y"], (double)at["Z"]),
            ["teePosition"] = new JsonArray((double)at["X"], (double)at["Y"], (double)at["Z"]),
            ["isOccupied"] = occupied,
            ["isBayClaimable"] = !occupied,
            ["timestamp"] = DateTimeOffset.UtcNow
        };
        var text = Envelope("DynamicBayLaunchMeasurementEvent", launch);
        foreach (var session in Sessions.Where(s => !s.Ended))
        {
            session.Sockets.Where(s => session.LaunchListeners.Contains(s.ConnectionId)).ToList().ForEach(s => s.Post(text));
        }

        return launch;
    }

    /// <summary>
    /// Whether the point (x, z) lies in the polygon of [x, y, z] points (even-odd rule).
    /// </summary>
    private static bool Inside(JsonArray polygon, double x, double z)
    {
        var inside = false;
        for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
        {
            double xi = (double)polygon[i][0], zi = (double)polygon[i][2], xj = (double)polygon[j][0], zj = (double)polygon[j][2];
            if ((zi > z) != (zj > z) && x < (xj - xi) * (z - zi) / (zj - zi) + xi)
            {
                inside = !inside;
            }
        }

        return inside;
    }

    public JsonObject SessionView(string baseUrl, Session session)
    {
        var path = $"{baseUrl}/api/sessions/{session.Id}";
        return new JsonObject
        {
            ["sessionId"] = session.Id,
            ["startedAt"] = session.StartedAt,
            ["durationInSeconds"] = ((session.EndedAt ?? DateTimeOffset.UtcNow) - session.StartedAt).TotalSeconds,
            ["hasStarted"] = true,
            ["hasEnded"] = session.Ended,
            ["clientInfo"] = session.ClientInfo?.DeepClone(),
            ["_links"] = Links(
                ("endsession", "POST", path + "/end"),
                ("keepalive", "POST", path + "/keepalive"),
                ("create_activity", "POST", path + "/activities"),
                ("incoming_invitations", "GET", path + "/invitations/incoming"),
                ("strokes", "GET", path + "/strokes"),
                ("subscribe_dynamicbay_launch_measurements", "POST", path + "/dynamicbay_launch_measurements/subscribe"),
                ("unsubscribe_dynamicbay_launch_measurements", "POST", path + "/dynamicbay_launch_measurements/unsubscribe"),
                ("all_notifications", "GET", "ws" + path.Substring(4) + "/notifications"))
        };
    }

    public JsonObject PlayerView(Player player) => new()
    {
        ["id"] = player.Sub,
        ["nickname"] = player.Nickname,
        ["sessionId"] = player.SessionId,
        ["selectedClubId"] = player.ClubId,
        ["selectedTargetId"] = player.TargetId,
        ["bay"] = player.BayId == null ? null : new JsonObject { ["id"] = player.BayId, ["name"] = BayName(player.BayId) }
    };

    public static JsonObject EventPlayer(Player player) => new() { ["id"] = player.Sub, ["nickname"] = player.Nickname, ["sessionId"] = player.SessionId };

    public string BayName(string bayId) => (string)Bays.FirstOrDefault(b => (string)b["id"] == bayId)?["name"];

    public JsonObject ActivityBayView(Activity activity, ActivityBay bay) => new()
    {
        ["id"] = bay.BayId,
        ["name"] = BayName(bay.BayId),
        ["startedAt"] = bay.StartedAt,
        ["endedAt"] = bay.EndedAt,
        ["activePlayerId"] = bay.ActivePlayer,
        ["players"] = new JsonArray(activity.Players.Where(p => p.BayId == bay.BayId).Select(p => (JsonNode)EventPlayer(p)).ToArray()),
        ["_links"] = new JsonObject()
    };

    public JsonObject ActivityView(string baseUrl, Activity activity)
    {
        var path = $"{baseUrl}/api/activities/{activity.Id}";
        return new JsonObject
        {
            ["id"] = activity.Id,
            ["kind"] = activity.Kind,
            ["type"] = activity.Type,
            ["endReason"] = activity.EndReason,
            ["siteId"] = SiteId,
            ["createdAt"] = activity.CreatedAt,
            ["endedAt"] = activity.EndedAt,
            ["expiresAt"] = activity.CreatedAt.AddHours(12),
            ["players"] = new JsonArray(activity.Players.Select(p => (JsonNode)PlayerView(p)).ToArray()),
            ["bays"] = new JsonArray(activity.Bays.Select(b => (JsonNode)ActivityBayView(activity, b)).ToArray()),
            ["activityData"] = activity.ActivityData?.DeepClone(),
            ["facility"] = new JsonObject { ["id"] = (string)Site["facilityId"], ["name"] = (string)Site["displayName"] },
            ["sessionIds"] = new JsonArray(activity.Players.Select(p => (JsonNode)p.SessionId).ToArray()),
            ["isMultiBayActivity"] = activity.Bays.Count > 1,
            ["isMultiPlayerActivity"] = activity.Players.Count > 1,
            ["_links"] = Links(
                ("club", "POST", path + "/club"),
                ("target", "POST", path + "/target"),
                ("end_activity", "POST", path + "/end"),
                ("leave_activity", "POST", path + "/leave"),
                ("strokes", "GET", path + "/strokes"),
                ("invite", "POST", path + "/invitations"),
                ("post_message", "POST", path + "/messages"))
        };
    }

    public JsonObject InvitationView(string baseUrl, Invitation invitation)
    {
        var activity = Activities.First(a => a.Id == invitation.ActivityId);
        var path = $"{baseUrl}/api/invitations/{invitation.Id}";
        return new JsonObject
        {
            ["id"] = invitation.Id,
            ["activity"] = ActivityView(baseUrl, activity),
            ["sentAt"] = invitation.SentAt,
            ["from"] = PlayerView(invitation.From),
            ["to"] = new JsonObject { ["id"] = invitation.ToSub, ["nickname"] = FindAccount(invitation.ToSub)?.Nickname, ["sessionId"] = invitation.ToSessionId },
            ["_links"] = Links(("accept", "POST", path + "/accept"), ("decline", "POST", path + "/decline"))
        };
    }

    public static JsonObject ProfileView(string baseUrl, Account account) => new()
    {
        ["sub"] = account.Sub,
        ["given_name"] = account.GivenName,
        ["family_name"] = account.FamilyName,
        ["email"] = account.Email,
        ["nickname"] = account.Nickname,
        ["hcp"] = account.Hcp,
        ["birthdate"] = account.Birthdate,
        ["gender"] = account.Gender,
        ["AcceptedMarketingConsent"] = account.MarketingConsent,
        ["AcceptedFacilityMarketingConsent"] = account.FacilityMarketingConsent,
        ["picture"] = account.Picture == null ? null : $"{baseUrl}/api/account/picture/{account.Sub}",
        ["_links"] = account.Picture == null ? new JsonObject() : Links(("remove_profile_picture", "DELETE", $"{baseUrl}/api/account/picture"))
    };

    public JsonObject NewBagClub(Account account, string displayName, string clubHeadType, bool isRetired)
    {
        return new JsonObject
        {
            ["id"] = Guid.NewGuid().ToString(),
            ["type"] = ClubKind(clubHeadType),
            ["displayName"] = displayName,
            ["isRetired"] = isRetired,
            ["playerId"] = account.Sub,
            ["data"] = new JsonObject { ["clubHead"] = new JsonObject { ["type"] = clubHeadType, ["kind"] = ClubKind(clubHeadType) } },
            ["createdAt"] = DateTimeOffset.UtcNow,
            ["lastUpdatedAt"] = DateTimeOffset.UtcNow
        };
    }

    public static string ClubName(string type) => Regex.Replace(type, "(?<=[a-z0-9])(?=[A-Z])", " ");

    public static string ClubKind(string type) =>
        type == "Driver" || type.Contains("Wood") ? "Wood" :
        new[] { "Iron", "Hybrid", "Wedge", "Putter" }.FirstOrDefault(type.Contains) ?? "Other";

    /// <summary>
    /// Site coordinates (X north, Y up, Z east, metres) as a position near the seeded origin.
    /// </summary>
    private JsonObject World(JsonNode site)
    {
        var origin = Seed["origin"];
        var lat = (double)origin["lat"];
        return new JsonObject
        {
            ["lat"] = lat + (double)site["X"] / 111320,
            ["lon"] = (double)origin["lon"] + (double)site["Z"] / (111320 * Math.Cos(lat * Math.PI / 180)),
            ["altitude"] = (double)origin["altitude"] + (double)site["Y"],
            ["horizontalAccuracy"] = 0.5
        };
    }

    public class Account
    {
        public string Sub { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string Nickname { get; set; }
        public string GivenName { get; set; }
        public string FamilyName { get; set; }
        public string Gender { get; set; }
        public DateTime? Birthdate { get; set; }
        public double? Hcp { get; set; }
        public double? PreviousHcp { get; set; }
        public bool Temp { get; set; }
        public bool? MarketingConsent { get; set; }
        public bool? FacilityMarketingConsent { get; set; }
        public string[] Scopes { get; set; }
        // The range membership that a test's own seed may grant; the default seed grants none.
        public DateTimeOffset? MembershipExpiresAt { get; set; }
        public byte[] Picture { get; set; }
        public List<JsonObject> Bag { get; } = new();
        public Dictionary<string, JsonObject> Consents { get; } = new();
        public Dictionary<string, bool> Privacy { get; } = new() { ["searchAnyone"] = true, ["searchPlayed"] = false, ["searchNobody"] = false };
    }

    public class Session
    {
        public string Id { get; } = Guid.NewGuid().ToString();
        public string Sub { get; set; }
        public JsonNode ClientInfo { get; set; }
        public DateTimeOffset StartedAt { get; } = DateTimeOffset.UtcNow;
        public DateTimeOffset? EndedAt { get; set; }
        public DateTimeOffset LastSeen { get; set; } = DateTimeOffset.UtcNow;
        public bool Ended => EndedAt != null;
        public List<Socket> Sockets { get; } = new();
        // The connection ids of the session's sockets that listen for dynamic-bay launches.
        public HashSet<string> LaunchListeners { get; } = new();
    }

    public class Activity
    {
        public string Id { get; } = Guid.NewGuid().ToString();
        public string Kind { get; set; }
        public string Type { get; set; }
        public DateTimeOffset CreatedAt { get; } = DateTimeOffset.UtcNow;
        public DateTimeOffset? EndedAt { get; set; }
        public string EndReason { get; set; }
        public bool Hidden { get; set; }
        public JsonNode ActivityData { get; set; }
        public List<Player> Players { get; } = new();
        public List<ActivityBay> Bays { get; } = new();
        public List<JsonObject> Strokes { get; } = new();
        public List<JsonObject> Events { get; } = new();
    }

    public class Player
    {
        public string Sub { get; set; }
        public string Nickname { get; set; }
        public string SessionId { get; set; }
        public string ClubId { get; set; }
        public string TargetId { get; set; }
        public string BayId { get; set; }
    }

    public class ActivityBay
    {
        public string BayId { get; set; }
        public DateTimeOffset StartedAt { get; } = DateTimeOffset.UtcNow;
        public DateTimeOffset? EndedAt { get; set; }
        public string ActivePlayer { get; set; }
    }

    public class Invitation
    {
        public string Id { get; } = Guid.NewGuid().ToString();
        public string ActivityId { get; set; }
        public Player From { get; set; }
        public string ToSub { get; set; }
        public string ToSessionId { get; set; }
        public DateTimeOffset SentAt { get; } = DateTimeOffset.UtcNow;
        public string Status { get; set; } = "Pending";
    }

    public class Friendship
    {
        public string Id { get; } = Guid.NewGuid().ToString();
        public string FromSub { get; set; }
        public string ToSub { get; set; }
        public string Status { get; set; } = "PENDING";
        public DateTimeOffset CreatedAt { get; } = DateTimeOffset.UtcNow;
    }

    /// <summary>
    /// What an authorization code or a refresh token stands for.
    /// </summary>
    public class Grant
    {
        public string Sub { get; set; }
        public string ClientId { get; set; }
        public string RedirectUri { get; set; }
        public string CodeChallenge { get; set; }
        public string CodeChallengeMethod { get; set; }
        public string Nonce { get; set; }
        public bool IsCode { get; set; }
    }

    /// <summary>
    /// A quick-login PIN code a kiosk registered for its host and session.
    /// </summary>
    public class PinCode
    {
        public string Pin { get; set; }
        public string HostId { get; set; }
        public string SessionId { get; set; }
        public string Token { get; set; }
        public DateTime ExpiresAt { get; set; }
    }

    /// <summary>
    /// One open websocket; sends go through a queue so they never overlap.
    /// </summary>
    public class Socket
    {
        private readonly WebSocket _webSocket;
        private readonly Channel<string> _outbox = Channel.CreateUnbounded<string>();

        public Socket(WebSocket webSocket)
        {
            _webSocket = webSocket;
            _ = Pump();
        }

        public string ConnectionId { get; } = Guid.NewGuid().ToString();

        public void Post(string text) => _outbox.Writer.TryWrite(text);

        /// <summary>
        /// Reads (and ignores) what the client sends until it closes the socket.
        /// </summary>
        public async Task Run()
        {
            var buffer = new byte[4096];
            try
            {
                while (_webSocket.State == WebSocketState.Open)
                {
                    var result = await _webSocket.ReceiveAsync(buffer, CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        await _webSocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                    }
                }
            }
            catch (WebSocketException)
            {
            }

            _outbox.Writer.TryComplete();
        }

        private async Task Pump()
        {
            await foreach (var text in _outbox.Reader.ReadAllAsync())
            {
                try
                {
                    await _webSocket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
                }
                catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException)
                {
                    return;
                }
            }
        }
    }
}
