/*
 * Two link states; default(ConnectionState) is Disconnected, the zero member.
 */
namespace SyvaTro.Api.Devices
{
    public enum ConnectionState
    {
        Disconnected,
        Connected
    }
}
