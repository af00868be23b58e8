namespace SyvaTro.Api.Devices.Services
{
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// A message sent by a service.
    /// </summary>
    public class ServiceMessage
    {
        public string MessageType { get; set; }

        public string ServiceId { get; set; }

        /// <summary>
        /// The payload stays raw JSON, so the receiver chooses the contract by MessageType.
        /// </summary>
        public JToken Payload { get; set; }
    }
}
