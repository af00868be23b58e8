/*
 * Shows a prompt that points the user to a separate app. One command asks the platform helper
 * service to open that app's store page, and the other closes this view model through the
 * navigation service. The four string properties pass localized resource texts straight through
 * for the view to bind.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.MainScreen
{
    public class NewAppPromptViewModel : BaseViewModel
    {
        private readonly IPlatformHelperService _platformHelperService;

        public NewAppPromptViewModel(IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            IPlatformHelperService platformHelperService) : base(eventService, navigationService)
        {
            _platformHelperService = platformHelperService;
            // The store command does not close the prompt, so the user still has to use
            // CloseCommand to leave it.
            ShowNewAppInStoreCommand = new MvxCommand(ShowAppInStoreCommand);
            CloseCommand = new MvxAsyncCommand(() => NavigationService.Close(this));
        }

        public IMvxCommand ShowNewAppInStoreCommand { get; }
        public IMvxAsyncCommand CloseCommand { get; }

        private void ShowAppInStoreCommand()
        {
            _platformHelperService.OpenKioskAppInStore();
        }

        public string HeaderString => Strings.NewAppPromptHeader;
        public string ContentString => Strings.NewAppPromptContent;
        public string RemindMeLaterString => Strings.NewAppPromptRemindMeLaterButtonText;
        public string ShowInAppStoreString => Strings.NewAppPromptShowInAppStoreText;
    }
}
