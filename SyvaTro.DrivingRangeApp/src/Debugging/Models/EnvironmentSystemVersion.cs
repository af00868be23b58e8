namespace SyvaTro.DrivingRangeApp.Debugging.Models
{
    /// <summary>
    /// The answer of a server's system version call.
    /// </summary>
    public class EnvironmentSystemVersion
    {
        public string Version { get; set; }
    }
}
