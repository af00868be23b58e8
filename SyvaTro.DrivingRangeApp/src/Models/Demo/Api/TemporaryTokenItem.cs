/*
 * Groups a temporary token with a nickname, session and socket; DemoSessionApi sets Session on the
 * item matched by access token.
 */
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Session;

namespace SyvaTro.DrivingRangeApp.Models.Demo.Api
{
    public class TemporaryTokenItem
    {
        public TemporaryToken TemporaryToken { get; set; }
        public string Nickname { get; set; }
        public Session Session { get; set; }
        public DemoWebSocket WebSocket { get; set; }
    }
}
