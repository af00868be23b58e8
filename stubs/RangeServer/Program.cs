// Stand-in for the servers the driving-range app talks to and that can't be had here: the venue site
// server, the cloud API, the login server (password and refresh-token grants, an OIDC code+PKCE
// provider), the GraphQL API, the session websocket and the portal's terms and privacy texts, with the
// simulator API as the shot source.
// One port serves all three base URLs (SiteBaseUrl, CloudAPIBaseUrl, CloudLoginBaseUrl): GET /api
// holds the union of their links. State is in memory, seeded from seed.json (State.cs); every answer
// is computed from it and from what was posted.
// Start: dotnet run --project stubs/RangeServer -- --urls http://127.0.0.1:5080 [--seed <file>]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft", LogLevel.Warning);
// --seed <file> replaces the seed, so a test can start its own range.
var state = State.Load(builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
builder.Services.AddSingleton(state);
builder.Services.AddSignalR();
var app = builder.Build();
app.UseWebSockets();
app.Use((context, next) =>
{
    context.Response.Headers["TM-DR-SITE-ID"] = state.SiteId;
    return next();
});

string Base(HttpContext ctx) => $"{ctx.Request.Scheme}://{ctx.Request.Host}";

string Id(HttpContext ctx, string key = "id") => (string)ctx.Request.RouteValues[key];

State.Account Caller(HttpContext ctx)
{
    var header = ctx.Request.Headers.Authorization.ToString();
    var claims = header.StartsWith("Bearer ") ? state.Jwt.Verify(header.Substring(7)) : null;
    lock (state)
    {
        return claims == null ? null : state.FindAccount((string)claims["sub"]);
    }
}

IResult Denied(HttpContext ctx)
{
    ctx.Response.Headers.WWWAuthenticate = "Bearer error=\"invalid_token\"";
    return Results.StatusCode(401);
}

async Task<JsonObject> Body(HttpContext ctx)
{
    try
    {
        return await JsonNode.ParseAsync(ctx.Request.Body, State.CaseInsensitive) as JsonObject ?? new JsonObject(State.CaseInsensitive);
    }
    catch (JsonException)
    {
        return new JsonObject(State.CaseInsensitive);
    }
}

IResult Fail(int status, string code, string description) =>
    Results.Json(new { errors = new[] { new { code, description } }, succeeded = false }, statusCode: status);

// Reads the JSON body, checks the bearer token and runs the handler under the state lock.
Func<HttpContext, Task<IResult>> Authed(Func<HttpContext, State.Account, JsonObject, IResult> handler) => async ctx =>
{
    var body = HttpMethods.IsGet(ctx.Request.Method) ? new JsonObject() : await Body(ctx);
    var me = Caller(ctx);
    if (me == null)
    {
        return Denied(ctx);
    }

    lock (state)
    {
        ExpireIdleSessions();
        if (state.OpenSession(me.Sub) is { } session)
        {
            session.LastSeen = DateTimeOffset.UtcNow;
        }

        return handler(ctx, me, body);
    }
};

// Sessions with no open socket and no call for the site's idle timeout end, freeing their bays.
void ExpireIdleSessions()
{
    var idleSince = DateTimeOffset.UtcNow.AddSeconds(-(double)state.Site["idleSessionTimeoutTotalSeconds"]);
    foreach (var session in state.Sessions.Where(s => !s.Ended && s.Sockets.Count == 0 && s.LastSeen < idleSince).ToList())
    {
        EndSession(session, "Idle");
    }
}

IResult Page(HttpContext ctx, IEnumerable<object> items) => Results.Json(State.Page(items, ctx.Request));

// Adds the account to the activity (announcing the join) unless it plays there already.
State.Player Join(State.Activity activity, State.Account account, string sessionId)
{
    var player = activity.Players.FirstOrDefault(p => p.Sub == account.Sub);
    if (player != null)
    {
        player.SessionId = sessionId;
        return player;
    }

    player = new State.Player { Sub = account.Sub, Nickname = account.Nickname, SessionId = sessionId };
    activity.Players.Add(player);
    var joined = State.EventArgs(activity);
    joined["player"] = State.EventPlayer(player);
    State.Send(state.SessionsOf(activity), "PlayerJoinedActivityEvent", joined);
    return player;
}

void EndActivity(State.Activity activity, string reason, string bySub)
{
    activity.EndedAt = DateTimeOffset.UtcNow;
    activity.EndReason = reason;
    activity.Bays.ForEach(b => b.EndedAt ??= activity.EndedAt);
    var ended = State.EventArgs(activity);
    ended["reason"] = reason;
    State.Send(state.SessionsOf(activity, bySub), "ActivityEndedEvent", ended);
}

// Ends the session; an activity whose players' sessions have all ended ends with it.
void EndSession(State.Session session, string reason)
{
    session.EndedAt = DateTimeOffset.UtcNow;
    State.Send(new[] { session }, "SessionEndedEvent", new { sessionId = session.Id, reason });
    foreach (var activity in state.Activities.Where(a => a.EndedAt == null && a.Players.Any(p => p.SessionId == session.Id)).ToList())
    {
        if (activity.Players.All(p => state.Sessions.FirstOrDefault(s => s.Id == p.SessionId)?.Ended != false))
        {
            EndActivity(activity, "SessionEnded", null);
        }
    }
}

(State.Activity Activity, State.Player Player) Playing(HttpContext ctx, State.Account me)
{
    var activity = state.Activities.FirstOrDefault(a => a.Id == Id(ctx));
    return (activity, activity?.Players.FirstOrDefault(p => p.Sub == me.Sub));
}

State.Session MySession(HttpContext ctx, State.Account me) => state.Sessions.FirstOrDefault(s => s.Id == Id(ctx) && s.Sub == me.Sub);

IResult Asset(string type)
{
    if (type == "metadata")
    {
        return Results.Text(Assets.Course(state).ToJsonString(), "application/json");
    }

    var png = Assets.Image(state, type);
    return png == null ? Results.NotFound() : Results.Bytes(png, "image/png");
}

// ---- The root document: site, cloud and login links in one ----

app.MapGet("/", () => Results.Text((string)state.Site["displayName"]));

app.MapGet("/api", (HttpContext ctx) =>
{
    var apiUrl = Base(ctx) + "/api";
    return Results.Json(new
    {
        currentVersion = "1.0",
        description = "Site, cloud and login API of " + state.Site["displayName"],
        _links = State.Links(
            ("rangeinfo", "GET", apiUrl + "/rangeinfo"),
            ("rangeinfo_time", "GET", apiUrl + "/rangeinfo/time"),
            ("create_temp_token", "POST", apiUrl + "/temptoken"),
            ("configuration", "GET", apiUrl + "/configurations/" + state.Seed["configurationId"]),
            ("bays", "GET", apiUrl + "/bays"),
            ("targets", "GET", apiUrl + "/targets"),
            ("clubs", "GET", apiUrl + "/clubs"),
            ("launchareas", "GET", apiUrl + "/launchareas"),
            ("model_download_by_type", "GET", apiUrl + "/assets/{type}/download"),
            ("session", "GET", apiUrl + "/session"),
            ("create_session", "POST", apiUrl + "/sessions"),
            ("recent_activities", "GET", apiUrl + "/activities/recent"),
            ("simulate_shot", "POST", apiUrl + "/simulator/shots"),
            ("my_membership", "GET", apiUrl + "/memberships/me"),
            ("system_version", "GET", apiUrl + "/system/version"),
            ("appconfiguration", "GET", apiUrl + "/appconfiguration/{applicationId}"),
            ("get_facility_partners", "GET", apiUrl + "/facilities/{facilityId}/partners"),
            ("get_activities", "GET", apiUrl + "/cloud/activities"),
            ("my_bag_clubs", "GET", apiUrl + "/players/{playerId}/bag/clubs"),
            ("create_club", "POST", apiUrl + "/bag/clubs"),
            ("update_club", "PUT", apiUrl + "/bag/clubs/{id}"),
            ("delete_club", "DELETE", apiUrl + "/bag/clubs/{id}"),
            ("get_leaderboard", "GET", apiUrl + "/leaderboard"),
            ("get_leaderboard_combinations", "GET", apiUrl + "/leaderboard/combinations"),
            ("my_profile", "GET", apiUrl + "/account/profile"),
            ("my_profile_edit", "PUT", apiUrl + "/account/profile"),
            ("check_uniqueness", "GET", apiUrl + "/account/uniqueness"),
            ("my_profile_picture_upload", "POST", apiUrl + "/account/picture"),
            ("my_password_reset", "POST", apiUrl + "/account/password/reset"),
            ("my_password_update", "POST", apiUrl + "/account/password"),
            ("my_email_update", "POST", apiUrl + "/account/email"),
            ("consents", "GET", apiUrl + "/account/consents"),
            ("consent_update", "PUT", apiUrl + "/account/consents/{key}"),
            ("openid-configuration", "GET", Base(ctx) + "/.well-known/openid-configuration"))
    });
});

// ---- Site server: range info, temporary accounts, bays, sessions, activities, the simulator ----

var site = app.MapGroup("/api");

site.MapGet("/rangeinfo", () => Results.Json(state.Site));

site.MapGet("/rangeinfo/time", () =>
{
    var zone = TimeZoneInfo.FindSystemTimeZoneById((string)state.Site["timezone"]);
    var now = DateTimeOffset.UtcNow;
    return Results.Json(new { utcTime = now, localTime = TimeZoneInfo.ConvertTime(now, zone), timezone = zone.Id, _links = new { } });
});

site.MapPost("/temptoken", async (HttpContext ctx) =>
{
    var body = await Body(ctx);
    lock (state)
    {
        var account = state.AddTempAccount((string)body["playerName"]);
        return Results.Json(new { account_id = account.Sub, access_token = state.TempToken(account), _links = new { } });
    }
});

site.MapGet("/bays", Authed((ctx, me, body) => Page(ctx, state.Bays.Select(b => state.BayView(Base(ctx), b)))));

site.MapGet("/targets", Authed((ctx, me, body) => Page(ctx, state.Targets)));

site.MapGet("/clubs", Authed((ctx, me, body) =>
    Page(ctx, state.Seed["clubs"].AsArray().Select(c => (string)c).Select(c => new { id = c, type = c, name = State.ClubName(c) }))));

site.MapGet("/launchareas", Authed((ctx, me, body) => Page(ctx, state.LaunchAreas)));

site.MapGet("/assets/{type}/download", (string type) => Asset(type));

site.MapGet("/session", Authed((ctx, me, body) =>
{
    var session = state.OpenSession(me.Sub);
    return session == null ? Results.NotFound() : Results.Json(state.SessionView(Base(ctx), session));
}));

site.MapPost("/sessions", Authed((ctx, me, body) =>
{
    foreach (var old in state.Sessions.Where(s => s.Sub == me.Sub && !s.Ended).ToList())
    {
        EndSession(old, "Replaced");
    }

    var session = new State.Session { Sub = me.Sub, ClientInfo = body["clientInfo"]?.DeepClone() };
    state.Sessions.Add(session);
    return Results.Json(state.SessionView(Base(ctx), session));
}));

site.MapPost("/sessions/{id}/end", Authed((ctx, me, body) =>
{
    var session = MySession(ctx, me);
    if (session == null)
    {
        return Results.NotFound();
    }

    if (!session.Ended)
    {
        EndSession(session, "Explicit");
    }

    return Results.Ok(new { });
}));

site.MapPost("/sessions/{id}/keepalive", Authed((ctx, me, body) =>
    MySession(ctx, me) is { Ended: false } ? Results.Ok(new { }) : Results.NotFound()));

site.MapPost("/sessions/{id}/activities", Authed((ctx, me, body) =>
{
    var session = MySession(ctx, me);
    if (session is not { Ended: false })
    {
        return Results.NotFound();
    }

    var activity = new State.Activity { Kind = (string)body["kind"], Type = (string)body["type"] };
    activity.Players.Add(new State.Player { Sub = me.Sub, Nickname = me.Nickname, SessionId = session.Id });
    state.Activities.Add(activity);
    return Results.Json(state.ActivityView(Base(ctx), activity));
}));

site.MapGet("/sessions/{id}/invitations/incoming", Authed((ctx, me, body) =>
    Page(ctx, state.Invitations.Where(i => i.ToSub == me.Sub && i.Status == "Pending").Select(i => state.InvitationView(Base(ctx), i)))));

site.MapGet("/sessions/{id}/strokes", Authed((ctx, me, body) =>
    Page(ctx, state.Activities.SelectMany(a => a.Strokes).Where(s => (string)s["sessionId"] == MySession(ctx, me)?.Id && (bool?)s["isDeleted"] != true))));

site.MapDelete("/sessions/{id}/strokes/{strokeId}", Authed((ctx, me, body) =>
{
    var stroke = state.Activities.SelectMany(a => a.Strokes)
        .FirstOrDefault(s => (string)s["id"] == Id(ctx, "strokeId") && (string)s["sessionId"] == MySession(ctx, me)?.Id);
    if (stroke == null)
    {
        return Results.NotFound();
    }

    stroke["isDeleted"] = true;
    return Results.Ok(new { });
}));

// subscribe_/unsubscribe_dynamicbay_launch_measurements: the session's socket with the posted
// connection id starts or stops getting a DynamicBayLaunchMeasurementEvent for each ball hit on the grass.
foreach (var (verb, listen) in new[] { ("subscribe", true), ("unsubscribe", false) })
{
    site.MapPost($"/sessions/{{id}}/dynamicbay_launch_measurements/{verb}", Authed((ctx, me, body) =>
    {
        var session = MySession(ctx, me);
        if (session is not { Ended: false })
        {
            return Results.NotFound();
        }

        _ = listen ? session.LaunchListeners.Add((string)body["connectionId"]) : session.LaunchListeners.Remove((string)body["connectionId"]);
        return Results.Ok(new { });
    }));
}

// The session websocket (the session's all_notifications link).
site.Map("/sessions/{id}/notifications", async (HttpContext ctx, string id) =>
{
    State.Session session;
    lock (state)
    {
        session = state.Sessions.FirstOrDefault(s => s.Id == id && !s.Ended);
    }

    if (!ctx.WebSockets.IsWebSocketRequest || session == null)
    {
        return Results.NotFound();
    }

    var socket = new State.Socket(await ctx.WebSockets.AcceptWebSocketAsync());
    lock (state)
    {
        session.Sockets.Add(socket);
        socket.Post(State.Envelope("ConnectionEstablishedEvent", new { connectionId = socket.ConnectionId }));
    }

    await socket.Run();
    lock (state)
    {
        session.Sockets.Remove(socket);
        session.LastSeen = DateTimeOffset.UtcNow;
    }

    return Results.Empty;
});

site.MapGet("/activities/recent", Authed((ctx, me, body) =>
    Page(ctx, state.Activities.Where(a => a.Players.Any(p => p.Sub == me.Sub) && a.CreatedAt > DateTimeOffset.UtcNow.AddDays(-1))
        .Select(a => state.ActivityView(Base(ctx), a)))));

site.MapPost("/activities/{id}/club", Authed((ctx, me, body) =>
{
    var (activity, player) = Playing(ctx, me);
    if (player == null)
    {
        return Results.NotFound();
    }

    player.ClubId = (string)body["clubId"];
    var changed = State.EventArgs(activity);
    changed["player"] = State.EventPlayer(player);
    changed["club"] = player.ClubId == null ? null : new JsonObject { ["id"] = player.ClubId, ["type"] = player.ClubId, ["name"] = State.ClubName(player.ClubId) };
    State.Send(state.SessionsOf(activity, me.Sub), "PlayerClubChangedEvent", changed);
    return Results.Ok(new { });
}));

site.MapPost("/activities/{id}/target", Authed((ctx, me, body) =>
{
    var (_, player) = Playing(ctx, me);
    if (player == null)
    {
        return Results.NotFound();
    }

    player.TargetId = (string)body["targetId"];
    return Results.Ok(new { });
}));

site.MapPost("/activities/{id}/end", Authed((ctx, me, body) =>
{
    var (activity, player) = Playing(ctx, me);
    if (player == null)
    {
        return Results.NotFound();
    }

    if (activity.EndedAt == null)
    {
        EndActivity(activity, "Explicit", me.Sub);
    }

    return Results.Ok(new { });
}));

site.MapPost("/activities/{id}/leave", Authed((ctx, me, body) =>
{
    var (activity, player) = Playing(ctx, me);
    if (player == null)
    {
        return Results.NotFound();
    }

    activity.Players.Remove(player);
    var bay = activity.Bays.FirstOrDefault(b => b.BayId == player.BayId && b.EndedAt == null);
    if (bay != null && bay.ActivePlayer == player.Sub)
    {
        bay.ActivePlayer = activity.Players.FirstOrDefault(p => p.BayId == bay.BayId)?.Sub;
        bay.EndedAt = bay.ActivePlayer == null ? DateTimeOffset.UtcNow : null;
    }

    var left = State.EventArgs(activity);
    left["player"] = State.EventPlayer(player);
    left["bay"] = bay == null ? null : state.ActivityBayView(activity, bay);
    left["reason"] = "Left";
    State.Send(state.SessionsOf(activity), "PlayerLeftActivityEvent", left);
    if (activity.Players.Count == 0 && activity.EndedAt == null)
    {
        EndActivity(activity, "AllPlayersLeft", null);
    }

    return Results.Ok(new { });
}));

site.MapGet("/activities/{id}/strokes", Authed((ctx, me, body) =>
{
    var (activity, player) = Playing(ctx, me);
    return player == null ? Results.NotFound() : Page(ctx, activity.Strokes.Where(s => (bool?)s["isDeleted"] != true));
}));

site.MapPost("/activities/{id}/invitations", Authed((ctx, me, body) =>
{
    var (activity, player) = Playing(ctx, me);
    var invitee = state.FindAccount((string)body["playerId"]);
    var session = invitee == null ? null : state.OpenSession(invitee.Sub);
    if (player == null || session == null)
    {
        return Fail(404, "NotFound", "No such activity, or the invited player has no open session.");
    }

    var invitation = new State.Invitation { ActivityId = activity.Id, From = player, ToSub = invitee.Sub, ToSessionId = session.Id };
    state.Invitations.Add(invitation);
    var received = state.InvitationView(Base(ctx), invitation);
    received["eventId"] = Guid.NewGuid().ToString();
    received["eventTimestamp"] = DateTimeOffset.UtcNow;
    received["invitation"] = state.InvitationView(Base(ctx), invitation);
    State.Send(new[] { session }, "InvitationReceivedEvent", received);
    return Results.Json(state.InvitationView(Base(ctx), invitation));
}));

site.MapPost("/activities/{id}/messages", Authed((ctx, me, body) =>
{
    var (activity, player) = Playing(ctx, me);
    if (player == null)
    {
        return Results.NotFound();
    }

    var message = body["message"]?.DeepClone();
    if ((string)message?["type"] == "ActivityData")
    {
        activity.ActivityData = message["payload"]?.DeepClone();
    }

    var bays = (body["targetBayIds"] as JsonArray)?.Select(b => (string)b).ToList();
    var received = State.EventArgs(activity);
    received["correlationId"] = (string)body["correlationId"];
    received["persistToEventLog"] = (bool?)body["persistToEventLog"] ?? false;
    received["sender"] = State.EventPlayer(player);
    received["data"] = message;
    var recipients = activity.Players.Where(p => bays == null || bays.Count == 0 || bays.Contains(p.BayId)).Select(p => p.SessionId).ToList();
    State.Send(state.Sessions.Where(s => recipients.Contains(s.Id)), "ActivityMessageReceivedEvent", received);
    activity.Events.Add(new JsonObject { ["type"] = "ActivityMessageReceivedEvent", ["payload"] = received });
    return Results.Ok(new { });
}));

site.MapPost("/invitations/{id}/accept", Authed((ctx, me, body) =>
{
    var invitation = state.Invitations.FirstOrDefault(i => i.Id == Id(ctx) && i.ToSub == me.Sub);
    var activity = state.Activities.FirstOrDefault(a => a.Id == invitation?.ActivityId);
    if (activity == null)
    {
        return Results.NotFound();
    }

    if (activity.EndedAt != null)
    {
        return Fail(400, "ActivityEnded", "The activity has ended.");
    }

    invitation.Status = "Accepted";
    Join(activity, me, invitation.ToSessionId);
    return Results.Ok(new { });
}));

site.MapPost("/invitations/{id}/decline", Authed((ctx, me, body) =>
{
    var invitation = state.Invitations.FirstOrDefault(i => i.Id == Id(ctx) && i.ToSub == me.Sub);
    if (invitation == null)
    {
        return Results.NotFound();
    }

    invitation.Status = "Declined";
    var declined = State.EventArgs(state.Activities.First(a => a.Id == invitation.ActivityId));
    declined["invitation"] = state.InvitationView(Base(ctx), invitation);
    State.Send(state.Sessions.Where(s => s.Id == invitation.From.SessionId), "InvitationDeclinedEvent", declined);
    return Results.Ok(new { });
}));

// add_player: the body's sessionId carries the player (account) id, as BayApi sends it.
site.MapPost("/bays/{id}/players", Authed((ctx, me, body) =>
{
    var bayId = Id(ctx);
    var activity = state.Activities.FirstOrDefault(a => a.Id == (string)body["activityId"] && a.EndedAt == null);
    var account = state.FindAccount((string)body["sessionId"] ?? me.Sub);
    var session = account == null ? null : state.OpenSession(account.Sub);
    if (state.BayName(bayId) == null || activity == null || session == null)
    {
        return Results.NotFound();
    }

    var holder = state.ActivityOnBay(bayId);
    if (holder != null && holder != activity)
    {
        return Fail(400, "BayAlreadyClaimed", "The bay is already claimed by another activity.");
    }

    var player = Join(activity, account, session.Id);
    player.BayId = bayId;
    var bay = activity.Bays.FirstOrDefault(b => b.BayId == bayId && b.EndedAt == null);
    if (bay == null)
    {
        bay = new State.ActivityBay { BayId = bayId };
        activity.Bays.Add(bay);
        var started = State.EventArgs(activity);
        started["bay"] = state.ActivityBayView(activity, bay);
        State.Send(state.SessionsOf(activity), "BayActivityStartedEvent", started);
    }

    bay.ActivePlayer ??= account.Sub;
    return Results.Ok(new { });
}));

site.MapPost("/bays/{id}/current_player", Authed((ctx, me, body) =>
{
    var bayId = Id(ctx);
    var activity = state.ActivityOnBay(bayId);
    var player = activity?.Players.FirstOrDefault(p => p.Sub == ((string)body["sessionId"] ?? me.Sub));
    if (player == null)
    {
        return Results.NotFound();
    }

    var bay = activity.Bays.First(b => b.BayId == bayId && b.EndedAt == null);
    bay.ActivePlayer = player.Sub;
    player.BayId = bayId;
    var changed = State.EventArgs(activity);
    changed["currentPlayer"] = State.EventPlayer(player);
    changed["bay"] = state.ActivityBayView(activity, bay);
    State.Send(state.SessionsOf(activity), "CurrentBayPlayerChangedEvent", changed);
    return Results.Ok(new { });
}));

// simulate_shot: the shot source. The shot lands on the bay's running activity (the posted bay, else
// the caller's latest, else the only bay in use) as a stroke of the bay's active player: launch data at
// once, the live trajectory, then the final measurement once the ball has landed. On the site the
// flight starts at the bay and heads for the target.
site.MapPost("/simulator/shots", Authed((ctx, me, body) =>
{
    if (!me.Scopes.Contains("dr:simulator"))
    {
        return Fail(403, "Forbidden", "Simulating shots needs the dr:simulator scope.");
    }

    // A ball hit on the grass (dynamicBay, at dynamicBayLocation in a launch area) is announced as a
    // launch from its spot, the dynamic bay there; it is a stroke only once an activity holds the spot.
    var spot = (bool?)body["dynamicBay"] == true ? state.DynamicBay(body["dynamicBayLocation"]) : null;
    if ((bool?)body["dynamicBay"] == true && spot == null)
    {
        return Fail(400, "OutsideLaunchAreas", "Give dynamicBayLocation [x, y, z] inside a launch area.");
    }

    var launched = spot == null ? null : state.AnnounceLaunch(spot);
    if ((bool?)launched?["isBayClaimable"] == true)
    {
        return Results.Json(launched);
    }

    var busy = state.Bays.Select(b => (string)b["id"]).Where(b => state.ActivityOnBay(b) != null).ToList();
    var bayId = (string)spot?["id"] ?? (string)body["bayId"]
                ?? state.Activities.Where(a => a.EndedAt == null).SelectMany(a => a.Players).LastOrDefault(p => p.Sub == me.Sub)?.BayId
                ?? (busy.Count == 1 ? busy[0] : null);
    var activity = bayId == null ? null : state.ActivityOnBay(bayId);
    if (activity == null)
    {
        return Fail(400, "NoActivityOnBay", "No activity is running on the bay.");
    }

    var bay = activity.Bays.First(b => b.BayId == bayId && b.EndedAt == null);
    var player = activity.Players.FirstOrDefault(p => p.Sub == bay.ActivePlayer) ?? activity.Players.First();
    var targetId = (string)body["targetId"] ?? player.TargetId;
    var at = state.Bays.First(b => (string)b["id"] == bayId)["siteLocation"];
    var target = state.Targets.FirstOrDefault(t => (string)t["id"] == targetId)?["siteLocation"];
    double? distance = target == null ? null : Math.Sqrt(Math.Pow((double)target["X"] - (double)at["X"], 2) + Math.Pow((double)target["Z"] - (double)at["Z"], 2));
    var launch = Shot.FromRequest(body, distance, state.Random);
    if (launch == null)
    {
        return Fail(400, "NothingToSimulate", "Give simulateBallLaunch, a carry, or a target.");
    }

    var id = Guid.NewGuid();
    var time = DateTimeOffset.UtcNow;
    // The flight starts at the bay, its line heading for the target (down the range without one).
    var place = new Shot.Place((double)at["X"], (double)at["Y"], (double)at["Z"],
        target == null ? 0 : Math.Atan2((double)target["Z"] - (double)at["Z"], (double)target["X"] - (double)at["X"]));
    var account = state.FindAccount(player.Sub);
    JsonObject Stroke(JsonObject measurement, JsonObject proBall) => new()
    {
        ["id"] = id.ToString(),
        ["bayId"] = bayId,
        ["bayName"] = state.BayName(bayId),
        ["bayPosition"] = new JsonArray((double)at["X"], (double)at["Y"], (double)at["Z"]),
        ["teePosition"] = new JsonArray((double)at["X"], (double)at["Y"], (double)at["Z"]),
        ["sessionId"] = player.SessionId,
        ["sessionIds"] = new JsonArray(player.SessionId),
        ["configurationId"] = (string)state.Seed["configurationId"],
        ["targetId"] = targetId,
        ["club"] = player.ClubId,
        ["player"] = new JsonObject { ["id"] = player.Sub, ["name"] = player.Nickname, ["isTempAccount"] = account?.Temp == true },
        ["activityId"] = activity.Id,
        ["measurement"] = measurement,
        ["siteMeasurement"] = Shot.OnSite(measurement, place),
        ["proBallMeasurement"] = proBall
    };
    var launchStroke = Stroke(Shot.LaunchData(launch, id, time), null);
    var finalStroke = Stroke(Shot.Measurement(launch, id, time, distance), Shot.OnSite(Shot.Measurement(Shot.PremiumBall(launch), id, time, distance), place));
    var live = new { id, bayId, sessionId = player.SessionId, player = new { id = player.Sub, name = player.Nickname }, positionList = Shot.OnSite(Shot.Positions(launch), place) };
    var speed = Math.Max((double?)body["speedFactor"] ?? 1, 0.1);
    var skipLive = (bool?)body["skipLiveMeasurements"] == true;
    _ = Task.Run(async () =>
    {
        lock (state)
        {
            State.Send(state.SessionsOf(activity), "Measurement", launchStroke, "LaunchData", time);
        }

        if (!skipLive)
        {
            await Task.Delay(200);
            lock (state)
            {
                State.Send(state.SessionsOf(activity), "LiveTrajectory", live);
            }
        }

        await Task.Delay(TimeSpan.FromSeconds(Math.Min(Shot.HangTime(launch) / speed, 8)));
        lock (state)
        {
            activity.Strokes.Add(finalStroke);
            State.Send(state.SessionsOf(activity), "Measurement", finalStroke, "Measurement", time);
        }
    });
    return Results.Json(new { strokeId = id, bayId, sessionId = player.SessionId, carry = finalStroke["measurement"]["carry"].DeepClone(), total = finalStroke["measurement"]["total"].DeepClone() });
}));

site.MapGet("/memberships/me", Authed((ctx, me, body) => Results.Json(new
{
    rangeMembership = new { isRequired = (bool)state.Site["isMembershipRequired"], expiresAt = me.MembershipExpiresAt },
    virtualGolfMembership = new { isRequired = (bool)state.Site["isVirtualGolfMembershipRequired"], expiresAt = (DateTimeOffset?)null }
})));

// ---- Cloud API: version, app configuration, partners, activities, bag, leaderboards, handicap ----

var cloud = app.MapGroup("/api");

cloud.MapGet("/system/version", () =>
{
    var minimum = new { minVersion = (string)state.Seed["minAppVersion"] };
    return Results.Json(new { version = (string)state.Seed["systemVersion"], apps = new { ios = minimum, ipad = minimum, android = minimum } });
});

cloud.MapGet("/appconfiguration/{applicationId}", (string applicationId) =>
    state.Seed["appConfigurations"][applicationId] is JsonObject settings ? Results.Json(new { settings, _links = new { } }) : Results.NotFound());

cloud.MapGet("/facilities/{facilityId}/partners", (HttpContext ctx, string facilityId) =>
    Page(ctx, state.Seed["partners"].AsArray().Where(p => p["facilities"]?.AsArray().Any(f => (string)f["id"] == facilityId) == true)));

cloud.MapGet("/partners", (HttpContext ctx) =>
    Page(ctx, state.Seed["partners"].AsArray().Where(p => p["consents"]?.AsArray().Any(c => ctx.Request.Query["key"].Contains((string)c["key"])) == true)));

cloud.MapGet("/sites/{siteId}/assets/{type}/download", (string siteId, string type) => siteId == state.SiteId ? Asset(type) : Results.NotFound());

cloud.MapGet("/cloud/activities", Authed((ctx, me, body) =>
{
    var kinds = ctx.Request.Query["kind"];
    var types = ctx.Request.Query["type"];
    return Page(ctx, state.Activities
        .Where(a => a.Players.Any(p => p.Sub == me.Sub) && (kinds.Count == 0 || kinds.Contains(a.Kind)) && (types.Count == 0 || types.Contains(a.Type)))
        .OrderByDescending(a => a.CreatedAt).Select(a => state.ActivityView(Base(ctx), a)));
}));

cloud.MapGet("/players/{playerId}/bag/clubs", Authed((ctx, me, body) =>
    Id(ctx, "playerId") == me.Sub ? Page(ctx, me.Bag) : Results.StatusCode(403)));

cloud.MapPost("/bag/clubs", Authed((ctx, me, body) =>
{
    var club = state.NewBagClub(me, (string)body["displayName"], (string)body["clubHeadType"], (bool?)body["isRetired"] == true);
    me.Bag.Add(club);
    return Results.Json(club.DeepClone());
}));

cloud.MapPut("/bag/clubs/{id}", Authed((ctx, me, body) =>
{
    var club = me.Bag.FirstOrDefault(c => (string)c["id"] == Id(ctx));
    if (club == null)
    {
        return Results.NotFound();
    }

    club["displayName"] = (string)body["displayName"] ?? (string)club["displayName"];
    club["isRetired"] = (bool?)body["isRetired"] ?? false;
    var head = (string)body["data"]?["clubHead"]?["type"];
    if (head != null)
    {
        club["type"] = State.ClubKind(head);
        club["data"] = new JsonObject { ["clubHead"] = new JsonObject { ["type"] = head, ["kind"] = State.ClubKind(head) } };
    }

    club["lastUpdatedAt"] = DateTimeOffset.UtcNow;
    return Results.Json(club.DeepClone());
}));

cloud.MapDelete("/bag/clubs/{id}", Authed((ctx, me, body) =>
    me.Bag.RemoveAll(c => (string)c["id"] == Id(ctx)) > 0 ? Results.Ok(new { }) : Results.NotFound()));

cloud.MapGet("/Leaderboard/definitions", Authed((ctx, me, body) => Results.Json(new
{
    definitions = state.Seed["leaderboards"].AsArray().Select(d => new
    {
        id = (string)d["id"],
        name = (string)d["name"],
        definition = new { activityIds = d["activityIds"], tagIds = d["tagIds"], includeAnonymous = true, skip = 0, take = 25 }
    })
})));

// get_leaderboard (sent without a login): each player's best Value1 in the ended games of the
// definition's activity types, from the leaderboards the games posted as ActivityData; a definition
// with tags ranks only the rows that carry all of them (a championship's games).
cloud.MapGet("/leaderboard", (HttpContext ctx) =>
{
    var query = ctx.Request.Query;
    var definition = state.Seed["leaderboards"].AsArray().FirstOrDefault(d => (string)d["id"] == query["definitionId"]);
    if (definition == null)
    {
        return Results.NotFound();
    }

    var types = definition["activityIds"].AsArray().Select(t => (string)t).ToList();
    var tags = definition["tagIds"]?.AsArray().Select(t => (string)t).ToList() ?? new List<string>();
    bool Listed(string name, string value) => string.IsNullOrEmpty(query[name]) || query[name].ToString().Split(',').Contains(value);
    var today = DateTimeOffset.UtcNow.Date;
    var monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
    var month = new DateTime(today.Year, today.Month, 1);
    var year = new DateTime(today.Year, 1, 1);
    var (from, to) = ((string)query["period"] ?? "Ever") switch
    {
        "Today" => (today, DateTime.MaxValue),
        "Yesterday" => (today.AddDays(-1), today),
        "Last7Days" => (today.AddDays(-7), DateTime.MaxValue),
        "ThisWeekMonday" => (monday, DateTime.MaxValue),
        "LastWeekMonday" => (monday.AddDays(-7), monday),
        "ThisMonth" => (month, DateTime.MaxValue),
        "LastMonth" => (month.AddMonths(-1), month),
        "Last365Days" => (today.AddDays(-365), DateTime.MaxValue),
        "ThisYear" => (year, DateTime.MaxValue),
        "LastYear" => (year.AddYears(-1), year),
        "Custom" => (DateTime.Parse(query["from"]).ToUniversalTime(), DateTime.Parse(query["to"]).ToUniversalTime()),
        _ => (DateTime.MinValue, DateTime.MaxValue)
    };
    if (!Listed("facilityIds", (string)state.Site["facilityId"]) || !Listed("siteIds", state.SiteId))
    {
        types.Clear();
    }

    List<JsonNode> rows;
    lock (state)
    {
        rows = state.Activities
            .Where(a => a.EndedAt != null && types.Contains(a.Type) && a.CreatedAt.UtcDateTime >= from && a.CreatedAt.UtcDateTime < to)
            .SelectMany(a => (a.ActivityData?["leaderBoard"] as JsonArray)?.ToList() ?? new List<JsonNode>())
            .Where(r => query["includeAnonymous"] != "false" || (bool?)r["player"]?["isAnonymous"] != true)
            .Where(r => tags.All(tag => (r["tags"] as JsonArray)?.Any(t => (string)t?["id"] == tag) == true))
            .GroupBy(r => (string)r["player"]?["id"])
            .Select(g => g.OrderByDescending(r => (double?)r["value1"] ?? 0).First())
            .OrderByDescending(r => (double?)r["value1"] ?? 0).ToList();
    }

    var results = rows.Select(r =>
    {
        var value = (double?)r["value1"] ?? 0;
        var position = 1 + rows.Count(o => ((double?)o["value1"] ?? 0) > value);
        var tied = rows.Count(o => ((double?)o["value1"] ?? 0) == value) > 1;
        var id = (string)r["player"]?["id"];
        return new { id, player = new { id, name = (string)r["player"]?["nickname"] ?? "" }, position, positionLabel = (tied ? "T" : "") + position, value1 = value, value2 = (double?)r["value2"] ?? 0 };
    }).ToList();
    var skip = int.TryParse(query["skip"], out var s) ? s : 0;
    var take = int.TryParse(query["take"], out var t) ? t : 25;
    return Results.Json(new
    {
        query = new { definitionId = (string)definition["id"], playerId = (string)query["playerId"], period = (string)query["period"], skip, take, sortBy = new[] { new { value = "Value1", ascending = false } } },
        me = results.FirstOrDefault(r => r.id == query["playerId"]),
        results = results.Skip(skip).Take(take)
    });
});

cloud.MapGet("/leaderboard/combinations", Authed((ctx, me, body) => Results.Json(state.Activities
    .Where(a => a.EndedAt != null && a.Kind == "Game" && a.Players.Any(p => p.Sub == me.Sub))
    .GroupBy(a => a.Type)
    .Select(g => new { activityType = g.Key, facility = new { id = (string)state.Site["facilityId"], name = (string)state.Site["displayName"] }, lastTime = g.Max(a => a.CreatedAt) }))));

cloud.MapGet("/hcp/record", Authed((ctx, me, body) =>
    me.Hcp == null ? Results.NotFound() : Results.Json(new { hcpNew = me.Hcp, hcpChange = Math.Round(me.Hcp.Value - (me.PreviousHcp ?? me.Hcp.Value), 1) })));

// Quick login: the hub the phone signs in to with a kiosk's PIN code, and the kiosk's PIN registration.
cloud.MapGet("/signalr/endpoint", Authed((ctx, me, body) => Results.Json(new { connectionString = Base(ctx) + "/hubs/pin" })));

cloud.MapPost("/pincodes", Authed((ctx, me, body) =>
{
    var code = new State.PinCode
    {
        Pin = RandomNumberGenerator.GetInt32(1000000).ToString("D6"),
        HostId = (string)body["hostId"],
        SessionId = (string)body["sessionId"],
        Token = ctx.Request.Headers.Authorization.ToString().Substring(7),
        ExpiresAt = DateTime.UtcNow.AddMinutes(10)
    };
    state.PinCodes.Add(code);
    return Results.Json(new { pinCode = code.Pin, token = code.Token, sessionId = code.SessionId, expireDateTime = code.ExpiresAt, _links = new { } });
}));

app.MapHub<PinHub>("/hubs/pin");

// ---- Portal: the privacy notice and the terms the settings show, as the seed words them ----

app.MapGet("/api/properties/GetPrivacyPolicy", () => Results.Json(new[] { new { value = (string)state.Seed["portalTexts"]["privacyPolicy"] } }));

app.MapGet("/api/properties/GetTermsAndConditions", () => Results.Json(new[] { new { value = (string)state.Seed["portalTexts"]["termsAndConditions"] } }));

// ---- Login server: account API ----

var login = app.MapGroup("/api/account");

login.MapGet("/profile", Authed((ctx, me, body) => Results.Json(State.ProfileView(Base(ctx), me))));

login.MapPut("/profile", Authed((ctx, me, body) =>
{
    var nickname = (string)body["nickname"] ?? me.Nickname;
    if (state.Accounts.Any(a => a != me && !a.Temp && string.Equals(a.Nickname, nickname, StringComparison.OrdinalIgnoreCase)))
    {
        return Fail(400, "DuplicateNickname", "The nickname is taken.");
    }

    var hcp = body.ContainsKey("hcp") ? (double?)body["hcp"] : me.Hcp;
    if (hcp != me.Hcp)
    {
        me.PreviousHcp = me.Hcp;
    }

    me.Hcp = hcp;
    me.Nickname = nickname;
    me.GivenName = (string)body["given_name"] ?? me.GivenName;
    me.FamilyName = (string)body["family_name"] ?? me.FamilyName;
    me.Gender = (string)body["gender"] ?? me.Gender;
    me.Birthdate = body["birthdate"] == null ? me.Birthdate : (DateTime?)body["birthdate"];
    me.MarketingConsent = (bool?)body["AcceptedMarketingConsent"] ?? me.MarketingConsent;
    me.FacilityMarketingConsent = (bool?)body["AcceptedFacilityMarketingConsent"] ?? me.FacilityMarketingConsent;
    return Results.Json(State.ProfileView(Base(ctx), me));
}));

login.MapGet("/uniqueness", (string nickname) =>
{
    lock (state)
    {
        return Results.Json(new { isUnique = !state.Accounts.Any(a => !a.Temp && string.Equals(a.Nickname, nickname, StringComparison.OrdinalIgnoreCase)) });
    }
});

login.MapPost("/picture", async (HttpContext ctx) =>
{
    var me = Caller(ctx);
    if (me == null)
    {
        return Denied(ctx);
    }

    var file = ctx.Request.HasFormContentType ? (await ctx.Request.ReadFormAsync()).Files["File"] : null;
    if (file == null)
    {
        return Fail(400, "NoFile", "Send the picture as multipart field File.");
    }

    var stream = new MemoryStream();
    await file.CopyToAsync(stream);
    lock (state)
    {
        me.Picture = stream.ToArray();
        return Results.Json(new { picture = (string)State.ProfileView(Base(ctx), me)["picture"] });
    }
});

login.MapGet("/picture/{sub}", (HttpContext ctx, string sub) =>
{
    byte[] picture;
    lock (state)
    {
        picture = state.FindAccount(sub)?.Picture;
    }

    if (picture == null)
    {
        return Results.NotFound();
    }

    var etag = "\"" + Convert.ToHexString(SHA256.HashData(picture)).Substring(0, 16) + "\"";
    ctx.Response.Headers.ETag = etag;
    return ctx.Request.Headers.IfNoneMatch == etag ? Results.StatusCode(304) : Results.Bytes(picture, "image/jpeg");
});

login.MapDelete("/picture", Authed((ctx, me, body) =>
{
    me.Picture = null;
    return Results.Ok(new { });
}));

login.MapPost("/password/reset", async (HttpContext ctx) =>
{
    var email = (string)(await Body(ctx))["email"];
    lock (state)
    {
        return state.Accounts.Any(a => !a.Temp && string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase))
            ? Results.Json(new { succeeded = true, errors = Array.Empty<object>() })
            : Fail(400, "UnknownEmail", "No account has that e-mail address.");
    }
});

