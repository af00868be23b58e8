/*
 * Runs the step where the user picks a position on a dynamic bay while live launch measurements
 * are drawn onto the render view, then turns that position into a server bay and runs the session
 * action. Initialize subscribes to measurement events and hooks up taps. ViewAppeared starts a
 * background server subscription with a 10-second timeout and a bay refresh every 5 seconds.
 * ViewDisappearing cancels the refresh and unsubscribes. A tap sets _currentSeletedPosition, which
 * CanIdentify, YesCommand and SelectDynamicBay all read. The Loading flag disables clear-shots and
 * the demo shot while a clear or a bay selection is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
using SyvaTro.DrivingRangeApp.Models.Onboarding;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection
{
    public class DynamicBayLocationViewModel : BaseActivityFlowViewModel
    {
        private readonly IDebugSettingsService _debugSettingsService;
        private readonly ISessionService _sessionService;
        private readonly IProgressHudService _progressHudService;
        private readonly ISiteService _siteService;
        private readonly IUserInteraction _userInteraction;
        private readonly IDemoService _demoService;
        private readonly IErrorHandlingService _errorHandlingService;

        private bool _loading;
        /// <summary>
        /// Replaced on each ViewAppeared and cancelled on ViewDisappearing, so only one refresh
        /// loop should run while the view is visible.
        /// </summary>
        private CancellationTokenSource _bayStatusRefreshLoopTokenSource;
        /// <summary>
        /// The tapped target the user has chosen, or null; reset clears it along with its selected
        /// state.
        /// </summary>
        private CountableOverlayTarget _currentSeletedPosition;

        private bool _isDebugEnabled;
        private List<DebugMenuItem> _debugMenuItems;

        public DynamicBayLocationViewModel(
            IDebugSettingsService debugSettingsService,
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            ISessionService sessionService,
            IProgressHudService progressHudService,
            ISiteService siteService,
            IUserInteraction userInteraction,
            IDebugService debugService,
            IDemoService demoService,
            INavigationFlowService navigationFlowService,
            IErrorHandlingService errorHandlingService,
            DynamicBayRenderViewModel.Factory dynamicBayRenderViewModelFactory)
            : base(eventService, navigationService, navigationFlowService)
        {

            _debugSettingsService = debugSettingsService;
            _sessionService = sessionService;
            _progressHudService = progressHudService;
            _siteService = siteService;
            _userInteraction = userInteraction;
            _demoService = demoService;
            _errorHandlingService = errorHandlingService;
            // Sampled once at construction, unlike DynamicBayAreaViewModel, which reads the
            // setting on every access.
            IsDebugEnabled = _debugSettingsService.IsDebugEnabled;
            DebugMenuItems = new List<DebugMenuItem>(debugService.DebugMenuItems);

            // Location mode gets no launch areas; its targets come from the render model and
            // arrive through the tap handler.
            RenderViewModel = dynamicBayRenderViewModelFactory(Capabilities.LocationSelection, null);

            // Both gated commands are disabled while Loading is true; YesCommand has no such gate
            // and relies on its own null check.
            ClearShotsCommand = new MvxAsyncCommand(DoClearShotsCommand, () => !Loading);
            YesCommand = new MvxAsyncCommand(DoYesCommand);
            DemoSimulateShotCommand = new MvxAsyncCommand(DemoSimulateShot, () => !Loading);
        }

        private bool Loading
        {
            get => _loading;
            // Every set re-evaluates both commands' can-execute state, so their buttons enable and
            // disable as work starts and ends.
            set
            {
                _loading = value;
                ClearShotsCommand?.RaiseCanExecuteChanged();
                DemoSimulateShotCommand?.RaiseCanExecuteChanged();
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // The handler is asked to run on the UI thread, so drawing and property notifications
            // happen there; the token is kept in LonglifeEventTokens.
            LonglifeEventTokens.Add(EventService.GetEvent<DynamicBayLaunchMeasurementEvent>()
                .Subscribe(OnDynamicBayLaunchMeasurement, ThreadOption.UIThread));

            // The tap handler is hooked before the view is switched, so taps in the new view reach
            // OnTargetTap.
            RenderViewModel.SetOnTargetTap(OnTargetTap);

            RenderViewModel.ChangeView();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Runs in the background without being awaited; the token cancels after 10 seconds,
            // and any failure is swallowed so the screen still opens.
            Task.Run(() =>
            {
                try
                {
                    using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                    {
                        _sessionService.SubscribeToDynamicBayLaunchMeasurements(cts.Token);
                    }
                }
                catch { }
            });

            StartRefreshBayStatusUpdateLoop();
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            // Null-conditional, because the loop may never have been started.
            _bayStatusRefreshLoopTokenSource?.Cancel();
            UnsubscribeFromDynamicBayLaunchMeasurements();
        }

        public override void Prepare(ActivityOnboardingParameters parameter)
        {
            OnboardingParameters = parameter;
        }

        private void OnTargetTap(object tappedOverlay)
        {
            // Taps on anything other than a position target are ignored.
            if (!(tappedOverlay is CountableOverlayTarget selectedPosition))
            {
                return;
            }

            // A new target deselects the previous one and becomes the selection. Tapping the
            // selected target again clears it through ResetCurrentSelectedPosition, and tapping
            // the current target while it is not selected changes nothing.
            if (_currentSeletedPosition != selectedPosition)
            {
                if (_currentSeletedPosition != null)
                {
                    _currentSeletedPosition.IsSelected = false;
                }

                _currentSeletedPosition = selectedPosition;
                _currentSeletedPosition.IsSelected = true;
            }
            else
            {
                if (_currentSeletedPosition.IsSelected)
                {
                    ResetCurrentSelectedPosition();
                }
            }

            // CanIdentify is raised on the main thread because the tap may not arrive on it.
            InvokeOnMainThread(() =>
            {
                RaisePropertyChanged(() => CanIdentify);
            });
        }

        private void OnDynamicBayLaunchMeasurement(DynamicBayLaunchMeasurement launchMeasurement)
        {
            RenderViewModel.AddMeasurement(launchMeasurement);
            // Lets the clear-shots button enable as soon as the first stroke exists.
            RaisePropertyChanged(() => CanClearShots);
        }

        #region Clear shots command

        public IMvxCommand ClearShotsCommand { get; }

        private async Task DoClearShotsCommand()
        {
            try
            {
                Loading = true;

                // Checked after Loading is set, so the finally block still resets Loading on this
                // early return.
                if (!CanClearShots)
                {
                    return;
                }

                // Only an Ok answer clears; the selection is reset before the strokes are removed,
                // so no target stays chosen.
                if (await _userInteraction.ConfirmAsync(
                        string.Empty,
                        Strings.DynamicBayLocationView_Clear_Shots_ConfirmClearText,
                        Strings.Confirm,
                        Strings.Cancel) == UserInteractionResultType.Ok)
                {
                    ResetCurrentSelectedPosition();
                    RenderViewModel.RemoveAllStrokes();
                    await RaisePropertyChanged(() => CanClearShots);
                }
            }
            finally
            {
                Loading = false;
            }
        }

        #endregion

        private void ResetCurrentSelectedPosition()
        {
            // Runs on the main thread because it changes the selected state shown on screen.
            InvokeOnMainThread(() =>
            {
                if (_currentSeletedPosition != null)
                {
                    _currentSeletedPosition.IsSelected = false;
                    // Besides setting IsSelected to false, the target is also told explicitly that
                    // its selected state changed.
                    _currentSeletedPosition.RaiseSelectedChanged(false);
                    _currentSeletedPosition = null;
                }

                RaisePropertyChanged(() => CanIdentify);
            });
        }

        #region Yes command

        public IMvxAsyncCommand YesCommand { get; }

        private async Task DoYesCommand()
        {
            // YesCommand has no can-execute check, so a confirm with nothing selected is simply
            // ignored here.
            if (_currentSeletedPosition == null)
            {
                return;
            }

            await SelectDynamicBay();
        }

        #endregion

        private void UnsubscribeFromDynamicBayLaunchMeasurements()
        {
            Task.Run(() =>
            {
                try
                {
                    // Fire-and-forget with a 10-second timeout; errors are ignored so leaving the
                    // view is never blocked.
                    _sessionService.UnsubscribeFromDynamicBayLaunchMeasurements(new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);
                }
                catch { }
            });
        }

        private void StartRefreshBayStatusUpdateLoop()
        {
            _bayStatusRefreshLoopTokenSource = new CancellationTokenSource();

            Task.Run(async () =>
            {
                try
                {
                    // Cancellation is checked before and after the 5-second wait. A cancel during
                    // the wait makes Task.Delay throw, and the empty catch ends the loop. Any
                    // failure in RefreshBayStatus also ends the loop until the view appears again.
                    while (!_bayStatusRefreshLoopTokenSource.Token.IsCancellationRequested)
                    {
                        _bayStatusRefreshLoopTokenSource.Token.ThrowIfCancellationRequested();

                        await Task.Delay(5000, _bayStatusRefreshLoopTokenSource.Token);

                        _bayStatusRefreshLoopTokenSource.Token.ThrowIfCancellationRequested();

                        await RefreshBayStatus();
                    }
                }
                catch { }
            });
        }

        private async Task RefreshBayStatus()
        {
            // Each refresh has its own 10-second timeout, separate from the loop token.
            using (var ctsBay = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
            {
                await _siteService.UpdateBays(ctsBay.Token);
            }

            // If the view disappeared during the update, this throws and stops the loop.
            _bayStatusRefreshLoopTokenSource.Token.ThrowIfCancellationRequested();
        }

        private async Task SelectDynamicBay()
        {
            try
            {
                Loading = true;

                _progressHudService.Show(Strings.LoadingView_LoadingText);

                // The target is matched to a server bay by Id. If it is not in the cached list,
                // the bays are reloaded once with a 15-second timeout and searched again.
                var selectedBay = _siteService.Bays?.FirstOrDefault(b => b.Id == _currentSeletedPosition.Id);

                if (selectedBay == null)
                {
                    using (var ctsBay = new CancellationTokenSource(TimeSpan.FromSeconds(15)))
                    {
                        await _siteService.UpdateBays(ctsBay.Token);
                        selectedBay = _siteService.Bays?.FirstOrDefault(b => b.Id == _currentSeletedPosition.Id);
                    }

                    if (selectedBay == null)
                    {
                        // The alert appears only in debug mode; otherwise the HUD just closes and
                        // nothing else happens.
                        if (_debugSettingsService.IsDebugEnabled)
                        {
                            _userInteraction.Alert(
                                $"The dynamic bay does not exists on the server, are you simulating shots?");
                        }

                        _progressHudService.Dismiss(TimeSpan.Zero);
                        return;
                    }
                }

                _progressHudService.Dismiss(TimeSpan.Zero);

                // Without parameters there is no session action to run; the finally block still
                // clears Loading.
                if (OnboardingParameters == null)
                {
                    return;
                }

                var closingBayDirectlyAfterProgress =
                    await OnboardingParameters.SessionServiceAction(
                        OnboardingParameters.DidShowLoading,
                        selectedBay,
                        OnboardingParameters.HasSelectedBayOnce);

                // A true result removes this view after it is hidden, stops the measurement feed,
                // runs the optional callback, then navigates to the target view model, if one is
                // set.
                if (closingBayDirectlyAfterProgress)
                {
                    RemoveViewFromNavigatonStackAfterHide = true;

                    //Unsubscribe from dynamic bay measurements
                    UnsubscribeFromDynamicBayLaunchMeasurements();

                    //Invoke callback when done
                    if (OnboardingParameters.CallbackWhenDone != null)
                    {
                        await OnboardingParameters.CallbackWhenDone(OnboardingParameters);
                    }

                    // When the target is FindMyDistanceViewModel, FindMyDistanceInfoViewModel is
                    // shown instead and the generic navigation is skipped.
                    if (OnboardingParameters.NavigateToViewModelOnDone == typeof(FindMyDistanceViewModel))
                    {
                        await NavigationService.Navigate<FindMyDistanceInfoViewModel, ActivityOnboardingParameters>(OnboardingParameters)
                            .ConfigureAwait(false);
                        return;
                    }

                    //Navigate on done
                    if (OnboardingParameters.NavigateToViewModelOnDone != null)
                    {
                        await NavigationService.Navigate(OnboardingParameters.NavigateToViewModelOnDone, OnboardingParameters);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure closes the HUD and reports the error to the user through the error
                // handling service.
                _progressHudService.Dismiss(TimeSpan.Zero);
                _errorHandlingService.NotifyUser(e, GetType(), true);
            }
            finally
            {
                Loading = false;
            }
        }

        protected override async Task DoCloseCommand()
        {
            // With several launch areas only this view closes, leaving the earlier screen open;
            // the area picker navigates here. With a single area, the cancel callback runs and the
            // base close follows.
            if (_siteService.HasMultipleLaunchAreas)
            {
                await NavigationService.Close(this);
            }
            else
            {
                if (OnboardingParameters.BaySelectionCancelled != null)
                {
                    await OnboardingParameters.BaySelectionCancelled(OnboardingParameters.HasSelectedBayOnce);
                }
                await base.DoCloseCommand();
            }
        }

        #region Demo Simulate Shot

        public IMvxAsyncCommand DemoSimulateShotCommand { get; }

        private Task DemoSimulateShot()
        {
            return _demoService.SimulateShot();
        }

        #endregion

        /// <summary>
        /// Reflects whether the render model currently holds any strokes.
        /// </summary>
        public bool CanClearShots => RenderViewModel.HasStrokes();

        /// <summary>
        /// The user can confirm a position only when one is selected and it is not occupied.
        /// </summary>
        public bool CanIdentify => _currentSeletedPosition != null && !_currentSeletedPosition.IsOccupied;

        public bool IsDebugEnabled
        {
            get => _isDebugEnabled;
            set => SetProperty(ref _isDebugEnabled, value);
        }

        public List<DebugMenuItem> DebugMenuItems
        {
            get => _debugMenuItems;
            set => SetProperty(ref _debugMenuItems, value);
        }

        public DynamicBayRenderViewModel RenderViewModel { get; private set; }

        public string ZoomText => Strings.Zoom;
    }
}
