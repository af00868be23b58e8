/*
 * Base view model for the virtual golf screen. It caches the command-line URI at construction.
 * When virtual golf runs embedded, it subscribes to the return-to-range event, then ends the game
 * and pops the navigation stack to its root. Force-closing the activity flow does nothing here.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Events.Activity;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.VirtualGolf
{
    public class VirtualGolfViewModel : BaseActivityFlowViewModel
    {
        protected readonly ILogger<VirtualGolfViewModel> _logger;

        private readonly IProgressHudService _progressHudService;
        protected readonly IUserInteraction _userInteraction;
        protected readonly IVirtualGolfService _virtualGolfService;
        private readonly IGameService _gameService;

        /// <summary>
        /// Copied once in the constructor, so later changes on the service are not seen through
        /// VirtualGolfCommandLineAbsoluteUri.
        /// </summary>
        private readonly string _virtualGolfCommandLineAbsoluteUri;

        public VirtualGolfViewModel(
            ILogger<VirtualGolfViewModel> logger,
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            IProgressHudService progressHudService,
            IGameService gameService,
            INavigationFlowService navigationFlowService,
            IUserInteraction userInteraction,
            IVirtualGolfService virtualGolfService,
            IPlatformHelperService platformHelperService)
            : base(eventService, navigationService, navigationFlowService)
        {
            _logger = logger;

            _progressHudService = progressHudService;
            _userInteraction = userInteraction;
            _virtualGolfService = virtualGolfService;
            _gameService = gameService;

            _virtualGolfCommandLineAbsoluteUri = virtualGolfService.VirtualGolfCommandLineAbsoluteUri;

            // Only the embedded case listens for the return event; the subscription token goes
            // into LonglifeEventTokens, and the handler runs on the UI thread.
            if (platformHelperService.IsVGREmbedded)
            {
                LonglifeEventTokens.Add(EventService.GetEvent<VirtualGolfReturnToRangeEvent>()
                    .Subscribe(OnVirtualGolfReturnToRange, ThreadOption.UIThread));
            }
        }

        /// <summary>
        /// The game is ended before navigation. The default hint pops animated, closes modals and
        /// finishes the activity on pop.
        /// </summary>
        private async void OnVirtualGolfReturnToRange()
        {
            await _gameService.EndGame();
            await NavigationService.ChangePresentation(
                new MvxPopToRootPresentationHint());
        }

        public IProgressHudService ProgressHudService => _progressHudService;

        public string VirtualGolfCommandLineAbsoluteUri => _virtualGolfCommandLineAbsoluteUri;

        /// <summary>
        /// This screen has no flow work to close, so it returns a task that is already finished.
        /// </summary>
        protected override Task DoForceCloseActivityFlow()
        {
            return Task.CompletedTask;
        }
    }
}
