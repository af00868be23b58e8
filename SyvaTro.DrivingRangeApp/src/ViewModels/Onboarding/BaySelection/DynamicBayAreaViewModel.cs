/*
 * Lets the user pick a launch area on a rendered dynamic-bay view before choosing a bay position.
 * The constructor builds a render model for area selection from the site's launch areas.
 * Initialize switches the render view and hooks up the tap handler. A tap toggles
 * DynamicBayHitAreaId on the shared OnboardingParameters, and CanConfirm follows that value.
 * Confirm moves on to DynamicBayLocationViewModel with the same parameters object, while close
 * runs the cancel callback and pops to the root view. Prepare must run before any tap or
 * CanConfirm read, since both dereference OnboardingParameters without a null check.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection
{
    public class DynamicBayAreaViewModel : BaseActivityFlowViewModel
    {
        private readonly IDebugSettingsService _debugSettingsService;

        public DynamicBayAreaViewModel(
            IDebugSettingsService debugSettingsService,
            ISiteService siteService,
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            INavigationFlowService navigationFlowService,
            DynamicBayRenderViewModel.Factory dynamicBayRenderViewModelFactory)
            : base(eventService, navigationService, navigationFlowService)
        {
            _debugSettingsService = debugSettingsService;
            // The render model is built in area-selection mode from siteService.LaunchAreas; the
            // location screen builds its own in location mode with no areas.
            RenderViewModel = dynamicBayRenderViewModelFactory(Capabilities.AreaSelection, siteService.LaunchAreas);
        }

        public DynamicBayRenderViewModel RenderViewModel { get; set; }

        public override async Task Initialize()
        {
            await base.Initialize();

            RenderViewModel.ChangeView();
            // Taps are forwarded as objects; this screen acts only on area ids passed as strings.
            RenderViewModel.SetOnTargetTap(OnTargetTap);
        }

        private void OnTargetTap(object obj)
        {
            // Any tap payload that is not a string is ignored and leaves the chosen area
            // unchanged.
            if (!(obj is string selectedAreaId))
            {
                return;
            }

            // Tapping the area that is already chosen clears it to an empty string, which turns
            // CanConfirm off; tapping a different area replaces the choice.
            if (OnboardingParameters.DynamicBayHitAreaId == selectedAreaId)
            {
                OnboardingParameters.DynamicBayHitAreaId = string.Empty;
            }
            else
            {
                OnboardingParameters.DynamicBayHitAreaId = selectedAreaId;
            }

            // The confirm button is told to read CanConfirm again after every toggle.
            RaisePropertyChanged(() => CanConfirm);
        }

        public override void Prepare(ActivityOnboardingParameters parameter)
        {
            OnboardingParameters = parameter;
        }

        public IMvxAsyncCommand ConfirmAreaCommand
        {
            // A new command is built on every read. It passes the same OnboardingParameters on, so
            // the chosen area id reaches the location screen.
            get { return new MvxAsyncCommand(() => NavigationService.Navigate<DynamicBayLocationViewModel, ActivityOnboardingParameters>(OnboardingParameters)); }
        }

        public IMvxAsyncCommand CloseCommand
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    // The callback is optional; the pop to root happens either way.
                    if (OnboardingParameters.BaySelectionCancelled != null)
                    {
                        await OnboardingParameters.BaySelectionCancelled(OnboardingParameters.HasSelectedBayOnce);
                    }

                    await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint());
                });
            }
        }

        public bool CanConfirm
        {
            get
            {
                // True only when an area id is set; an empty string means no area is chosen.
                return !string.IsNullOrEmpty(OnboardingParameters.DynamicBayHitAreaId);
            }
        }

        public bool CanEnableDebug
        {
            // Read live from the debug settings on every access, not cached.
            get { return _debugSettingsService.IsDebugEnabled; }
        }

        public string ZoomText => Strings.Zoom;
    }
}
