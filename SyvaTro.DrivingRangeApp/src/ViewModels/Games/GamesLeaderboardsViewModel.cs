/*
 * Shows a paged leaderboard whose rows, loading state and three filters (game, location, interval)
 * all live in the leaderboard service, and mostly forwards them. It listens weakly to the
 * service's property changes. It mirrors the loading state into its commands and filter
 * availability, re-subscribes when the service replaces a filter object, and re-raises each change
 * name for its own bindings. It also watches each filter's Value: any change cancels a running
 * fetch and starts a fresh one, one at a time under a semaphore. While the Bullseye Championship
 * game is chosen, the interval filter is pinned to its last option and disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Games {
  public class GamesLeaderboardsViewModel : BaseViewPagerChildViewModel {
    /// <summary>
    /// Each field holds the weak subscription to one filter's Value. It is kept so it can be
    /// disposed when the service swaps that filter object.
    /// </summary>
    private IDisposable _gameFilterValueSubscription;
    private IDisposable _intervalFilterValueSubscription;
    private IDisposable _locationFilterValueSubscription;
    private IDisposable _leaderboardPropertyChangedSubscription;

    private readonly ILeaderboardService _leaderboardService;
    private readonly ILogger<GamesLeaderboardsViewModel> _logger;
    private readonly IAnalyticsService _analyticsService;
    private readonly ITabsNavigationState _tabsNavigationState;

    private string _headerNumber;
    private string _headerPlayer;
    private string _headerScore;

    // Backing fields
    private string _title = Strings.GamesLeaderboards;
    private bool _isMeShowing;
    private bool _isLoading;

    /// <summary>
    /// Lets one filter-triggered reload run at a time, so rapid filter changes run their
    /// cancel-and-refetch cycles one after another.
    /// </summary>
    private readonly SemaphoreSlim _filterReloadSemaphore = new SemaphoreSlim(1);

    public GamesLeaderboardsViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService, ILeaderboardService leaderboardService, ILogger<GamesLeaderboardsViewModel> logger, IAnalyticsService analyticsService, ITabsNavigationState tabsNavigationState) : base(eventService, navigationService) {
      _leaderboardService = leaderboardService;
      _logger = logger;
      _analyticsService = analyticsService;
      _tabsNavigationState = tabsNavigationState;

      ToggleFilterCommand = new MvxCommand<string>(DoToggleFilterCommand);
      // Both commands are disabled while IsLoading is true, and LoadMore also needs the service to
      // report more pages. Their availability is refreshed from OnLeaderboardPropertyChanged.
      FetchLeaderboardCommand = new MvxAsyncCommand(ct => GetLeaderboardAsync(false, ct), () => !IsLoading);
      LoadMoreCommand = new MvxAsyncCommand(ct => GetLeaderboardAsync(true, ct), () => !IsLoading && _leaderboardService.CanLoadMore);
      // A weak subscription means the service does not keep this view model alive.
      _leaderboardPropertyChangedSubscription = _leaderboardService.WeakSubscribe(OnLeaderboardPropertyChanged);

      // Hooks up filters that already exist on the service. Later replacements are picked up in
      // OnLeaderboardPropertyChanged.
      InitializeFilterSubscriptions();
    }

    /// <summary>
    /// Refreshes header and title text from the current language. ViewAppearing also calls it, so
    /// the texts are set on every appearance.
    /// </summary>
    protected override void OnLanguageWillChangeEvent() {
      base.OnLanguageWillChangeEvent();
      HeaderNumber = Strings.GamesLeaderboardsHeaderNumber;
      HeaderPlayer = Strings.Player;
      HeaderScore = Strings.GamesLeaderboardsHeaderScore;
      SetTitle(Strings.GamesLeaderboards);
    }

    public override void ViewAppearing() {
      base.ViewAppearing();

      // If from Bullseye Championship - filter to that leaderboard
      if (_tabsNavigationState.IsFromBullsEyeChampionship) {
        GameFilterViewModel?.SelectValueCommand.Execute(GameFilterViewModel.PossibleValues.First());
      }

      OnLanguageWillChangeEvent();
      _analyticsService.TrackEvent("Show Leaderboard", new Dictionary<string, string>(), false);
    }

    private void InitializeFilterSubscriptions() {
      _intervalFilterValueSubscription = SubscribeFilterValue(IntervalFilterViewModel, _intervalFilterValueSubscription);
      _gameFilterValueSubscription = SubscribeFilterValue(GameFilterViewModel, _gameFilterValueSubscription);
      _locationFilterValueSubscription = SubscribeFilterValue(LocationFilterViewModel, _locationFilterValueSubscription);
    }

    /// <summary>
    /// Disposes the previous subscription first, so a null view model still clears the old hook and
    /// null is stored back into its field. Only the Value property is observed.
    /// </summary>
    private IDisposable SubscribeFilterValue(GamesLeaderboardFilterViewModel viewModel, IDisposable subscription) {
      subscription?.Dispose();
      if (viewModel == null) {
        return null;
      }

      return viewModel.WeakSubscribe(() => viewModel.Value, OnFilterValueChanged);
    }

    /// <summary>
    /// True only when the first game option has QueryValue "BullseyeChampionship" and is selected.
    /// It is false when there is no game filter; First throws if the game filter has no options.
    /// </summary>
    private bool GetBullseyeChampionshipSelected() {
      var bullseyeChampionshipFilterValue = GameFilterViewModel?.PossibleValues.First();
      if (bullseyeChampionshipFilterValue == null) {
        return false;
      }

      return bullseyeChampionshipFilterValue.QueryValue == "BullseyeChampionship" && bullseyeChampionshipFilterValue.Selected;
    }

    /// <summary>
    /// The service raises names that match this class's pass-through properties, such as
    /// "GameFilterViewModel" or "IsLoading". The same name both picks the branches below and is
    /// re-raised at the end, so bindings to those properties refresh.
    /// </summary>
    private void OnLeaderboardPropertyChanged(object sender, PropertyChangedEventArgs e) {
      var isBullseyeChampionship = GetBullseyeChampionshipSelected();

      if (e.PropertyName == nameof(IntervalFilterViewModel)) {
        // The interval filter stays disabled for the championship even when loading has finished.
        IntervalFilterViewModel.Enabled = !_leaderboardService.IsLoading && !isBullseyeChampionship;
        _intervalFilterValueSubscription = SubscribeFilterValue(IntervalFilterViewModel, _intervalFilterValueSubscription);
      }

      if (e.PropertyName == nameof(GameFilterViewModel)) {
        GameFilterViewModel.Enabled = !_leaderboardService.IsLoading;
        _gameFilterValueSubscription = SubscribeFilterValue(GameFilterViewModel, _gameFilterValueSubscription);
      }

      if (e.PropertyName == nameof(LocationFilterViewModel)) {
        LocationFilterViewModel.Enabled = !_leaderboardService.IsLoading;
        _locationFilterValueSubscription = SubscribeFilterValue(LocationFilterViewModel, _locationFilterValueSubscription);
      }

      // The player summary properties all read from CurrentPlayer, so each one is announced when
      // it changes.
      if (e.PropertyName == nameof(CurrentPlayer)) {
        RaisePropertyChanged(() => PlayerNumber);
        RaisePropertyChanged(() => PlayerName);
        RaisePropertyChanged(() => PlayerScore);
        RaisePropertyChanged(() => PlayerScoreUnit);
        RaisePropertyChanged(() => PlayerPictureUrl);
        RaisePropertyChanged(() => HasPlayerPicture);
        RaisePropertyChanged(() => HasCurrentPlayer);
      }

      // Runs on every notification, not only on filter changes, so the interval pin is reapplied
      // whenever the championship is selected.
      EnsureIntervalFilterForBullseyeChampionship(isBullseyeChampionship);

      // Example: loading starts, so IsLoading becomes true, both commands disable, option lists
      // close and all filters disable. When loading ends with the championship selected, game and
      // location enable again and interval stays disabled.
      if (e.PropertyName == nameof(IsLoading)) {
        IsLoading = _leaderboardService.IsLoading;
        FetchLeaderboardCommand.RaiseCanExecuteChanged();
        LoadMoreCommand.RaiseCanExecuteChanged();
        if (IsLoading) {
          HideFilters();
          SetFiltersEnabled(gameFilterEnabled: false, locationFilterEnabled: false, intervalFilterEnabled: false);
        } else {
          SetFiltersEnabled(gameFilterEnabled: true, locationFilterEnabled: true, intervalFilterEnabled: !isBullseyeChampionship);
        }
      }

      // nameof here yields "CanLoadMore".
      if (e.PropertyName == nameof(_leaderboardService.CanLoadMore)) {
        LoadMoreCommand.RaiseCanExecuteChanged();
      }

      RaisePropertyChanged(e.PropertyName);
    }

    /// <summary>
    /// Selects the last interval option only when the championship is chosen and that option is not
    /// yet selected. The check stops the selection, and the reload its Value change causes, from
    /// repeating on every notification.
    /// </summary>
    private void EnsureIntervalFilterForBullseyeChampionship(bool bullseyeChampionshipSelected) {
      if (!bullseyeChampionshipSelected || IntervalFilterViewModel.PossibleValues.Last().Selected) {
        return;
      }

      IntervalFilterViewModel.SelectValueCommand.Execute(IntervalFilterViewModel.PossibleValues.Last());
    }

    /// <summary>
    /// Each Value change waits its turn, cancels any fetch still running, then runs a fresh
    /// first-page fetch and awaits it. The semaphore is released even if the fetch throws.
    /// </summary>
    private async void OnFilterValueChanged(object sender, PropertyChangedEventArgs e) {
      try {
        await _filterReloadSemaphore.WaitAsync();
        FetchLeaderboardCommand.Cancel();
        await FetchLeaderboardCommand.ExecuteAsync();
      }
      finally {
        _filterReloadSemaphore.Release();
      }
    }

    /// <summary>
    /// With loadMore true the service fetches the next page; with false it reloads from the start,
    /// then a "ScrollToTop" notification lets bound views reset their position. Failures, including
    /// cancellation, are logged as warnings and not rethrown, so the commands do not fault.
    /// </summary>
    private async Task GetLeaderboardAsync(bool loadMore = false, CancellationToken cancellationToken = default) {
      try {
        await _leaderboardService.LoadLeaderboardAsync(false, loadMore, cancellationToken).ConfigureAwait(false);
        if (!loadMore) {
          await RaisePropertyChanged("ScrollToTop");
        }
      }
      catch (Exception ex) {
        _logger.LogWarning(ex, "Failed to load leaderboard");
      }
    }

    public IMvxCommand<string> ToggleFilterCommand { get; }
    public IMvxAsyncCommand FetchLeaderboardCommand { get; }
    public IMvxAsyncCommand LoadMoreCommand { get; }

    public override string Title => _title;
    public void SetTitle(string title) {
      _title = title;
      RaisePropertyChanged(() => Title);
    }

    public override string LogoNormal => string.Empty;
    public override string LogoSelected => string.Empty;
    public override string TestIdentifier => "Leaderboard_Title";

    public string HeaderNumber {
      get => _headerNumber;
      private set => SetProperty(ref _headerNumber, value);
    }

    public string HeaderPlayer {
      get => _headerPlayer;
      private set => SetProperty(ref _headerPlayer, value);
    }

    public string HeaderScore {
      get => _headerScore;
      private set => SetProperty(ref _headerScore, value);
    }

    /// <summary>
    /// HasCurrentPlayer is false while this is true, so its change is announced here.
    /// </summary>
    public bool IsMeShowing {
      get => _isMeShowing;
      set {
        _isMeShowing = value;
        RaisePropertyChanged(() => HasCurrentPlayer);
      }
    }

    public GamesLeaderboardsItemViewModel CurrentPlayer => _leaderboardService.CurrentPlayer;
    public string PlayerNumber => CurrentPlayer?.PlayerNumber;
    public string PlayerName => CurrentPlayer?.PlayerName;
    /// <summary>
    /// With no current player, the score reads 0 and the unit an empty string, while the other
    /// player fields read null.
    /// </summary>
    public int PlayerScore => CurrentPlayer?.PlayerScore ?? 0;
    public string PlayerScoreUnit => CurrentPlayer?.PlayerScoreUnit ?? string.Empty;
    public string PlayerPictureUrl => CurrentPlayer?.PlayerPictureUrl;
    public bool HasPlayerPicture => CurrentPlayer?.PlayerPictureUrl != null;
    public bool HasCurrentPlayer => CurrentPlayer != null && !IsMeShowing;

    public MvxObservableCollection<GamesLeaderboardsItemViewModel> Leaderboard => _leaderboardService.Leaderboard;

    public GamesLeaderboardFilterViewModel GameFilterViewModel => _leaderboardService.GameFilterViewModel;
    public GamesLeaderboardFilterViewModel LocationFilterViewModel => _leaderboardService.LocationFilterViewModel;
    public GamesLeaderboardFilterViewModel IntervalFilterViewModel => _leaderboardService.IntervalFilterViewModel;

    /// <summary>
    /// Reads the current visibility, counting missing filters as hidden, applies ToggleFilters with
    /// the chosen filter first, then writes the results back. Example: location is shown and "game"
    /// is tapped, so game shows and location and interval hide. An unknown filterType leaves all
    /// three as they were.
    /// </summary>
    private void DoToggleFilterCommand(string filterType) {
      var gameFilterVisible = GameFilterViewModel?.Visible ?? false;
      var locationFilterVisible = LocationFilterViewModel?.Visible ?? false;
      var intervalFilterVisible = IntervalFilterViewModel?.Visible ?? false;

      switch (filterType) {
        case "game":
          ToggleFilters(ref gameFilterVisible, ref locationFilterVisible, ref intervalFilterVisible);
          break;
        case "location":
          ToggleFilters(ref locationFilterVisible, ref gameFilterVisible, ref intervalFilterVisible);
          break;
        case "interval":
          ToggleFilters(ref intervalFilterVisible, ref gameFilterVisible, ref locationFilterVisible);
          break;
      }

      if (GameFilterViewModel != null) {
        GameFilterViewModel.Visible = gameFilterVisible;
      }

      if (LocationFilterViewModel != null) {
        LocationFilterViewModel.Visible = locationFilterVisible;
      }

      if (IntervalFilterViewModel != null) {
        IntervalFilterViewModel.Visible = intervalFilterVisible;
      }
    }

    private void HideFilters() {
      if (GameFilterViewModel != null) {
        GameFilterViewModel.Visible = false;
      }

      if (LocationFilterViewModel != null) {
        LocationFilterViewModel.Visible = false;
      }

      if (IntervalFilterViewModel != null) {
        IntervalFilterViewModel.Visible = false;
      }
    }

    private void SetFiltersEnabled(bool gameFilterEnabled, bool locationFilterEnabled, bool intervalFilterEnabled) {
      if (GameFilterViewModel != null) {
        GameFilterViewModel.Enabled = gameFilterEnabled;
      }

      if (LocationFilterViewModel != null) {
        LocationFilterViewModel.Enabled = locationFilterEnabled;
      }

      if (IntervalFilterViewModel != null) {
        IntervalFilterViewModel.Enabled = intervalFilterEnabled;
      }
    }

    public bool IsLoading {
      get => _isLoading;
      set => SetProperty(ref _isLoading, value);
    }

    /// <summary>
    /// Flips the first flag and clears the other two, so at most one option list is open after any
    /// toggle.
    /// </summary>
    internal static void ToggleFilters(ref bool toggledFilterVisible, ref bool otherFilterVisible, ref bool anotherFilterVisible) {
      toggledFilterVisible = !toggledFilterVisible;
      otherFilterVisible = anotherFilterVisible = false;
    }
  }
}
