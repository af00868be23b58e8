namespace SyvaTro.Api.Data
{
    /// <summary>
    /// The API version a device reports, such as "2.0".
    /// </summary>
    public class VersionInfo
    {
        public string Version { get; set; }
    }
}
