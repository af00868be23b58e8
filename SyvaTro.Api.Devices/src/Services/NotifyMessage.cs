/*
 * Payload carried in Broadcast-Notify messages that announce a service.
 */
namespace SyvaTro.Api.Devices.Services
{
    using System;

    internal class NotifyMessage
    {
        public string DisplayName { get; set; }

        public Uri Location { get; set; }

        public double MaxAge { get; set; }
    }
}
