namespace SyvaTro.Api.Range.Abstractions.Models.Session
{
    /// <summary>
    /// Describes the app and device that created a session.
    /// </summary>
    public class ClientInfo
    {
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string DeviceId { get; set; }
        public string DeviceModel { get; set; }
        public string OsVersion { get; set; }
        public string Platform { get; set; }
    }
}
