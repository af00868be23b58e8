/*
 * Blocks the app with a required-update screen. UpdateNow opens this app's store page through the
 * platform helper service. CloseCommand can run only when the debug settings enable the debug
 * version, so in normal builds the user cannot dismiss the screen.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.MainScreen
{
    public class UpdateRequiredViewModel : BaseViewModel
    {
        private readonly IPlatformHelperService _platformHelperService;
        private readonly IDebugSettingsService _debugSettingsService;

        public UpdateRequiredViewModel(IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            IPlatformHelperService platformHelperService,
            IDebugSettingsService debugSettingsService) : base(eventService, navigationService)
        {
            _platformHelperService = platformHelperService;
            _debugSettingsService = debugSettingsService;
            UpdateNow = new MvxCommand(DoUpdateNowCommand);
            // The can-execute check reads the debug setting each time it is queried; nothing here
            // raises CanExecuteChanged if the setting changes later.
            CloseCommand = new MvxAsyncCommand(() => navigationService.Close(this), () => UseDebugVersion);
        }

        public bool UseDebugVersion
            => _debugSettingsService.UseDebugVersion;

        public IMvxCommand UpdateNow { get; }
        public IMvxAsyncCommand CloseCommand { get; }

        void DoUpdateNowCommand()
        {
            _platformHelperService.OpenAppInStore();
        }
    }
}
