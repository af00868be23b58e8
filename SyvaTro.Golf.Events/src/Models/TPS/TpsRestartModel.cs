using SyvaTro.Golf.Events.Models.Definitions;

namespace SyvaTro.Golf.Events.Models.TPS
{
    /// <summary>
    /// Asks a bay to restart.
    /// </summary>
    [EventAttribute(EventTypes.Tps.Restart)]
    public class TpsRestartModel
    {
        /// <summary>
        /// Indicates if a refresh of settings should be performed
        /// </summary>
        public bool RefreshSettings { get; set; }
    }
}
