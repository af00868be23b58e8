/*
 * Extends the membership flow base with stroke and live-trajectory handling for range screens.
 * Initialize subscribes bay, debug-menu, out-of-bounds and live-trajectory events before the base
 * initialization runs. AttachUIEvents then subscribes the stroke events and starts the session's
 * stroke listening. Strokes reach this view model in one of two modes: through their own
 * subscriptions, or, after AttachStateManagementEvents, only through StateManagementEvent, which
 * also toggles ActivityEnded. The handlers here are empty hooks for subclasses, while the class
 * keeps the debug menu list, the selected distance type and the activity-ended flag as bindable
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using SyvaTro.DrivingRangeApp.Debugging.Models.Events;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Events.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Site;
using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    /// <summary>
    /// Base ViewModel for view models that deal with strokes and live trajectories.
    /// </summary>
    public abstract class BaseTrajectoryFlowViewModel : BaseMembershipViewModel
    {
        #region Fields

        private readonly ISessionService _sessionService;
        private readonly IPropertyInfoService _propertyInfoService;
        private readonly IDebugService _debugService;
        private readonly IDebugSettingsService _debugSettingsService;
        private List<DebugMenuItem> _debugMenuItems;
        private bool _activityEnded;
        protected StrokeWrapper PreviousStroke { get; set; }
        /// <summary>
        /// Tokens of the direct stroke subscriptions, kept apart so AttachStateManagementEvents can
        /// dispose just these.
        /// </summary>
        private List<TacSubscriptionToken> _uiEvents = new List<TacSubscriptionToken>();
        /// <summary>
        /// The default distance type, which GetFormatInfo matches parameters against.
        /// </summary>
        private string _distanceType = "CarryActual";
        #endregion

        public BaseTrajectoryFlowViewModel(
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            INavigationFlowService navigationFlowService,
            ISessionService sessionService,
            IPropertyInfoService propertyInfoService,
            IDebugService debugService,
            IDebugSettingsService debugSettingsService) : base(eventService, navigationService, navigationFlowService)
        {
            _sessionService = sessionService;
            _propertyInfoService = propertyInfoService;
            _debugService = debugService;
            _debugSettingsService = debugSettingsService;

            // This runs in the constructor, so the menu is filled here only if debugging is
            // already enabled; later changes arrive through DebugMenuItemsChangedEvent.
            SetupDebugMenu();

            DemoSimulateShotCommand = new MvxAsyncCommand(DemoSimulateShot);
        }

        public override async Task Initialize()
        {
            AttachEvents();
            await base.Initialize();
        }

        private void AttachEvents()
        {
            // These subscriptions stay in place in both stroke modes; only the stroke events are
            // swapped.
            LonglifeEventTokens.Add(EventService.GetEvent<BayInitializedEvent>().Subscribe(UpdateBay, ThreadOption.UIThread));

            // Handled on a background thread, so OnDebugMenuItemsChanged hands the update to the
            // main thread.
            LonglifeEventTokens.Add(EventService.GetEvent<DebugMenuItemsChangedEvent>()
                .Subscribe(OnDebugMenuItemsChanged, ThreadOption.BackgroundThread));

            LonglifeEventTokens.Add(EventService.GetEvent<OutOfBoundsEvent>().Subscribe(OnOutOfBoundsEvent, ThreadOption.UIThread));
            LonglifeEventTokens.Add(EventService.GetEvent<LiveTrajectoryEvent>().Subscribe(OnLiveTrajectory, ThreadOption.UIThread));
            LonglifeEventTokens.Add(EventService.GetEvent<LiveTrajectoryNewEvent>().Subscribe(OnLiveTrajectoryNewEvent, ThreadOption.UIThread));
            LonglifeEventTokens.Add(EventService.GetEvent<LiveTrajectoryCarryAnimationCompletedEvent>().Subscribe(OnLiveTrajectoryCarryAnimationCompletedEvent, ThreadOption.UIThread));
            LonglifeEventTokens.Add(EventService.GetEvent<LiveTrajectoryTotalAnimationCompletedEvent>().Subscribe(OnLiveTrajectoryTotalAnimationCompletedEvent, ThreadOption.UIThread));
            AttachUIEvents();
        }

        public void AttachUIEvents()
        {
            _uiEvents.Add(EventService.GetEvent<StrokeLaunchEvent>().Subscribe(OnStrokeLaunch, ThreadOption.UIThread));
            _uiEvents.Add(EventService.GetEvent<StrokeFinalEvent>().Subscribe(OnStrokeFinal, ThreadOption.UIThread));
            _uiEvents.Add(EventService.GetEvent<StrokeDeletedEvent>().Subscribe(OnStrokeDeleted, ThreadOption.UIThread));
            _uiEvents.Add(EventService.GetEvent<StrokesReloadedEvent>().Subscribe(OnStrokesReloaded, ThreadOption.UIThread));

            // Each stroke token also goes into the long-lived list to be tracked with the other
            // tokens, while _uiEvents keeps a separate handle for switching modes.
            foreach (var tacSubscriptionToken in _uiEvents)
            {
                LonglifeEventTokens.Add(tacSubscriptionToken);
            }

            // Stops routing strokes through StateManagementEvent so they arrive only through the
            // direct subscriptions above. The handler is removed by reference because its token is
            // never stored.
            EventService.GetEvent<StateManagementEvent>().Unsubscribe(OnStateManagementEvent);
            _sessionService.StartListeningStrokes();
        }

        public void AttachStateManagementEvents()
        {
            // Disposes each direct stroke subscription and removes it from the long-lived list, so
            // strokes then reach this view model only through StateManagementEvent.
            if (_uiEvents != null)
            {
                foreach (var eventToken in _uiEvents)
                {
                    eventToken.Dispose();
                    LonglifeEventTokens.Remove(eventToken);
                }

                _uiEvents.Clear();
            }
            // The token is not kept; AttachUIEvents removes this subscription by handler.
            EventService.GetEvent<StateManagementEvent>().Subscribe(OnStateManagementEvent, ThreadOption.UIThread);
        }

        protected void OnStateManagementEvent(StateManagementEventArgs smea)
        {
            if (smea == null)
            {
                return;
            }

            // Data is cast with as, so a payload that is not a StrokeWrapper reaches the handler
            // as null. Activity start clears ActivityEnded, activity end and site disconnect set
            // it through Reset, and other types are ignored.
            if (smea.Type == StateManagementEventType.StrokeLaunch)
            {
                OnStrokeLaunch(smea.Data as StrokeWrapper);
            }
            else if (smea.Type == StateManagementEventType.StrokeFinal)
            {
                OnStrokeFinal(smea.Data as StrokeWrapper);
            }
            else if (smea.Type == StateManagementEventType.ActivityStarted)
            {
                ActivityEnded = false;
            }
            else if (smea.Type == StateManagementEventType.ActivityEnded ||
                     smea.Type == StateManagementEventType.SiteDisconnecting)
            {
                Reset();
            }
        }

        protected virtual void UpdateBay(Bay bay)
        {
        }

        /// <summary>
        /// ActivityEnded becomes true on close, on site disconnect and on ended or disconnecting
        /// state events; only an ActivityStarted state event sets it back to false.
        /// </summary>
        protected void Reset()
        {
            ActivityEnded = true;
        }

        protected override async Task OnSiteDisconnecting()
        {
            // The flag is set before the base forced close starts navigating.
            Reset();
            await base.OnSiteDisconnecting();
        }

        protected virtual void OnLiveTrajectoryNewEvent(LiveTrajectory liveTrajectory)
        {
        }

        protected virtual void OnLiveTrajectoryCarryAnimationCompletedEvent(StrokeWrapper strokeWrapper)
        {
        }

        protected virtual void OnLiveTrajectoryTotalAnimationCompletedEvent(StrokeWrapper strokeWrapper)
        {
        }

        protected virtual void OnOutOfBoundsEvent(OutOfBoundsEventType type)
        {
        }

        protected virtual void OnLiveTrajectory(LiveTrajectory liveTrajectory)
        {
        }

        protected virtual void OnStrokeFinal(StrokeWrapper strokeWrapper)
        {
        }

        protected virtual void OnStrokeLaunch(StrokeWrapper strokeWrapper)
        {
        }

        protected virtual void OnStrokeDeleted(Guid strokeId)
        {
        }

        protected virtual void OnStrokesReloaded()
        {
        }

        protected IMeasurementPropertyFormatInfo GetFormatInfo(IList<TMParameter> parameters)
        {
            if (parameters == null)
            {
                return null;
            }

            // FormatInfo must equal DistanceType exactly. With the default, of parameters
            // formatted as "Total" and "CarryActual" the second is chosen, and a null list or no
            // match yields null.
            var parameter = parameters.FirstOrDefault(p => p.FormatInfo == DistanceType);
            if (parameter == null)
            {
                return null;
            }

            return _propertyInfoService.GetMeasurementPropertyFormatInfo(parameter.FormatInfo);
        }

        private void SetupDebugMenu()
        {
            if (IsDebugEnabled)
            {
                // A new list is built from the service's items, so the bound property is never the
                // service's own list instance.
                DebugMenuItems = new List<DebugMenuItem>(_debugService.DebugMenuItems);
            }
        }

        private void OnDebugMenuItemsChanged()
        {
            // The event arrives on a background thread, so the property is set on the main thread;
            // the menu is rebuilt from the service each time the event fires.
            InvokeOnMainThread(() => { DebugMenuItems = new List<DebugMenuItem>(_debugService.DebugMenuItems); });
        }

        #region Commands

        protected override Task DoCloseCommand()
        {
            // ActivityEnded is set before the base pop-to-root close.
            Reset();
            return base.DoCloseCommand();
        }

        public IMvxAsyncCommand DemoSimulateShotCommand { get; protected set; }

        private async Task DemoSimulateShot()
        {
            try
            {
                // Any failure of the simulated shot is swallowed, so the command never faults.
                await DemoService.SimulateShot().ConfigureAwait(false);
            }
            catch (Exception)
            {
                //no-op
            }
        }
        #endregion Commands

        #region Public Properties

        public List<DebugMenuItem> DebugMenuItems
        {
            get => _debugMenuItems;
            set => SetProperty(ref _debugMenuItems, value);
        }

        public bool IsDebugEnabled => _debugSettingsService.IsDebugEnabled;

        public string DistanceType
        {
            get => _distanceType;
            set
            {
                // OnDistanceTypeChanged runs even when the value is unchanged, because
                // SetProperty's result is not checked.
                SetProperty(ref _distanceType, value);
                OnDistanceTypeChanged(value);
            }
        }
        protected virtual void OnDistanceTypeChanged(string distanceType)
        {
        }


        public bool ActivityEnded
        {
            get => _activityEnded;
            set
            {
                // SetProperty raises a change notification only when the value actually changes.
                SetProperty(ref _activityEnded, value);
            }
        }
        #endregion Public Properties
    }
}
