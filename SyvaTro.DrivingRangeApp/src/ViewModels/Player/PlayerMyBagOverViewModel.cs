/*
 * Shows the player's current bag as a sorted club overview and keeps it in step with repository
 * refreshes. Initialize loads the current bag, possibly from cache, alongside the base
 * initialization. Prepare subscribes on the main thread to the repository's refresh subject. Both
 * paths go through UpdateClubList, which sorts with the club sorting service and ignores null or
 * empty lists. The subscription lives in a CompositeDisposable that is cleared and disposed only
 * when the view is finishing. Closing pops to the root, and turning demo mode off triggers it too.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using Strings = SyvaTro.DrivingRangeApp.Resources.Strings;

namespace SyvaTro.DrivingRangeApp.ViewModels.Player
{
    public class PlayerMyBagOverViewModel : BaseViewModel
    {
        private readonly IBagRepository _bagRepository;
        private readonly IMvxNavigationService _navigationService;
        private readonly IClubSortingService _clubSortingService;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// The list is replaced as a whole, never changed in place, so bindings update through
        /// SetProperty.
        /// </summary>
        private List<BagClubModel> _clubList;
        /// <summary>
        /// Holds the refresh subscription; it is disposed in ViewDestroy once the view is
        /// finishing.
        /// </summary>
        private readonly CompositeDisposable _compositeDisposable = new CompositeDisposable();

        public List<BagClubModel> ClubList
        {
            get => _clubList;
            private set => SetProperty(ref _clubList, value);
        }

        public string Title => Strings.MyBagTitle;
        public string EditBagText => Strings.MyBagEditBagText;
        public string ClubListInfoText => Strings.MyBagClubListInfo;
        public string ClubOverViewDataInfoText => Strings.MyBagOverviewDataText;
        public string ClubOverViewPreviouslyText => Strings.MyBagOverviewPreviouslyText;
        public string ClubOverviewAverageText => Strings.MyBagOverviewAverageText;
        public string ClubOverviewClubsText => Strings.MyBagOverviewClubsText;
        public string CurrentDistanceUnit { get; }
        public IMvxAsyncCommand EditMyBagCommand { get; }
        public IMvxAsyncCommand CloseCommand { get; }

        public PlayerMyBagOverViewModel(IMvxNavigationService navigationService,
            IQuavitoEventService eventService,
            IPropertyInfoService propertyInfoService,
            IBagRepository bagRepository,
            IClubSortingService clubSortingService,
            IAnalyticsService analyticsService) : base(eventService, navigationService)
        {
            _bagRepository = bagRepository;
            _navigationService = navigationService;
            _clubSortingService = clubSortingService;
            _analyticsService = analyticsService;

            // The unit of the CarryActual measurement is read once here and does not change while
            // this view model exists.
            CurrentDistanceUnit = propertyInfoService.GetMeasurementPropertyFormatInfo("CarryActual").ShortUnit;

            EditMyBagCommand = new MvxAsyncCommand(OnEditMyBagClicked);

            // Close pops the whole navigation stack back to the root instead of only closing this
            // screen.
            CloseCommand = new MvxAsyncCommand(() => NavigationService
                .ChangePresentation(new MvxPopToRootPresentationHint()));
        }

        public override void Prepare()
        {
            base.Prepare();

            // ObserveOn the main scheduler makes ClubList updates arrive on the UI thread,
            // whatever thread the subject emits on.
            _bagRepository.GetRefreshBagSubject()
                   .ObserveOn(RxApp.MainThreadScheduler)
                   .Subscribe(UpdateClubList)
                   .DisposeWith(_compositeDisposable);
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Only a finishing view releases the subscription; a view destroyed without finishing
            // keeps receiving refreshes.
            if (viewFinishing)
            {
                _compositeDisposable?.Clear();
                _compositeDisposable?.Dispose();
            }

            base.ViewDestroy(viewFinishing);
        }

        private async Task OnEditMyBagClicked()
        {
            ActivityOnboardingParameters parameters = new ActivityOnboardingParameters
            {
                ShowAnimated = true,
            };

            // ConfigureAwait(true) resumes on the captured context after navigation.
            await _navigationService.Navigate<PlayerEditMyBagViewModel, ActivityOnboardingParameters>(parameters).ConfigureAwait(true);
        }

        public override Task Initialize()
        {
            // The analytics event is sent with an empty property dictionary each time the screen
            // initializes.
            _analyticsService.TrackEvent("MyBagOverview", new Dictionary<string, string>());

            // Base initialization and the bag load run at the same time; Initialize completes when
            // both finish and faults if either fails.
            return Task.WhenAll(new Task[] {
                base.Initialize(),
                GetCurrentBag(false)});
        }

        /// <summary>
        /// The only call here passes false for evictCache, so the repository may return a cached
        /// bag.
        /// </summary>
        private async Task GetCurrentBag(bool evictCache = false, CancellationToken cancellationToken = default)
        {
            UpdateClubList(await _bagRepository.GetCurrentBag(evictCache, cancellationToken));
        }

        private void UpdateClubList(List<BagClubModel> clubList)
        {
            // A null or empty list leaves the previous ClubList in place, so an empty refresh does
            // not clear the clubs already shown.
            if (!clubList.IsNullOrEmpty())
            {
                ClubList = _clubSortingService.GetOrderedOverviewClubsFromBag(clubList);
            }
        }

        protected override void OnDemoModeActivationChange(bool enabled)
        {
            base.OnDemoModeActivationChange(enabled);
            // Turning demo mode off closes the screen through CloseCommand, which pops to the
            // root.
            if (!enabled)
            {
                CloseCommand?.Execute();
            }
        }
    }
}
