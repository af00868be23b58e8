// Stands in for MvvmCross (not served here): framework-wide settings.
namespace MvvmCross.Base
{
    public interface IMvxSettings
    {
        bool AlwaysRaiseInpcOnUserInterfaceThread { get; }
    }
}
