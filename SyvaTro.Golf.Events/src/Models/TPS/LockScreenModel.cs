/*
 * Payload for a Tps.LockScreen event with a URL and unlock code.
 */
using SyvaTro.Golf.Events.Models.Definitions;

namespace SyvaTro.Golf.Events.Models.TPS
{
    [EventAttribute(EventTypes.Tps.LockScreen)]
    public class LockScreenModel
    {
        public string Url { get; set; }

        public string UnLockCode { get; set; }
    }
}
