/*
 * Base for the app's view models. It holds the event and navigation services, the demo service and
 * two lists of event subscription tokens. Short-lived tokens in EventTokens are disposed each time
 * the view disappears, if AutoUnsubscribeEvents is set. LonglifeEventTokens last until Dispose or
 * an explicit DisposeLonglifeEvents call. The constructor adds long-lived subscriptions for
 * language changes and, when ShowDemoButtons is true, for demo mode changes. Banners go out
 * through an MvvmCross interaction and a reactive subject at once, so views can listen either way.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reactive.Subjects;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Events.Demo;
using SyvaTro.DrivingRangeApp.Models.Events.Language;
using SyvaTro.DrivingRangeApp.Models.Events.Memberships;
using SyvaTro.DrivingRangeApp.Models.Shared;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using MvvmCross;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using MvvmCross.Commands;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    public abstract class BaseViewModel : MvxViewModel, IDisposable
    {
        #region Private variables
        private string _viewTitle;
        private bool _isInitialized;
        #endregion

        public IMvxNavigationService NavigationService { get; }

        #region Interactions
        private readonly MvxInteraction<BannerInfo> _bannerInteraction = new MvxInteraction<BannerInfo>();
        public IMvxInteraction<BannerInfo> BannerInteraction => _bannerInteraction;

        /// <summary>
        /// Reactive interaction with banner (avoiding view model - view dependency)
        /// </summary>
        public ISubject<BannerInfo> BannerRequest { get; } = new Subject<BannerInfo>();
        #endregion

        protected IDemoService DemoService { get; }


        public virtual bool AutoUnsubscribeEvents { get; set; } = true;

        public bool RemoveViewFromNavigatonStackAfterHide { get; protected set; }


        /// <summary>
        /// These are subscriptions that should end with the view's visibility. ViewDisappeared
        /// disposes and clears them when AutoUnsubscribeEvents is true, and Dispose always does.
        /// </summary>
        protected List<TacSubscriptionToken> EventTokens { get; }
        /// <summary>
        /// ViewDisappeared leaves these alone. Only Dispose or a call to DisposeLonglifeEvents
        /// disposes and clears them.
        /// </summary>
        protected List<TacSubscriptionToken> LonglifeEventTokens { get; }

        #region Constructor
        protected BaseViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService)
        {
            EventTokens = new List<TacSubscriptionToken>();
            LonglifeEventTokens = new List<TacSubscriptionToken>();

            EventService = eventService;
            NavigationService = navigationService;

            // This subscribes through the constructor argument and delivers on the UI thread. The
            // handler then publishes LanguageDidChangeEvent, so each live view model publishes one
            // such event per language change.
            LonglifeEventTokens.Add(
                eventService
                    .GetEvent<LanguageWillChangeEvent>()
                    .Subscribe(OnLanguageDidChangedEvent, ThreadOption.UIThread));

            // ShowDemoButtons is virtual and read during construction. A subclass override runs
            // before the subclass constructor body, so it must not depend on the subclass's own
            // fields.
            if (ShowDemoButtons)
            {
                LonglifeEventTokens.Add(
                    eventService
                        .GetEvent<DemoModeActivationChangeEvent>()
                        .Subscribe(OnDemoModeActivationChange, ThreadOption.UIThread));
            }

            // Resolved from the MvvmCross IoC container, so IDemoService must be registered before
            // any view model is built. DemoModeEnabled, IsSalesDemo and ExitDemoCommand all read
            // it.
            DemoService = Mvx.IoCProvider.Resolve<IDemoService>();
            ExitDemoCommand = new MvxCommand(() => { DemoService.ExitDemoMode(); });
        }

        /// <summary>
        /// It runs the will-change hook first, which raises LanguageWillChange for listeners, and
        /// only then announces that the language did change.
        /// </summary>
        private void OnLanguageDidChangedEvent()
        {
            OnLanguageWillChangeEvent();
            EventService.GetEvent<LanguageDidChangeEvent>().Publish();
        }

        protected virtual void OnLanguageWillChangeEvent()
        {
            LanguageWillChange?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        protected IQuavitoEventService EventService { get; }

        #region Destructor
        /// <summary>
        /// Dispose(false) does nothing here, because the token lists are only disposed when
        /// disposing is true.
        /// </summary>
        ~BaseViewModel()
        {
            Dispose(false);
        }
        #endregion

        #region Dispose pattern
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Overrides should call base so both token lists get disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeEvents();
                DisposeLonglifeEvents();
            }
        }

        /// <summary>
        /// Null tokens are skipped. The list is cleared, so a second call is a no-op.
        /// </summary>
        protected void DisposeEvents()
        {
            foreach (var token in EventTokens)
                token?.Dispose();
            EventTokens.Clear();
        }

        protected void DisposeLonglifeEvents()
        {
            foreach (var token in LonglifeEventTokens)
                token?.Dispose();
            LonglifeEventTokens.Clear();
        }
        #endregion

        #region View model lifecycle
        /// <summary>
        /// Only the short-lived tokens are released here. The long-lived language and demo
        /// subscriptions stay active while the view is hidden.
        /// </summary>
        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            if (AutoUnsubscribeEvents)
                DisposeEvents();
        }

        /// <summary>
        /// The _isInitialized flag is per instance, so ViewAppearingInitially runs on the first
        /// appearance only. Later appearances skip it.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            if (!_isInitialized)
            {
                _isInitialized = true;
                ViewAppearingInitially();
            }
        }

        protected virtual void ViewAppearingInitially()
        { }
        #endregion

        #region DemoMode

        public event EventHandler<bool> DemoModeActivationChange;
        public bool DemoModeEnabled => DemoService.Enabled;
        public bool IsSalesDemo => DemoService.IsSalesDemo;
        public IMvxCommand ExitDemoCommand { get; }

        public virtual bool ShowDemoButtons => true;

        /// <summary>
        /// It refreshes DemoModeEnabled for bindings first, then forwards the new state to
        /// DemoModeActivationChange listeners.
        /// </summary>
        protected virtual void OnDemoModeActivationChange(bool enabled)
        {
            RaisePropertyChanged(() => DemoModeEnabled);
            DemoModeActivationChange?.Invoke(this, enabled);
        }
        #endregion

        #region General
        public event EventHandler LanguageWillChange;

        /// <summary>
        /// The setter returns early on an equal value, so repeated assignments raise no extra
        /// notifications.
        /// </summary>
        public string ViewTitle
        {
            get => _viewTitle;
            protected set
            {
                if (_viewTitle == value)
                    return;
                _viewTitle = value;
                RaisePropertyChanged(() => ViewTitle);
            }
        }

        /// <summary>
        /// It returns silently when args or TimeLeft is null. Otherwise it shows the expiration
        /// message for the membership banner duration.
        /// </summary>
        protected void ShowMembershipsExpiresInOneHourEvent(TimeLeftEventArgs args)
        {
            if (args?.TimeLeft == null)
                return;
            var message = UserMessages.MembershipExpirationMessage(args.TimeLeft);
            ShowBanner(message, Constants.Memberships.BannerDuration);
        }

        protected void ShowMembershipExpirationTimeThresholdExceededEvent(MembershipExpirationTimeThresholdExceededEventArgs args)
        {
            if (args?.TimeThreshold?.Time == null)
                return;
            var message = UserMessages.MembershipExpirationMessage(args.TimeThreshold.Time);
            ShowBanner(message, Constants.Memberships.BannerDuration);
        }

        /// <summary>
        /// The interaction and the subject both receive the same BannerInfo instance. The duration
        /// is in seconds and defaults to 5.
        /// </summary>
        protected void ShowBanner(string message, int durationSeconds = 5)
        {

            var bannerInfo = new BannerInfo()
            {
                Text = message,
                Duration = durationSeconds
            };

            _bannerInteraction.Raise(bannerInfo);

            BannerRequest.OnNext(bannerInfo);
        }
        #endregion

        /// <summary>
        /// Looks the key up in the Strings resources using Strings.Culture.
        /// ResourceManager.GetString returns null for an unknown key.
        /// </summary>
        public string this[string key] => Strings.ResourceManager.GetString(key, Strings.Culture);
    }
}
