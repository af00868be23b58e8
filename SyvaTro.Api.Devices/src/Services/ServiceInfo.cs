/*
 * Holds one remote service as ServiceManager tracks it, keyed by ServiceId.
 */
namespace SyvaTro.Api.Devices.Services
{
    using System;

    /// <summary>
    /// Describes a service found on the network.
    /// </summary>
    public class ServiceInfo
    {
        public string ServiceType { get; set; }

        public string ServiceId { get; set; }

        public string DisplayName { get; set; }

        public Uri Location { get; set; }

        /// <summary>
        /// Each notify from the same location moves this forward, and the expiration check removes
        /// the service once this time has passed.
        /// </summary>
        internal DateTimeOffset ExpiresAt { get; set; }

        public override string ToString()
        {
            return string.Format("{0} at {1} {2}", ServiceType, ServiceId, DisplayName);
        }
    }
}
