namespace SyvaTro.DrivingRangeApp.Debugging.Models
{
    /// <summary>
    /// A server's display name and base address.
    /// </summary>
    public class ServerDetail
    {
        public string Name { get; set; }

        public string Link { get; set; }
    }
}