login.MapPost("/password", Authed((ctx, me, body) =>
{
    if (me.Password == null || me.Password != (string)body["currentPassword"])
    {
        return Fail(400, "PasswordMismatch", "The current password is wrong.");
    }

    if (string.IsNullOrEmpty((string)body["newPassword"]))
    {
        return Fail(400, "PasswordTooShort", "The new password is empty.");
    }

    me.Password = (string)body["newPassword"];
    return Results.Json(new { succeeded = true, errors = Array.Empty<object>() });
}));

login.MapPost("/email", Authed((ctx, me, body) =>
{
    var email = (string)body["email"];
    if (string.IsNullOrEmpty(email) || !email.Contains('@') || state.Accounts.Any(a => a != me && string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)))
    {
        return Fail(400, "InvalidEmail", "The e-mail address is not valid or is taken.");
    }

    if (me.Username == me.Email)
    {
        me.Username = email;
    }

    me.Email = email;
    return Results.Json(new { succeeded = true, errors = Array.Empty<object>() });
}));

login.MapGet("/consents", Authed((ctx, me, body) => Page(ctx, me.Consents.Values)));

login.MapPut("/consents/{key}", Authed((ctx, me, body) =>
{
    var key = Id(ctx, "key");
    me.Consents[key] = new JsonObject
    {
        ["key"] = key,
        ["accepted"] = (bool?)body["accepted"] ?? false,
        ["acceptedVersion"] = (string)body["acceptedVersion"],
        ["updated"] = DateTimeOffset.UtcNow,
        ["_links"] = State.Links(("partner", "GET", Base(ctx) + "/api/partners"), ("edit", "PUT", Base(ctx) + "/api/account/consents/" + Uri.EscapeDataString(key)))
    };
    return Results.Json(me.Consents[key].DeepClone());
}));

