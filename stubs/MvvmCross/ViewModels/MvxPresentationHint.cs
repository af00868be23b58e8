// Stands in for MvvmCross (not served here): a request to the presenter to change what it shows;
// subclasses carry the details.
namespace MvvmCross.ViewModels
{
    public abstract class MvxPresentationHint
    {
    }
}
