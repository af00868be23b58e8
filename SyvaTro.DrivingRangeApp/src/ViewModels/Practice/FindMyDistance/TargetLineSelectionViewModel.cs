/*
 * Builds a top-down target-line model once, in Prepare, from the session's bay, the site's targets
 * and the course service, with a dispersion rendering, and exposes fixed strings for the view. The
 * continue command copies the model's selected target into the onboarding parameters and opens the
 * warm-up screen, so it relies on Prepare having created the model first. Closing only closes this
 * view model, and disposing releases the model and clears its reference.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using Microsoft.Extensions.Logging;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Renderings;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance
{
    /// <summary>
    /// Second step of the flow: the player confirms a target line on the top-down view before
    /// warming up.
    /// </summary>
    public class TargetLineSelectionViewModel : BaseActivityFlowViewModel
    {
        public TargetLineSelectionModel TargetLineSelectionModel { get; set; }

        private readonly ILogger<TargetLineSelectionViewModel> _logger;
        private readonly ISessionService _sessionService;
        private readonly IMeasurementValueService _measurementValueService;
        private readonly ISiteService _siteService;
        private readonly ICourseService _courseService;
        private readonly IDebugSettingsService _debugSettingsService;

        protected override bool FinishCurrentActivityOnPop { get; set; }

        public string Title => Strings.TargetLineSelection_Title;
        public string SubTitle => Strings.TargetLineSelection_SubTitle;
        public string ButtonText => Strings.TargetLineSelection_Confirm;

        /// <summary>
        /// Read from the debug settings on every get; no property-changed notification is raised
        /// when that setting changes.
        /// </summary>
        public bool CanEnableDebug => _debugSettingsService.IsDebugEnabled;

        public TargetLineSelectionViewModel(ILogger<TargetLineSelectionViewModel> logger,
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            INavigationFlowService navigationFlowService,
            ISessionService sessionService,
            IMeasurementValueService measurementValueService,
            ISiteService siteService,
            IDebugSettingsService debugSettingsService) : base(eventService, navigationService, navigationFlowService)
        {
            _logger = logger;
            _sessionService = sessionService;
            _measurementValueService = measurementValueService;
            _siteService = siteService;
            // The course service is taken from the site service once at construction and is the
            // instance the model is later built with.
            _courseService = siteService.CourseService;
            _debugSettingsService = debugSettingsService;

            ContinueCommand = new MvxAsyncCommand(DoContinueCommand);
        }

        protected override Task DoCloseCommand()
        {
            return NavigationService.Close(this);
        }

        public IMvxAsyncCommand ContinueCommand { get; }

        /// <summary>
        /// The chosen target is copied into the onboarding parameters, so the warm-up and later
        /// screens read it from there.
        /// </summary>
        private Task DoContinueCommand()
        {
            // Without onboarding parameters there is nowhere to store the target, so the command
            // completes without navigating.
            if (OnboardingParameters == null) { return Task.CompletedTask; }

            OnboardingParameters.FindMyDistanceParameters.SelectedTarget = TargetLineSelectionModel.SelectedTarget;
            // The next-view type is set before navigating, so the parameters name the step being
            // opened.
            OnboardingParameters.FindMyDistanceParameters.NextFindMyDistanceViewModel = typeof(FindMyDistanceWarmupViewModel);

            return NavigationService.Navigate<FindMyDistanceWarmupViewModel, ActivityOnboardingParameters>(OnboardingParameters);
        }

        public override void Prepare(ActivityOnboardingParameters parameter)
        {
            // base.Prepare runs before the early return, so it runs on every call, repeats
            // included.
            base.Prepare(parameter);

            // Prepare can run again for the same view model, for example after navigating back;
            // the existing model is kept so the selection is not reset.
            if (TargetLineSelectionModel != null) { return; }

            // The dispersion rendering gets this view model's logger, so its messages are logged
            // under this type.
            TargetLineSelectionModel = new TargetLineSelectionModel(_courseService, _measurementValueService, new DispersionRendering(_logger));
            // The view is set up for the session's bay before targets are added; UpdateTargets
            // then gets the whole session service rather than just the bay.
            TargetLineSelectionModel.InitializeView(_sessionService.Bay);
            TargetLineSelectionModel.UpdateTargets(_siteService.Targets, _sessionService);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                TargetLineSelectionModel?.Dispose();
                // Clearing the reference means a later Prepare on this instance would pass the
                // null check and build a fresh model.
                TargetLineSelectionModel = null;
            }

            base.Dispose(disposing);
        }
    }
}
