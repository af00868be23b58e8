/*
 * Host screen for the shot-simulation debug tools; its only behaviour is a close command that asks
 * the navigation service to close this view model.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.Debugging.ViewModels.SimulateShot
{
    public class SimulateShotHostViewModel : BaseViewModel
    {
        public SimulateShotHostViewModel(IMvxNavigationService navigationService, IQuavitoEventService eventService) : base(eventService, navigationService)
        {
            CloseCommand = new MvxAsyncCommand(() => NavigationService.Close(this));
        }

        public IMvxAsyncCommand CloseCommand { get; }
    }
}
