namespace SyvaTro.Api.Data
{
    public class SessionStatus : ExtensibleData
    {
        /// <summary>
        /// The client that opened or closed the session; null when not told.
        /// </summary>
        public string ClientId { get; set; }
    }
}
