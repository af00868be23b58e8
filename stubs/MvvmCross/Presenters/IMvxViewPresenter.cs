// Stands in for MvvmCross (not served here): what the host implements to show view models. The
// navigation service hands each created view model to Show (as an MvxViewModelInstanceRequest),
// and passes Close and ChangePresentation on. The presenter calls the view models' View* lifecycle.
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);

        Task<bool> Close(IMvxViewModel viewModel);

        Task<bool> ChangePresentation(MvxPresentationHint hint);
    }
}
