// Part of the RangeServer stand-in (see Program.cs): the cloud's SignalR hub for quick login. A phone
// signs in with a PIN code that a kiosk registered (POST /api/pincodes), gets the kiosk's host and
// session back, joins its groups, and the kiosk's host group is told that the user joined.
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;

public class PinHub : Hub
{
    private readonly State _state;

    public PinHub(State state)
    {
        _state = state;
    }

    public Task PinCodeSignIn(string pin)
    {
        State.PinCode code;
        lock (_state)
        {
            code = _state.PinCodes.FirstOrDefault(p => p.Pin == pin && p.ExpiresAt > DateTime.UtcNow);
        }

        if (code == null)
        {
            throw new HubException("Unknown or expired PIN code.");
        }

        return Clients.Caller.SendAsync("PinCodeSignIn", Event("Host:" + code.HostId, "PinCodeSignIn", new { hostId = code.HostId, sessionId = code.SessionId, token = code.Token }));
    }

    public Task JoinGroups(JsonElement message) =>
        Task.WhenAll(message.GetProperty("groups").EnumerateArray().Select(g => Groups.AddToGroupAsync(Context.ConnectionId, g.GetString())));

    public Task JoinHost(JsonElement message)
    {
        var http = Context.GetHttpContext();
        var token = http?.Request.Query["access_token"].FirstOrDefault() ?? http?.Request.Headers.Authorization.ToString().Replace("Bearer ", "");
        var userId = (string)_state.Jwt.Verify(token)?["sub"];
        string Text(string name) => message.TryGetProperty(name, out var value) ? value.GetString() : null;
        var topic = "Host:" + Text("hostId");
        return Clients.Group(topic).SendAsync("UserJoinedSession",
            Event(topic, "UserJoinedSession", new { userId, sessionId = Text("sessionId"), token = Text("token"), refreshToken = Text("refreshToken") }));
    }

    private static object Event(string topic, string eventType, object data) =>
        new { id = Guid.NewGuid().ToString(), eventTime = DateTime.UtcNow, topic, subject = topic, eventType, dataVersion = 1, data };
}
