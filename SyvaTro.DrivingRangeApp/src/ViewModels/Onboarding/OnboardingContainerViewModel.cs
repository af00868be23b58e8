/*
 * Backs the onboarding container. It exposes the progress HUD service, sets the base demo-button
 * flag to false, and offers a command that navigates to the get-started screen.
 */
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

using IMvxAsyncCommand = MvvmCross.Commands.IMvxAsyncCommand;
using MvxAsyncCommand = MvvmCross.Commands.MvxAsyncCommand;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

public class OnboardingContainerViewModel : BaseViewModel
{
    public IProgressHudService ProgressHudService { get; }

    public OnboardingContainerViewModel(
        IQuavitoEventService eventService,
        IProgressHudService progressHudService,
        IMvxNavigationService navigationService) : base(eventService, navigationService)
    {
        ProgressHudService = progressHudService;

        ShowInitialViewModelsCommand = new MvxAsyncCommand(() => NavigationService.Navigate<GetStartedViewModel>());
    }

    /// <summary>
    /// Overrides the base flag to false for this container.
    /// </summary>
    public override bool ShowDemoButtons => false;
    
    public IMvxAsyncCommand ShowInitialViewModelsCommand { get; set; }
}
