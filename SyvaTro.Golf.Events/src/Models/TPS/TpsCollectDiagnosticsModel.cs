/*
 * Payload for a Tps.Diagnostics event; its Subject is separate from the envelope's Event.Subject.
 */
using SyvaTro.Golf.Events.Models.Definitions;

namespace SyvaTro.Golf.Events.Models.TPS
{
    /// <summary>
    /// CollectDiagnostics Event
    /// </summary>
    [EventAttribute(EventTypes.Tps.Diagnostics)]
    public class TpsCollectDiagnosticsModel
    {
        public string Subject { get; set; }

        public string Message { get; set; }
    }
}