// ---- Login server: OIDC (discovery, authorize with code+PKCE, token, userinfo, JWKS) ----

app.MapGet("/.well-known/openid-configuration", (HttpContext ctx) =>
{
    var baseUrl = Base(ctx);
    return Results.Json(new
    {
        issuer = baseUrl,
        authorization_endpoint = baseUrl + "/connect/authorize",
        token_endpoint = baseUrl + "/connect/token",
        userinfo_endpoint = baseUrl + "/connect/userinfo",
        end_session_endpoint = baseUrl + "/connect/endsession",
        jwks_uri = baseUrl + "/.well-known/openid-configuration/jwks",
        response_types_supported = new[] { "code" },
        response_modes_supported = new[] { "query" },
        grant_types_supported = new[] { "authorization_code", "password", "refresh_token" },
        subject_types_supported = new[] { "public" },
        id_token_signing_alg_values_supported = new[] { "RS256" },
        code_challenge_methods_supported = new[] { "S256", "plain" },
        token_endpoint_auth_methods_supported = new[] { "none", "client_secret_post" },
        scopes_supported = state.Accounts[0].Scopes
    });
});

app.MapGet("/.well-known/openid-configuration/jwks", () => Results.Json(state.Jwt.KeySet()));

// authorize: with a valid username and password (query parameters, or the form this page shows) it
// redirects to redirect_uri with a code; the token endpoint exchanges the code, checking PKCE. With
// prompt=create the page signs up: the name and password make a new account.
app.MapMethods("/connect/authorize", new[] { "GET", "POST" }, async (HttpContext ctx) =>
{
    var form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : null;
    string Param(string name) => form?[name].FirstOrDefault() ?? ctx.Request.Query[name].FirstOrDefault();
    var redirectUri = Param("redirect_uri");
    if (redirectUri == null || Param("client_id") == null || Param("response_type") != "code")
    {
        return Results.BadRequest("client_id, redirect_uri and response_type=code are required.");
    }

    State.Account account;
    var signUp = Param("prompt") == "create";
    var taken = false;
    lock (state)
    {
        account = state.Accounts.FirstOrDefault(a => !a.Temp && string.Equals(a.Username, Param("username"), StringComparison.OrdinalIgnoreCase) && a.Password == Param("password"));
        // The sign-up page (prompt=create) makes a new account from the name and password; a name in use is refused.
        if (signUp && !string.IsNullOrEmpty(Param("username")) && !string.IsNullOrEmpty(Param("password")))
        {
            taken = state.Accounts.Any(a => !a.Temp && string.Equals(a.Username, Param("username"), StringComparison.OrdinalIgnoreCase));
            account = taken ? null : state.AddAccount(Param("username"), Param("password"));
        }
    }

    if (account == null)
    {
        var hidden = string.Concat(ctx.Request.Query.Where(q => q.Key != "username" && q.Key != "password")
            .Select(q => $"<input type=\"hidden\" name=\"{WebUtility.HtmlEncode(q.Key)}\" value=\"{WebUtility.HtmlEncode(q.Value)}\">"));
        var error = Param("username") == null ? "" : taken ? "<p>That user name is taken.</p>" : signUp ? "<p>Choose a user name and a password.</p>" : "<p>Wrong user name or password.</p>";
        return Results.Content($"<html><body><form method=\"post\" action=\"/connect/authorize\">{hidden}{error}<input name=\"username\"><input name=\"password\" type=\"password\"><button>Sign in</button></form></body></html>", "text/html");
    }

    var code = Jwt.Encode(RandomNumberGenerator.GetBytes(32));
    lock (state)
    {
        state.Grants[code] = new State.Grant
        {
            IsCode = true,
            Sub = account.Sub,
            ClientId = Param("client_id"),
            RedirectUri = redirectUri,
            CodeChallenge = Param("code_challenge"),
            CodeChallengeMethod = Param("code_challenge_method"),
            Nonce = Param("nonce")
        };
    }

    var reply = new QueryBuilder { { "code", code }, { "scope", Param("scope") ?? "" }, { "iss", Base(ctx) } };
    if (Param("state") != null)
    {
        reply.Add("state", Param("state"));
    }

    return Results.Redirect(redirectUri + (redirectUri.Contains('?') ? "&" : "?") + reply.ToString().Substring(1));
});

