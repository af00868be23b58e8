using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IdentityModel.OidcClient.Browser;
using MvvmCross;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using SyvaTro.AppCore.Models.Navigation;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;

namespace SyvaTro.DrivingRangeApp.Host
{
    /// <summary>
    /// The views of the Android host, as text: every view model can be shown, and the shown ones are
    /// kept in a stack whose top is the current screen. Like the phone presenter, it pops to the main
    /// screen, and a sign-in view hands itself to its view model as the browser.
    /// </summary>
    public class ConsolePresenter : IMvxViewPresenter, IMvxViewFinder
    {
        private readonly List<IMvxViewModel> _stack = new List<IMvxViewModel>();

        public IMvxViewModel Current
        {
            get
            {
                lock (_stack)
                {
                    return _stack.LastOrDefault();
                }
            }
        }

        /// <summary>
        /// Raised after a view model was shown or closed.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Raised with a view model before it appears, when its view would bind to it.
        /// </summary>
        public event Action<IMvxViewModel> Creating;

        /// <summary>
        /// Raised with a view model after it appeared, when its view resumes.
        /// </summary>
        public event Action<IMvxViewModel> Appeared;

        public int Count
        {
            get
            {
                lock (_stack)
                {
                    return _stack.Count;
                }
            }
        }

        public Type GetViewType(Type viewModelType) => typeof(ConsolePresenter);

        public Task<bool> Show(MvxViewModelRequest request)
        {
            var viewModel = Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null, null);
            foreach (var property in viewModel.GetType().GetProperties().Where(p => p.PropertyType == typeof(IBrowser) && p.CanWrite))
            {
                property.SetValue(viewModel, Mvx.IoCProvider.Resolve<IBrowser>());
            }

            Creating?.Invoke(viewModel);
            var previous = Current;
            lock (_stack)
            {
                _stack.Add(viewModel);
            }

            previous?.ViewDisappearing();
            previous?.ViewDisappeared();
            viewModel.ViewCreated();
            viewModel.ViewAppearing();
            viewModel.ViewAppeared();
            Appeared?.Invoke(viewModel);
            Changed?.Invoke(this, EventArgs.Empty);
            return Task.FromResult(true);
        }

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            bool wasCurrent;
            lock (_stack)
            {
                wasCurrent = _stack.LastOrDefault() == viewModel;
                if (!_stack.Remove(viewModel))
                {
                    return Task.FromResult(false);
                }
            }

            if (wasCurrent)
            {
                viewModel.ViewDisappearing();
                viewModel.ViewDisappeared();
            }

            viewModel.ViewDestroy();
            if (wasCurrent)
            {
                Current?.ViewAppearing();
                Current?.ViewAppeared();
                Appeared?.Invoke(Current);
            }

            Changed?.Invoke(this, EventArgs.Empty);
            return Task.FromResult(true);
        }

        public async Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            switch (hint)
            {
                case MvxPopToRootPresentationHint popToRoot:
                    if (!await PopTo(popToRoot.StackStartedByViewModel ?? typeof(MainActivityViewModel)))
                    {
                        await PopWhile(_ => true);
                    }

                    return popToRoot.ChangeTabViewModel == null || await ShowTab(popToRoot.ChangeTabViewModel);
                case MvxCloseAndShowMainScreenPresentationHint:
                    return await PopTo(typeof(MainActivityViewModel));
                case MvxChangeTabPresentationHint changeTab:
                    return await ShowTab(changeTab.TabStartedByViewModel);
                case PopViewModelPresentationHint:
                    return Count > 1 && await Close(Current);
                case PopToViewModelPresentationHint popTo:
                    await PopWhile(v => !popTo.ViewModelNames.Contains(v.GetType().Name));
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Pops from the top while the condition holds; the first screen always stays.
        /// </summary>
        private async Task PopWhile(Func<IMvxViewModel, bool> condition)
        {
            while (Count > 1 && condition(Current))
            {
                await Close(Current);
            }
        }

        /// <summary>
        /// False, popping nothing, when no shown view model has the type.
        /// </summary>
        private async Task<bool> PopTo(Type viewModelType)
        {
            lock (_stack)
            {
                if (!_stack.Any(v => v.GetType() == viewModelType))
                {
                    return false;
                }
            }

            await PopWhile(v => v.GetType() != viewModelType);
            return true;
        }

        /// <summary>
        /// A tab shown before comes back to the top; another one is shown above the main screen.
        /// </summary>
        private async Task<bool> ShowTab(Type tabViewModelType)
        {
            if (await PopTo(tabViewModelType))
            {
                return true;
            }

            await PopTo(typeof(MainActivityViewModel));
            return await Show(new MvxViewModelRequest(tabViewModelType));
        }
    }
}
