/*
 * Exposes one check for whether the friends feature is turned on.
 */
namespace SyvaTro.DrivingRangeApp.Interfaces
{
    public interface IFeatureToggles
    {
        bool IsFriendsEnabled();
    }
}
