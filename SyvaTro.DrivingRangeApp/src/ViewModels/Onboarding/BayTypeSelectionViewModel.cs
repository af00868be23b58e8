/*
 * Lets the user pick a fixed or a dynamic range during onboarding and then moves the navigation
 * flow on. Each of the two commands first checks the shared OnboardingParameters. In demo mode it
 * sets up the demo service and loads the demo asset behind a progress HUD before continuing.
 * Otherwise it writes the bay type string into the parameters and continues at once. Both paths
 * pass the same OnboardingParameters object to NavigationFlowService.Continue, so the next step
 * sees whatever was set here.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using Strings = SyvaTro.DrivingRangeApp.Resources.Strings;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding
{
    public class BayTypeSelectionViewModel : BaseActivityFlowViewModel
    {
        private readonly ILogger<BayTypeSelectionViewModel> _logger;
        private readonly IDemoService _demoService;
        private readonly IProgressHudService _hudService;
        private readonly IErrorHandlingService _errorHandlingService;

        /// <summary>
        /// Demo buttons are hidden on this screen; the demo path is chosen from
        /// OnboardingParameters.DemoModeEnabled when a range is tapped.
        /// </summary>
        public override bool ShowDemoButtons => false;
        public string Title { get; } = Strings.BayTypeSelectionSelectLocationText;
        public string BayText { get; } = Strings.BayTypeSelectionBayText;
        public string GrassText { get; } = Strings.BayTypeSelectionGrassText;

        public BayTypeSelectionViewModel(ILogger<BayTypeSelectionViewModel> logger,
                                         IQuavitoEventService eventService,
                                         IMvxNavigationService navigationService,
                                         IDemoService demoService,
                                         IProgressHudService hudService,
                                         INavigationFlowService navigationFlowService,
                                         IErrorHandlingService errorHandlingService)
            : base(eventService, navigationService, navigationFlowService)
        {
            _logger = logger;
            _demoService = demoService;
            _hudService = hudService;
            _errorHandlingService = errorHandlingService;

            SelectFixedRangeCommand = new MvxAsyncCommand(DoSelectFixedRangeCommand);
            SelectDynamicRangeCommand = new MvxAsyncCommand(DoSelectDynamicRangeCommand);
        }

        #region TestIdentifiers
        /// <summary>
        /// Constant identifiers that UI tests use to find the two options.
        /// </summary>
        public string BayTestIdentifier => "BayTypeSelection_BayId";
        public string GrassTextIdentifier => "BayTypeSelection_GrassId";
        #endregion //TestIdentifiers

        public IMvxAsyncCommand SelectFixedRangeCommand { get; }
        private Task DoSelectFixedRangeCommand()
        {
            // Demo mode takes precedence: no bay type is recorded, and only the demo service
            // learns the range type.
            if (OnboardingParameters.DemoModeEnabled)
            {
                return SelectDemoRange(DemoRangeType.Fixed);
            }

            // The literal "Fixed" is stored as OnboardingParameters.BayType; the dynamic command
            // stores "Dynamic" the same way.
            return StartBaySelection("Fixed");
        }

        public IMvxAsyncCommand SelectDynamicRangeCommand { get; }
        private Task DoSelectDynamicRangeCommand()
        {
            if (OnboardingParameters.DemoModeEnabled)
            {
                return SelectDemoRange(DemoRangeType.Dynamic);
            }

            return StartBaySelection("Dynamic");
        }

        /// <summary>
        /// Waits on the asset load and a one-second delay together, so the HUD stays up for at
        /// least a second even when loading finishes sooner.
        /// </summary>
        private async Task SelectDemoRange(DemoRangeType type)
        {
            _logger.LogInformation("Selecting Demo Range {Type}", type);

            _hudService.Show(Strings.LoadingView_LoadingText);

            // The range type and the Initialized flag are set before the try, so they stay set
            // even if loading fails.
            _demoService.DemoRangeType = type;
            _demoService.Initialized = true;

            try
            {
                await Task.WhenAll(_demoService.LoadDemoAsset(true), Task.Delay(1000));

                _logger.LogInformation("Continue Navigation Flow");
                await NavigationFlowService.Continue(OnboardingParameters);
            }
            catch (Exception e)
            {
                // A failure while loading or while continuing the flow is shown to the user with
                // IDemoService.LoadDemoAsset named as its source, and the exception is not
                // rethrown.
                await _errorHandlingService.NotifyUserAsync(e, typeof(IDemoService), true, nameof(IDemoService.LoadDemoAsset));
            }
            finally
            {
                // The HUD is dismissed on success and on failure alike.
                _hudService.Dismiss();
            }
        }

        /// <summary>
        /// Records the bay type and continues with no HUD and no error handling, so an exception
        /// from Continue reaches the command.
        /// </summary>
        private Task StartBaySelection(string bayType)
        {
            _logger.LogInformation("Start Bay Selection {Type}", bayType);

            OnboardingParameters.BayType = bayType;

            return NavigationFlowService.Continue(OnboardingParameters);
        }
    }
}
