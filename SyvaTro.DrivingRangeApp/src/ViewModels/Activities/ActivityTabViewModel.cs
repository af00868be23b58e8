/*
 * View model for the activity tab. It loads the player's activities from the repository in pages
 * of 30, filtered by the selected filter, and supports pull-to-refresh, load-more, deletion after
 * confirmation and opening an activity's report. Reloads are also started by language, unit and
 * profile events. IsRefreshingActivityData and CanLoadMore drive the commands' CanExecute and lock
 * the filter. _loadMoreTrack and _activityItemModels carry paging state between fetches, and the
 * parameterless GetActivityData cancels any running fetch before starting a fresh reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Gql;
using SyvaTro.AppCore.Extensions;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Exceptions;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Models.ActivityList;
using SyvaTro.DrivingRangeApp.Models.Events;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using SyvaTro.DrivingRangeApp.Models.Settings;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities
{
    public partial class ActivityTabViewModel : BaseViewModel
    {
        public string ActivityTabImageEmptyId { get; } = "ActivityTab_ImageEmptyID";
        public string ActivityTabTitleEmptyId { get; } = "ActivityTab_TitleEmptyID";
        public string ActivityEmptyListTextId { get; } = "ActivityTab_DescriptionEmptyID";
        public string ActivityTabTitleId { get; } = "ActivityTab_TitleID";
        public string ActivityTabTableId { get; } = "ActivityTab_TableID";
        public MvxObservableCollection<ActivityListFilterModel> FilterModels { get; } = new MvxObservableCollection<ActivityListFilterModel>();
        /// <summary>
        /// Holds every loaded page in order: a reload replaces the contents, a load-more appends,
        /// and deletion removes single items.
        /// </summary>
        public MvxObservableCollection<PlayerActivityModel> Activities { get; set; } = new MvxObservableCollection<PlayerActivityModel>();
        /// <summary>
        /// Sends a ConfirmDeletionInteraction to the view, whose callback result decides whether
        /// the deletion goes ahead.
        /// </summary>
        public MvxInteraction<ConfirmDeletionInteraction> Interaction { get; } = new MvxInteraction<ConfirmDeletionInteraction>();

        private readonly ILogger<ActivityTabViewModel> _logger;
        private readonly IActivityRepository _activityRepository;
        private readonly IPlayerActivityDataProvider _playerActivityDataProvider;
        private readonly IPlatformHelperService _platformHelperService;
        private readonly ILoginService _loginService;
        private readonly INetworkService _networkService;
        private readonly IProgressHudService _hudService;
        private readonly ActivityListNavigation _activityListNavigation;
        private readonly IAnalyticsService _analyticsService;
        private readonly IErrorHandlingService _errorHandlingService;
        private readonly IsAndroidUseCase _isAndroidUseCase;
        private readonly MvxInteraction _toggleFiltersInteraction = new MvxInteraction();

        /// <summary>
        /// Used only by the parameterless GetActivityData, which cancels it and replaces it on each
        /// call, so only the latest reload keeps a live token.
        /// </summary>
        private CancellationTokenSource _initialLoadCancellationTokenSource;
        /// <summary>
        /// Holds only the most recently fetched page, not the whole list; AddActivities copies it
        /// into Activities.
        /// </summary>
        private List<PlayerActivityModel> _activityItemModels;
        private static readonly ActivityKind[] _supportedActivityKinds;
        private bool _hasActivityData;
        private bool _isRefreshingActivityData;
        private bool _canLoadMore;
        private bool _scrollToTop;
        private bool _canOpenFilter = true;
        /// <summary>
        /// Number of 30-item pages already loaded. It sets the offset of the next load-more and is
        /// reset to 1 after every successful reload.
        /// </summary>
        private int _loadMoreTrack = 1;

        public ActivityTabViewModel(IMvxNavigationService navigationService,
            IQuavitoEventService eventService,
            IProgressHudService hudService,
            ILogger<ActivityTabViewModel> logger,
            ILoginService loginService,
            IActivityRepository activityRepository,
            IPlayerActivityDataProvider playerActivityDataProvider,
            INetworkService networkService,
            ActivityListNavigation activityListNavigation,
            IAnalyticsService analyticsService,
            IErrorHandlingService errorHandlingService,
            IsAndroidUseCase isAndroidUseCase,
            IPlatformHelperService platformHelperService) : base(eventService, navigationService)
        {
            _logger = logger;

            _loginService = loginService;
            _activityRepository = activityRepository;
            _playerActivityDataProvider = playerActivityDataProvider;
            _networkService = networkService;
            _activityListNavigation = activityListNavigation;
            _analyticsService = analyticsService;
            _errorHandlingService = errorHandlingService;
            _isAndroidUseCase = isAndroidUseCase;
            _platformHelperService = platformHelperService;
            _hudService = hudService;

            // The handlers change Activities and bound properties, so both events are delivered on
            // the UI thread.
            LonglifeEventTokens.Add(eventService.GetEvent<ProfileUpdatedEvent>().Subscribe(OnProfileUpdated, ThreadOption.UIThread));
            LonglifeEventTokens.Add(eventService.GetEvent<UnitsChangedEvent>().Subscribe(OnUnitsChanged, ThreadOption.UIThread));

            ShowFiltersCommand = new MvxCommand(DoShowFiltersCommand);
            DeleteActivityCommand = new MvxCommand<PlayerActivityModel>(DoDeleteActivityCommand);
            // Refresh always reloads from offset 0 and is disabled while a reload runs or when
            // there is no login.
            RefreshActivitiesCommand = new MvxAsyncCommand(ct => GetActivityData(true, ct), () => !IsRefreshingActivityData && !IsLoggedOut);
            ActivitySelectedCommand = new MvxAsyncCommand<PlayerActivityModel>(DoActivitySelectedCommand);
            // Load-more needs a finished refresh, a next page reported by the last fetch, and at
            // least one activity already shown.
            ActivitiesLoadMoreCommand = new MvxAsyncCommand(ct => GetActivityData(false, ct), () => !IsRefreshingActivityData && CanLoadMore && HasActivityData);
            FilterChangedCommand = new MvxAsyncCommand<ActivityListFilterModel>(OnFilterChangedCommand);
            ViewTitle = Strings.ActivityTabTitle;

            InitializeFilterModels();
        }

        public IMvxCommand<PlayerActivityModel> DeleteActivityCommand { get; }
        public IMvxAsyncCommand ActivitiesLoadMoreCommand { get; }
        public IMvxAsyncCommand RefreshActivitiesCommand { get; }
        public IMvxAsyncCommand<PlayerActivityModel> ActivitySelectedCommand { get; }
        public IMvxAsyncCommand<ActivityListFilterModel> FilterChangedCommand { get; }
        public IMvxCommand ShowFiltersCommand { get; }
        public IMvxInteraction ToggleFiltersInteraction => _toggleFiltersInteraction;

        public string ActivityEmptyListText => Strings.ActivityNoRecentInfoText;

        public string ActivityEmptyStateImage => "image_activity_empty";

        public bool IsLoggedOut => _loginService.Login == null;

        /// <summary>
        /// Only a true value raises change notification. Setting false just resets the field
        /// silently, so the next true signals the view again.
        /// </summary>
        public bool ScrollToTop
        {
            get => _scrollToTop;
            set
            {
                _scrollToTop = value;
                if (value)
                {
                    RaisePropertyChanged(() => ScrollToTop);
                }
            }
        }

        public bool CanOpenFilter
        {
            get => _canOpenFilter;
            set => SetProperty(ref _canOpenFilter, value);
        }

        public bool CanLoadMore
        {
            get => _canLoadMore;
            set
            {
                // Load-more availability depends on this value, so its CanExecute is re-raised
                // only on a real change; the ?. tolerates the command not being assigned yet.
                if (SetProperty(ref _canLoadMore, value))
                {
                    ActivitiesLoadMoreCommand?.RaiseCanExecuteChanged();
                }
            }
        }

        public bool HasActivityData
        {
            get => _hasActivityData;
            set => SetProperty(ref _hasActivityData, value);
        }

        /// <summary>
        /// The setter raises on every assignment, with no equality check, and also locks the filter
        /// while a reload runs. Both commands are re-evaluated because their CanExecute reads this
        /// flag.
        /// </summary>
        public bool IsRefreshingActivityData
        {
            get => _isRefreshingActivityData;
            private set
            {
                CanOpenFilter = !value;
                _isRefreshingActivityData = value;
                RaisePropertyChanged(() => IsRefreshingActivityData);
                RefreshActivitiesCommand.RaiseCanExecuteChanged();
                ActivitiesLoadMoreCommand.RaiseCanExecuteChanged();
            }
        }

        protected override void OnLanguageWillChangeEvent()
        {
            base.OnLanguageWillChangeEvent();

            // Re-reads the title and empty text, restarts a reload from the first page without
            // awaiting it, and raises Title on each filter so bound labels refresh.
            ViewTitle = Strings.ActivityTabTitle;
            RaisePropertyChanged(() => ActivityEmptyListText);
            GetActivityData();

            foreach (var filter in FilterModels)
            {
                filter.RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// Cancels and disposes the given source only when it is non-null and not yet cancelled; a
        /// null or already cancelled source is left untouched. A new source is returned in every
        /// case.
        /// </summary>
        private static CancellationTokenSource CancelAndCreateNewCancellationTokenSource(CancellationTokenSource sourceCancellationTokenSource)
        {
            if (sourceCancellationTokenSource != null && !sourceCancellationTokenSource.IsCancellationRequested)
            {
                sourceCancellationTokenSource.Cancel();
                sourceCancellationTokenSource.Dispose();
            }

            return new CancellationTokenSource();
        }

        private void OnUnitsChanged(UnitsChangedEventArgs args)
        {
            // An event that arrives during a reload is ignored, because the running reload is left
            // to finish.
            if (!IsRefreshingActivityData)
            {
                GetActivityData();
            }
        }

        protected override void ViewAppearingInitially()
        {
            // Loads only on first appearance with an empty list and a login, so data restored or
            // already loaded is not fetched twice.
            if (!IsRefreshingActivityData && !IsLoggedOut && Activities.Count == 0)
            {
                GetActivityData();
            }
        }

        private void OnProfileUpdated()
        {
            // Raised first so login-dependent bindings and command state reflect the new login
            // before data is cleared or reloaded.
            RaisePropertyChanged(() => IsLoggedOut);
            if (IsLoggedOut)
            {
                ClearData();
                return;
            }

            if (!IsRefreshingActivityData)
            {
                GetActivityData();
            }
        }

        private void ClearData()
        {
            RemoveActivities();
            HasActivityData = false;
            // Resets the selection to the first filter. First throws when FilterModels is empty,
            // and UpdateSelectedFilter expects one filter to be selected already.
            UpdateSelectedFilter(FilterModels.First());
            RaisePropertyChanged(() => Activities);
        }

        private void DoShowFiltersCommand()
        {
            _toggleFiltersInteraction.Raise();
        }

        private async Task OnFilterChangedCommand(ActivityListFilterModel filterModel)
        {
            // Toggles the filter view before applying the choice, so the panel changes state even
            // when the same filter is picked again.
            _toggleFiltersInteraction.Raise();
            await UpdateFilter(filterModel);
        }

        private async Task UpdateFilter(ActivityListFilterModel selectedFilterModel)
        {
            var previouslySelectedFilter = FilterModels.FirstOrDefault(fm => fm.IsSelected);
            // Picking the filter that is already selected does nothing, not even a reload.
            if (previouslySelectedFilter == selectedFilterModel)
            {
                return;
            }

            if (previouslySelectedFilter != null)
            {
                previouslySelectedFilter.IsSelected = false;
            }

            selectedFilterModel.IsSelected = true;

            // The new selection is kept when offline; only the reload is skipped and a banner is
            // shown.
            if (!_networkService.IsInternetAvailable)
            {
                ShowBanner(Strings.NoInternetConnectionMessage);
                return;
            }

            await GetActivityData();
        }

        private void UpdateSelectedFilter(ActivityListFilterModel selectedFilterModel)
        {
            // First throws InvalidOperationException when no filter is selected. Unlike
            // UpdateFilter, this method never reloads.
            var previouslySelectedFilter = FilterModels.First(fm => fm.IsSelected);
            if (previouslySelectedFilter == selectedFilterModel)
            {
                return;
            }

            previouslySelectedFilter.IsSelected = false;
            selectedFilterModel.IsSelected = true;
        }

        /// <summary>
        /// A reload replaces the list and scrolls to the top, while a load-more appends.
        /// HasActivityData is recomputed from the whole list, so an empty extra page still leaves
        /// it true.
        /// </summary>
        private void AddActivities(bool clearPrevious)
        {
            if (clearPrevious)
            {
                Activities.ReplaceWith(_activityItemModels);
            }
            else
            {
                Activities.AddRange(_activityItemModels);
            }
            HasActivityData = Activities.Any();

            if (clearPrevious)
            {
                ScrollToTop = true;
            }
        }

        private void RemoveActivities()
        {
            if (Activities.Count != 0)
            {
                Activities.RemoveRange(0, Activities.Count);
            }
        }

        /// <summary>
        /// Only shows the confirmation. Analytics and the repository deletion run in the callback,
        /// and only when the result is DialogResult.Delete.
        /// </summary>
        private void DoDeleteActivityCommand(PlayerActivityModel item)
        {
            var msg = Strings.DeleteActivitySubtitle.TranslateFormat("activity", item.ActivityTypeDescription);
            var interaction = new ConfirmDeletionInteraction(Strings.DeleteActivityTitle, msg, async result =>
            {
                if (result ==DialogResult.Delete)
                {
                    _analyticsService.TrackEvent("Delete Activity",
                        new Dictionary<string, string>()
                        {
                            { "ActivityKind", item.ActivityKind.ToString() }
                        });
                    await DeleteActivity(item).ConfigureAwait(false);
                }
            });
            Interaction.Raise(interaction);
        }

        private async Task DeleteActivity(PlayerActivityModel item)
        {
            // The item is removed from the list only after the repository call completes, so a
            // failed deletion leaves it shown.
            await _activityRepository.DeleteActivity(item.Id);
            Activities.Remove(item);
            HasActivityData = Activities.Any();
        }

        private async Task DoActivitySelectedCommand(PlayerActivityModel selectedModel, CancellationToken cancellationToken)
        {
            if (!_networkService.IsInternetAvailable)
            {
                ShowBanner(Strings.NoInternetConnectionMessage);
                return;
            }

            // The filter stays locked while a report opens and is unlocked again on every exit
            // path.
            CanOpenFilter = false;

            // Screencasts open the video URL directly, with no HUD and no repository fetch.
            if (selectedModel.ActivityKind == ActivityKind.SCREENCAST)
            {
                _platformHelperService.OpenVideoPlayer(selectedModel.VideoUrl);
                CanOpenFilter = true;
                return;
            }

            await _hudService.ShowAsync(Strings.LoadingView_LoadingText);
            try
            {
                var playerActivity =
                    await _activityRepository.GetActivity(selectedModel.Id, selectedModel.ActivityKind,
                        cancellationToken);

                // Returning here still dismisses the HUD and unlocks the filter through finally.
                if (IsReportComingSoon(playerActivity))
                {
                    ShowBanner(Strings.ActivityList_Report_ComingSoon);
                    return;
                }

                var reportData = await _playerActivityDataProvider.PrepareReportData(playerActivity);

                // A null result from PrepareReportData ends the command silently, with no
                // navigation and no banner.
                if(reportData != null)
                {
                    _analyticsService.TrackEvent("Open Activity Report",
                        new Dictionary<string, string>()
                        {
                            {"ActivityKind", selectedModel.ActivityKind.ToString()}
                        });
                    await _activityListNavigation.NavigateTo(selectedModel.ActivityKind, reportData, cancellationToken);
                }
            }
            catch (Exception ex)
            {
                _hudService.Dismiss();

                _logger.LogError(ex, "Failed to prepare activity data");
                ShowBanner(Strings.ActivityListError);

                // GetBaseException reaches the innermost exception, so a
                // CourseReportMetadataException wrapped in other exceptions is still tracked as
                // missing report metadata instead of as a failure.
                if (ex.GetBaseException() is CourseReportMetadataException cex)
                {
                    _analyticsService.TrackEvent("VG Report Metadata Missing", new Dictionary<string, string>()
                    {
                        {"CourseName", cex.CourseName},
                        {"HoleNumber", $"{cex.HoleNumber}"},
                        {"HoleCount", $"{cex.HoleCount}"},
                        {"NodeId", selectedModel.Id},
                    });
                }
                else
                {
                    _errorHandlingService.TrackHandledException(ex, new Dictionary<string, string>()
                    {
                        {"NodeId", selectedModel.Id },
                        {"ActivityKind", selectedModel.ActivityKind.ToString()}
                    });
                    _analyticsService.TrackEvent("Failed Opening Report", new Dictionary<string, string>()
                    {
                        { "NodeId", selectedModel.Id },
                        { "ActivityKind", selectedModel.ActivityKind.ToString() },
                        { "ExceptionType", ex.GetType().FullName },
                        { "ExceptionMessage", ex.Message }
                    });
                }
            }
            finally
            {
                // Runs after the catch as well, so the HUD is dismissed twice on failure.
                _hudService.Dismiss();
                CanOpenFilter = true;
            }
        }

        private Task GetActivityData()
        {
            // Cancels any load-more or refresh run by the commands so an older page cannot be
            // appended after this reload.
            ActivitiesLoadMoreCommand.Cancel();
            RefreshActivitiesCommand.Cancel();

            _initialLoadCancellationTokenSource = CancelAndCreateNewCancellationTokenSource(_initialLoadCancellationTokenSource);
            return GetActivityData(true, _initialLoadCancellationTokenSource.Token);
        }

        /// <summary>
        /// Fetches 30 items. A reload uses offset 0; a load-more uses _loadMoreTrack × 30, so after
        /// a reload the first load-more asks for offset 30, then 60, then 90. The page count
        /// changes only after a successful fetch.
        /// </summary>
        private async Task GetActivityData(bool reload, CancellationToken cancellationToken)
        {
            // A reload locks the filter until IsRefreshingActivityData is set back to false; a
            // load-more leaves it openable.
            CanOpenFilter = !reload;

            if (reload)
            {
                IsRefreshingActivityData = true;
            }

            // With no selected filter, null is passed as the kinds to fetch.
            var filter = FilterModels.FirstOrDefault(fm => fm.IsSelected);
            try
            {
                var playerActivitiesModel = await _activityRepository.GetActivities(cancellationToken, 30, reload ? 0 : _loadMoreTrack * 30, filter?.ActivityKinds);
                if (reload)
                {
                    _activityItemModels = null;
                    _loadMoreTrack = 1;
                }
                else
                {
                    _loadMoreTrack++;
                    // On Android this drops the last list item before the new page is appended.
                    RemoveLoadMoreIndicator();
                }

                _activityItemModels = playerActivitiesModel.PlayerActivities;
                // Set from the fetched page only. AddActivities then recomputes it from the whole
                // list.
                HasActivityData = _activityItemModels.Any();
                CanLoadMore = playerActivitiesModel.HasNextPage;
                AddActivities(reload);
            }
            catch (Exception ex)
            {
                // The last item is removed on failure too, so a cancelled or failed load-more
                // still drops it on Android.
                if (!reload)
                {
                    RemoveLoadMoreIndicator();
                }

                // Cancellation from a newer reload or a command cancel ends quietly, with no log
                // and no banner.
                if (ex is TaskCanceledException || ex is OperationCanceledException)
                {
                   return;
                }

                _logger.LogError(ex, "Failed to get activities");
                ShowBanner(Strings.ActivityListError);
            }
            finally
            {
                // Only a reload raised the flag, so only a reload clears it. Clearing it also
                // unlocks the filter.
                if (reload)
                {
                    IsRefreshingActivityData = false;
                }
            }
        }

        private void RemoveLoadMoreIndicator()
        {
            if (_isAndroidUseCase.Run())
            {
                // Indexes Count - 1 with no check, so it expects at least one item and throws on
                // an empty list.
                Activities.Remove(Activities[Activities.Count - 1]);
            }
        }

        private bool IsReportComingSoon(PlayerActivity playerActivity)
        {
            // Both checks must pass: the kind must be SESSION and the object must be a
            // SessionActivity.
            if (playerActivity.kind == ActivityKind.SESSION && playerActivity is SessionActivity session)
            {
                // A session counts as coming soon when any stroke's club equals "Putter". Strokes
                // with a null club are skipped first, so Equals is never called on null.
                return session.strokes.Where(s => s.Club != null).Any(s => s.Club.Equals("Putter"));
            }

            return false;
        }
    }
}