app.MapPost("/connect/token", async (HttpContext ctx) =>
{
    var form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : new FormCollection(null);
    var grantType = (string)form["grant_type"];
    var clientId = (string)form["client_id"];
    IResult Invalid(string description, bool? accountExists = null) =>
        Results.Json(new { error = "invalid_grant", error_description = description, account_exists = accountExists }, statusCode: 400);
    lock (state)
    {
        State.Account account;
        string nonce = null;
        switch (grantType)
        {
            case "password":
                account = state.Accounts.FirstOrDefault(a => !a.Temp && string.Equals(a.Username, form["username"], StringComparison.OrdinalIgnoreCase));
                if (account == null || account.Password != form["password"])
                {
                    return Invalid("The user name or password is incorrect.", account != null);
                }

                break;
            case "refresh_token":
                if (!state.Grants.Remove((string)form["refresh_token"] ?? "", out var refresh) || refresh.IsCode)
                {
                    return Invalid("The refresh token is not valid.");
                }

                account = state.FindAccount(refresh.Sub);
                clientId = refresh.ClientId ?? clientId;
                break;
            case "authorization_code":
                if (!state.Grants.Remove((string)form["code"] ?? "", out var grant) || !grant.IsCode || grant.RedirectUri != form["redirect_uri"])
                {
                    return Invalid("The code is not valid.");
                }

                var verifier = (string)form["code_verifier"] ?? "";
                var expected = grant.CodeChallengeMethod == "S256" ? Jwt.Encode(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))) : verifier;
                if (grant.CodeChallenge != null && grant.CodeChallenge != expected)
                {
                    return Invalid("The code verifier does not match the code challenge.");
                }

                account = state.FindAccount(grant.Sub);
                nonce = grant.Nonce;
                clientId = grant.ClientId;
                break;
            default:
                return Results.Json(new { error = "unsupported_grant_type" }, statusCode: 400);
        }

        var refreshToken = Jwt.Encode(RandomNumberGenerator.GetBytes(32));
        state.Grants[refreshToken] = new State.Grant { Sub = account.Sub, ClientId = clientId };
        var identity = State.TokenClaims(account, Base(ctx), clientId, TimeSpan.FromSeconds(state.TokenLifetime));
        identity["auth_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        if (nonce != null)
        {
            identity["nonce"] = nonce;
        }

        return Results.Json(new
        {
            access_token = state.AccessToken(account, Base(ctx), clientId),
            token_type = "Bearer",
            expires_in = state.TokenLifetime,
            refresh_token = refreshToken,
            id_token = grantType == "authorization_code" ? state.Jwt.Issue(identity) : null,
            scope = string.Join(' ', account.Scopes)
        });
    }
});

app.MapGet("/connect/userinfo", Authed((ctx, me, body) => Results.Json(new
{
    sub = me.Sub,
    name = me.GivenName + " " + me.FamilyName,
    given_name = me.GivenName,
    family_name = me.FamilyName,
    nickname = me.Nickname,
    email = me.Email,
    picture = (string)State.ProfileView(Base(ctx), me)["picture"]
})));

app.MapGet("/connect/endsession", (string? post_logout_redirect_uri) =>
    post_logout_redirect_uri == null ? Results.Text("Signed out.") : Results.Redirect(post_logout_redirect_uri));

// ---- GraphQL API ----

app.MapPost("/graphql", Authed((ctx, me, body) =>
{
    var operation = (string)body["operationName"];
    var data = Graphql.Answer(state, me, operation, body["variables"] as JsonObject ?? new JsonObject(), (string)body["query"] ?? "", Base(ctx));
    return data == null
        ? Results.Json(new { data = (object)null, errors = new[] { new { message = $"Operation {operation} is not served by this stand-in, or its arguments name nothing." } } })
        : Results.Json(new { data });
}));

app.Run();
