// Stands in for MvvmCross (not served here): the framework-wide settings holder.
namespace MvvmCross.Base
{
    public interface IMvxSingletonCache
    {
        IMvxSettings Settings { get; }
    }
}
