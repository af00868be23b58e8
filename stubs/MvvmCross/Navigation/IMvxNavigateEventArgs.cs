// Stands in for MvvmCross (not served here): details of a navigation; none are carried here.
namespace MvvmCross.Navigation
{
    public interface IMvxNavigateEventArgs
    {
    }
}
