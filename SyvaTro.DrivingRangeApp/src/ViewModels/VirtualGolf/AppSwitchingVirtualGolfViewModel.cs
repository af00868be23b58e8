/*
 * Adds a command for starting virtual golf by handing the service's command-line URI to the
 * platform to open. If that URI is null or empty, the user gets an alert and nothing opens.
 * Everything else is inherited from the base view model.
 */
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.ViewModels.VirtualGolf
{
    public class AppSwitchingVirtualGolfViewModel : VirtualGolfViewModel
    {
        private readonly IPlatformHelperService _platformHelperService;

        public AppSwitchingVirtualGolfViewModel(
            ILogger<AppSwitchingVirtualGolfViewModel> logger,
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            IProgressHudService progressHudService,
            IGameService gameService,
            INavigationFlowService navigationFlowService,
            IUserInteraction userInteraction,
            IVirtualGolfService virtualGolfService,
            IPlatformHelperService platformHelperService) :
            base(logger, eventService, navigationService, progressHudService, gameService, navigationFlowService, userInteraction, virtualGolfService, platformHelperService)
        {
            // The base uses this helper only in its constructor and keeps no reference, so it is
            // stored again here for the command.
            _platformHelperService = platformHelperService;
            StartVGAndroid = new MvxCommand(DoStartVGAndroid);
        }

        private void DoStartVGAndroid()
        {
            // Reads the service property at the time of the call, not the value the base cached at
            // construction.
            if (string.IsNullOrEmpty(_virtualGolfService.VirtualGolfCommandLineAbsoluteUri))
            {
                _userInteraction?.Alert(Strings.VirtualGolfCmdLineNotFound, null, null, "OK", false);

                return;
            }

            _logger?.LogInformation("VG CommandLineAbsoluteUri: " + _virtualGolfService.VirtualGolfCommandLineAbsoluteUri);
            _platformHelperService.OpenUrl(_virtualGolfService.VirtualGolfCommandLineAbsoluteUri);
        }

        public IMvxCommand StartVGAndroid { get; }
    }
}
