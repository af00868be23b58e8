/*
 * Payload for a PinCodeSignIn event, naming a host and session with a token.
 */
using SyvaTro.Golf.Events.Models.Definitions;

namespace SyvaTro.Golf.Events.Models
{
    [EventAttribute(EventTypes.PinCodeSignIn)]
    public class PinCodeSignInModel
    {
        public string HostId { get; set; }

        public string SessionId { get; set; }

        public string Token { get; set; }
    }
}
