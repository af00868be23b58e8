namespace SyvaTro.Api.Range.Abstractions.Models.Activity
{
    using System.Collections.Generic;

    // This request is used when players use the "Message" button in the UI to send arbitrary messages to each other
    public class SendActivityMessageRequest
    {
        public string ActivityId { get; set; }
        /// <summary>
        /// Message can be any object and is serialized as it stands.
        /// </summary>
        public object Message { get; set; }
        public string CorrelationId { get; set; }
        public bool PersistToEventLog { get; set; }
        /// <summary>
        /// Bays to send to; the request does not say what a null value means.
        /// </summary>
        public IEnumerable<string> TargetBayIds { get; set; }
    }
}
