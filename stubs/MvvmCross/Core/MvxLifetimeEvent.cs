// Stands in for MvvmCross (not served here): the app's lifetime changes, as the host reports them.
namespace MvvmCross.Core
{
    public enum MvxLifetimeEvent
    {
        ActivatedFromMemory,
        ActivatedFromDisk,
        Deactivated,
        Closing
    }
}
