using SyvaTro.Golf.Events.Models.Definitions;

namespace SyvaTro.Golf.Events.Models.TPS
{
    /// <summary>
    /// Pairs with LockScreenModel; the code is compared by the receiver, not here.
    /// </summary>
    [EventAttribute(EventTypes.Tps.UnlockScreen)]
    public class UnLockScreenModel
    {
        public string UnLockCode { get; set; }

        /// <summary>
        /// force unlock, can unlock screen independent on method, pin or touch. If set to false method of lock must match method of unlock.
        /// </summary>
        public bool Force { get; set; }
    }
}
