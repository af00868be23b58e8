// Stands in for MvvmCross (not served here): turns a request into a view model.
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs);
    }
}
