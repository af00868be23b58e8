// Stands in for MvvmCross (not served here): hands back a request's own view model, or has the
// locator create one.
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        private readonly IMvxViewModelLocator _locator;

        public MvxViewModelLoader(IMvxViewModelLocator locator)
        {
            _locator = locator;
        }

        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs)
            => request is MvxViewModelInstanceRequest instanceRequest
                ? instanceRequest.ViewModelInstance
                : _locator.Load(request.ViewModelType, null, savedState, navigationArgs);
    }
}
