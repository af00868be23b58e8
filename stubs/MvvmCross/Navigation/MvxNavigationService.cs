// Stands in for MvvmCross (not served here): has the locator create and prepare the view model,
// hands it to the host's IMvxViewPresenter, and completes once Initialize has finished.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Navigation
{
    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxViewModelLocator _locator;

        public MvxNavigationService(IMvxViewModelLocator locator)
        {
            _locator = locator;
        }

        // Resolved on each use, so the host may register its presenter after this service exists.
        private static IMvxViewPresenter Presenter => Mvx.IoCProvider.Resolve<IMvxViewPresenter>();

        public Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel
            => Show(_locator.Load(typeof(TViewModel), null, null, null));

        public Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>
            => Navigate(typeof(TViewModel), param, presentationBundle, cancellationToken);

        public Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            => Show(_locator.Load(viewModelType, param, null, null, null));

        public Task<bool> Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            => Show(viewModel);

        /// <summary>
        /// False only when the host registered an IMvxViewFinder that has no view for it.
        /// </summary>
        public Task<bool> CanNavigate<TViewModel>() where TViewModel : IMvxViewModel
            => Task.FromResult(!Mvx.IoCProvider.TryResolve(out IMvxViewFinder viewFinder)
                || viewFinder.GetViewType(typeof(TViewModel)) != null);

        public Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
            => Presenter.Close(viewModel);

        public Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default)
            => Presenter.ChangePresentation(hint);

        private static async Task<bool> Show(IMvxViewModel viewModel)
        {
            var shown = await Presenter.Show(new MvxViewModelInstanceRequest(viewModel));
            if (viewModel.InitializeTask != null)
                await viewModel.InitializeTask.Task;
            return shown;
        }
    }
}
