/*
 * Implements INetworkInformation with three read-only strings, each set to string.Empty, so none
 * returns null.
 */
namespace SyvaTro.DrivingRangeApp.Services
{
    public class NullNetworkInformation : INetworkInformation
    {
        public string InternetStatus { get; } = string.Empty;

        public string NetworkStatus { get; } = string.Empty;

        public string IpAddress { get; } = string.Empty;
    }
}
