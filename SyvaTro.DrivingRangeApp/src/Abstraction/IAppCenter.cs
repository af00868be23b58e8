/*
 * Abstraction reporting whether App Center is configured.
 */
namespace SyvaTro.DrivingRangeApp.Abstraction
{
    public interface IAppCenter
    {
        bool Configured { get; }
    }
}
