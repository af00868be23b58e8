/*
 * Records why a connection attempt failed, as in IPinClientService.LastConnectFailReason; None is
 * 0 and the default.
 */
namespace SyvaTro.DrivingRangeApp.Services
{
    public enum ConnectFailReason
    {
        None = 0,
        Timeout = 1,
        Error = 2,
    }
}
