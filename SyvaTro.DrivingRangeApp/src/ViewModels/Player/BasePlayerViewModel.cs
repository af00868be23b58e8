/*
 * Two abstract bases for player screens, and both close themselves through the MvvmCross
 * navigation service. The first does it by overriding the close hook of the activity-flow base.
 * The second takes a navigation parameter and builds its own CloseCommand.
 */
using System.Threading.Tasks;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Player
{
    public abstract class BasePlayerViewModel : BaseActivityFlowViewModel
    {
        protected BasePlayerViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService, INavigationFlowService navigationFlowService) : base(eventService, navigationService, navigationFlowService)
        {
        }

        /// <summary>
        /// Passing this to Close targets this view model's own screen, and the returned task lets
        /// callers await the close.
        /// </summary>
        protected override Task DoCloseCommand()
        {
            return NavigationService.Close(this);
        }
    }

    public abstract class BasePlayerViewModel<TViewModelParameter> : BaseViewModel<TViewModelParameter> where TViewModelParameter : class
    {
        protected BasePlayerViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService) : base(eventService, navigationService)
        {
            // The command is built once here and exposed through a getter-only property, so
            // bindings always see the same instance.
            CloseCommand = new MvvmCross.Commands.MvxAsyncCommand(() => NavigationService.Close(this));
        }

        public MvvmCross.Commands.IMvxAsyncCommand CloseCommand { get; }
    }
}
