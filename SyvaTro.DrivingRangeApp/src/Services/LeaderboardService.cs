/*
 * Maintains the app's leaderboard. It builds three filters (game, location and interval) from the
 * server's leaderboard combinations, turns the selected options into a leaderboard query, and
 * fills an observable row collection plus a separate current-player row. Cloud-initialised and
 * profile-updated events start loads through GetLeaderboard, which cancels any earlier request and
 * runs LoadLeaderboardAsync on the thread pool. A one-slot semaphore serialises loads and
 * units-change rescoring. Each load refreshes the filters, then finds each chosen option by
 * matching the filter's Value text against its options, so display text and selection must stay in
 * step; language changes relabel both together.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross.ViewModels;
using Polly;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.LeaderBoard;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Debugging.Models.Events;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Models.Events;
using SyvaTro.DrivingRangeApp.Models.Events.Language;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using SyvaTro.Api.Range.Abstractions.Models;
using Microsoft.AppCenter.Crashes;
using System.Linq.Expressions;

namespace SyvaTro.DrivingRangeApp.Services
{
    /// <summary>
    /// The filter view models and loaded rows are shared by handlers running on the UI thread,
    /// publisher threads and thread-pool loads. The semaphore below is what keeps these from
    /// interleaving.
    /// </summary>
    public class LeaderboardService : BaseService, ILeaderboardService
    {
        private readonly IProfileService _profileService;
        private readonly IGameService _gameService;
        private readonly IDemoService _demoService;
        private readonly ITabsNavigationState _tabsNavigationState;
        private readonly IDebugSettingsService _debugSettings;
        private readonly Microsoft.Extensions.Logging.ILogger<LeaderboardService> _logger;
        private readonly IAnalyticsService _analyticsService;
        private readonly ISettingsService _settingsService;
        private readonly Repository.Interfaces.IAppConfigurationRepository _appConfigurationRepository;
        /// <summary>
        /// Replaced on every GetLeaderboard call. The previous source is cancelled first, so an
        /// older in-flight load stops at its next cancellation check.
        /// </summary>
        private CancellationTokenSource _leaderboardCancellationTokenSource;
        private GamesLeaderboardsItemViewModel _currentPlayer;
        private bool _isLoading;
        private bool _canLoadMore;
        /// <summary>
        /// One-slot gate held for a whole LoadLeaderboardAsync run, including its closing delay,
        /// and by OnUnitsChanged. Rescoring therefore never walks Leaderboard while a load is
        /// clearing or appending to it.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Period names accepted by ValidateArguments, compared case-sensitively. The interval
        /// filter offers only five of them: Today, ThisWeekMonday, ThisMonth, ThisYear and Ever.
        /// </summary>
        private static readonly string[] _allPeriods =
        {
            "Ever",
            "Today",
            "Yesterday",
            "Last7Days",
            "ThisWeekMonday",
            "LastWeekMonday",
            "ThisMonth",
            "LastMonth",
            "Last365Days",
            "ThisYear",
            "LastYear",
            "Custom"
        };

        /// <summary>
        /// Rows shown in the list. A fresh load clears and refills it, load-more appends to it, and
        /// MergeLeaderboardData keeps player ids unique against rows already present.
        /// </summary>
        public MvxObservableCollection<GamesLeaderboardsItemViewModel> Leaderboard { get; } =
            new MvxObservableCollection<GamesLeaderboardsItemViewModel>();

        public LeaderboardService(
            ISettingsService settingsService,
            IProfileService profileService,
            SyvaTro.AppCore.Services.Interfaces.IQuavitoEventService eventService,
            IGameService gameService,
            IDemoService demoService,
            IDebugSettingsService debugSettings,
            Microsoft.Extensions.Logging.ILogger<LeaderboardService> logger,
            IAnalyticsService analyticsService,
            ITabsNavigationState tabsNavigationState,
            Repository.Interfaces.IAppConfigurationRepository appConfigurationRepository)
        {
            _settingsService = settingsService;
            _profileService = profileService;
            _gameService = gameService;
            _demoService = demoService;
            _debugSettings = debugSettings;
            _logger = logger;
            _analyticsService = analyticsService;
            _tabsNavigationState = tabsNavigationState;
            _appConfigurationRepository = appConfigurationRepository;

            // Cloud API readiness and profile changes trigger loads and are delivered on the UI
            // thread. Units and language changes run on the publisher's thread.
            eventService.GetEvent<CloudApiInitializedEvent>()
                        .Subscribe(OnCloudApiInitialized,
                                   SyvaTro.AppCore.Models.EventService.ThreadOption.UIThread,
                                   keepSubscriberReferenceAlive: true);

            eventService.GetEvent<ProfileUpdatedEvent>()
                        .Subscribe(OnProfileUpdated,
                                   SyvaTro.AppCore.Models.EventService.ThreadOption.UIThread,
                                   keepSubscriberReferenceAlive: true);

            eventService.GetEvent<UnitsChangedEvent>()
                        .Subscribe(OnUnitsChanged,
                                   SyvaTro.AppCore.Models.EventService.ThreadOption.PublisherThread,
                                   keepSubscriberReferenceAlive: true);

            eventService.GetEvent<LanguageWillChangeEvent>()
                        .Subscribe(OnLanguageChangedEvent,
                                   SyvaTro.AppCore.Models.EventService.ThreadOption.PublisherThread,
                                   keepSubscriberReferenceAlive: true);
        }

        private void OnCloudApiInitialized()
        {
            // Skips while a load is running, so this event does not cancel and restart that load
            // through GetLeaderboard.
            if (IsLoading)
                return;

            GetLeaderboard();
        }

        private void OnLanguageChangedEvent()
        {
            // Titles and option texts are re-read from the resources. Each filter's Value must be
            // rewritten along with its options, because loads locate the chosen option by
            // comparing Value with option text.
            if (LocationFilterViewModel != null)
            {
                LocationFilterViewModel.Title = Resources.Strings.GamesLeaderboardsFilterLocation;
                var prevSelected = LocationFilterViewModel.Value;

                var globalLocationFilter =
                    LocationFilterViewModel.PossibleValues.FirstOrDefault();
                // Only the GLOBAL entry holds translated text; facility and site entries are
                // upper-cased server names and are left as they are.
                if (globalLocationFilter != null && globalLocationFilter.QueryValue == "GLOBAL")
                {
                    // Value is updated only if it currently shows the global text. Otherwise
                    // LoadLeaderboardAsync would find no option whose text equals the old Value,
                    // and First would throw.
                    if (prevSelected == globalLocationFilter.Value)
                    {
                        LocationFilterViewModel.Value = Resources.Strings.GamesLeaderboardsGlobal;
                    }
                    globalLocationFilter.Value = Resources.Strings.GamesLeaderboardsGlobal;
                }

                RaisePropertyChanged("LocationFilterViewModel.PossibleValues");
            }

            if (GameFilterViewModel != null)
            {
                GameFilterViewModel.Title = Resources.Strings.GamesLeaderboardsFilterGame;
                FilterValueViewModel selected = null;
                foreach (var v in GameFilterViewModel.PossibleValues)
                {
                    // Activity entries get their display name again from the type id. Entries for
                    // which NameFromId gives an empty name keep their current text.
                    var value = ActivityTypeId.NameFromId(v.QueryValue);
                    if (!string.IsNullOrEmpty(value))
                    {
                        v.Value = value.ToUpperInvariant();
                    }
                    // The Selected flag, not the old text, identifies the chosen option here,
                    // because the text is what is being changed.
                    if (v.Selected)
                    {
                        selected = v;
                    }
                }
                if (selected != null)
                {
                    GameFilterViewModel.Value = selected.Value;
                }
                RaisePropertyChanged("GameFilterViewModel.PossibleValues");
            }

            if (IntervalFilterViewModel != null)
            {
                IntervalFilterViewModel.Title = Resources.Strings.GamesLeaderboardsFilterInterval;
                FilterValueViewModel selected = null;
                foreach (var v in IntervalFilterViewModel.PossibleValues)
                {
                    // ValueRefresh re-reads the localised resource; every interval option gets one
                    // in GetIntervalsFilter.
                    v.Value = v.ValueRefresh();
                    if (v.Selected)
                    {
                        selected = v;
                    }
                }
                if (selected != null)
                {
                    IntervalFilterViewModel.Value = selected.Value;
                }
                RaisePropertyChanged("IntervalFilterViewModel.PossibleValues");
            }
        }

        private void OnUnitsChanged(UnitsChangedEventArgs args)
        {
            // Blocks synchronously on the semaphore. A units change therefore waits for any
            // running load, including its 250 ms closing delay, before recomputing displayed
            // scores from RawScore.
            _semaphore.Wait();

            try
            {
                foreach (var item in Leaderboard)
                {
                    UpdatePlayerScore(item);
                }
                // CurrentPlayer is not part of Leaderboard, so it is rescored separately. Its
                // change is raised explicitly because the reference itself does not change.
                UpdatePlayerScore(CurrentPlayer);
                RaisePropertyChanged(() => CurrentPlayer);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Derives the displayed score and unit from RawScore using the first game template whose
        /// GameType contains the row's activity id. Null rows and rows with no matching template
        /// are left untouched.
        /// </summary>
        private void UpdatePlayerScore(GamesLeaderboardsItemViewModel item)
        {
            if (item == null)
            {
                return;
            }

            string gameType = item.ActivityType;
            // Championship rows have no activity id of their own, so they borrow the bulls-eye
            // template prefix for scoring.
            if (item.ActivityType == "BullseyeChampionship")
            {
                gameType = "urn:syvatro:dr:bulls-eye:";
            }

            var template = _gameService.GameTemplates.FirstOrDefault(g => g.GameType.Contains(gameType));
            if (template == null)
            {
                return;
            }

            // Only the raw value is passed. The formatted number replaces PlayerScore while
            // RawScore is kept, so later units changes can rescore from it.
            int score = template.GetFormattedScore(null, item.RawScore);

            item.PlayerScore = score;
            item.PlayerScoreUnit = template.ScoreShortUnit;
        }

        /// <summary>
        /// Cancels the previous source before creating a new one, so each new request supersedes
        /// earlier ones that are still running.
        /// </summary>
        private CancellationTokenSource EnsureLeaderboardCancellationTokenSource()
        {
            if (_leaderboardCancellationTokenSource == null)
            {
                _leaderboardCancellationTokenSource = new CancellationTokenSource();
            }
            else
            {
                _leaderboardCancellationTokenSource.Cancel();
                _leaderboardCancellationTokenSource = new CancellationTokenSource();
            }
            return _leaderboardCancellationTokenSource;
        }

        public GamesLeaderboardFilterViewModel GameFilterViewModel { get; private set; }

        public GamesLeaderboardFilterViewModel LocationFilterViewModel { get; private set; }

        public GamesLeaderboardFilterViewModel IntervalFilterViewModel { get; private set; }

        public GamesLeaderboardsItemViewModel CurrentPlayer
        {
            get => _currentPlayer;
            set => SetProperty(ref _currentPlayer, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public bool CanLoadMore
        {
            get => _canLoadMore;
            set => SetProperty(ref _canLoadMore, value);
        }

        private void OnProfileUpdated()
        {
            Leaderboard.Clear();
            CurrentPlayer = null;

            if (GameFilterViewModel != null)
            {
                GameFilterViewModel.SelectValueCommand.Execute(GameFilterViewModel.PossibleValues.FirstOrDefault());
            }

            if (IntervalFilterViewModel != null)
            {
                IntervalFilterViewModel.SelectValueCommand.Execute(IntervalFilterViewModel.PossibleValues.FirstOrDefault());
            }

            GetLeaderboard(true);
        }

        private void GetLeaderboard(bool updateFilters = false, bool loadMore = false)
        {
            // Fire-and-forget: the load runs on the thread pool, and its failures are only logged
            // inside LoadLeaderboardAsync. The token is also passed to Task.Run, so a request
            // cancelled before it starts never runs.
            CancellationTokenSource cts = EnsureLeaderboardCancellationTokenSource();
            Task.Run(() => LoadLeaderboardAsync(updateFilters, loadMore, cts.Token), cts.Token);
        }

        /// <summary>
        /// Builds each filter on first use. When updateFilters is set, it moves the game and
        /// interval selections to match the most recent combination, and it rebuilds location
        /// options on every call. Any failure, cancellation included, is logged and swallowed, so
        /// the caller continues with whatever filters already exist.
        /// </summary>
        public async Task GetFilterValuesAsync(bool updateFilters = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                var combinations = await GetLeaderboardCombinations(cancellationToken).ConfigureAwait(false);

                var now = DateTime.Today;
                // lastTime defaults to today, which makes GetSelectedInterval choose Today when
                // there are no combinations.
                var lastTime = DateTime.Today;
                var lastSiteId = string.Empty;
                var lastFacilityId = string.Empty;

                // The combination with the latest LastTime supplies the date, site and facility to
                // preselect. Its time part is dropped so day counts compare whole dates.
                var lastSelectedCombination = combinations?.OrderByDescending(r => r.LastTime).FirstOrDefault();
                if (lastSelectedCombination != null)
                {
                    lastTime = lastSelectedCombination.LastTime.Date;
                    lastSiteId = lastSelectedCombination.Site?.Id;
                    lastFacilityId = lastSelectedCombination.Facility?.Id;
                }

                // Checked after the network call and before any filter is replaced, so a
                // superseded load leaves the filters alone.
                cancellationToken.ThrowIfCancellationRequested();

                if (GameFilterViewModel == null)
                {
                    GameFilterViewModel = GetGamesFilter(combinations);
                    await RaisePropertyChanged(() => GameFilterViewModel);
                }
                else if (GameFilterViewModel != null && updateFilters)
                {
                    // If no option matches the latest activity (for example, null when there are
                    // no combinations), SelectFromValue does nothing and the current game stays
                    // selected.
                    var lastActivity = combinations?.OrderByDescending(r => r.LastTime)
                                                    .FirstOrDefault()?.ActivityType;

                    SelectFromValue(GameFilterViewModel.PossibleValues.FirstOrDefault(v => v.QueryValue == lastActivity), GameFilterViewModel);
                }

                if (IntervalFilterViewModel == null)
                {
                    IntervalFilterViewModel = GetIntervalsFilter(lastTime);
                    await RaisePropertyChanged(() => IntervalFilterViewModel);
                }
                else if (IntervalFilterViewModel != null && updateFilters && lastTime < now)
                {
                    var selectedInterval = GetSelectedInterval(lastTime, now);
                    SelectFromValue(IntervalFilterViewModel.PossibleValues.FirstOrDefault(v => v.QueryValue == selectedInterval), IntervalFilterViewModel);
                }

                if (LocationFilterViewModel == null)
                {
                    LocationFilterViewModel = GetLocationFilter(combinations, lastFacilityId, lastSiteId);
                    await RaisePropertyChanged(() => LocationFilterViewModel);
                }
                else
                {
                    // Location options are rebuilt on every load, so facilities or sites from new
                    // combinations appear without recreating the filter.
                    UpdateLocationFilter(updateFilters, combinations, lastFacilityId, lastSiteId, LocationFilterViewModel);
                    await RaisePropertyChanged("LocationFilterViewModel.PossibleValues");
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Failed to load leaderboard filters");
            }
        }

        /// <summary>
        /// Makes option the only selected entry and copies its text into Value. A null option
        /// leaves the filter unchanged.
        /// </summary>
        private static void SelectFromValue(FilterValueViewModel option, GamesLeaderboardFilterViewModel viewModel)
        {
            if (option != null)
            {
                viewModel.Value = option.Value;
                foreach (var v in viewModel.PossibleValues)
                {
                    v.Selected = false;
                }

                option.Selected = true;
            }
        }

        /// <summary>
        /// Returns GLOBAL first, then one entry per distinct name across facilities and sites.
        /// QueryValue carries the id behind an f_ or s_ prefix, which LoadLeaderboardAsync later
        /// strips. With null combinations, only GLOBAL is returned.
        /// </summary>
        private static IEnumerable<FilterValueViewModel> GetAvailableLocations(
                                            IEnumerable<LeaderBoardCombination> combinations = null,
                                            string lastFacilityId = null,
                                            string lastSiteId = null)
        {
            List<FilterValueViewModel> locations = new List<FilterValueViewModel>()
            {
                new FilterValueViewModel()
                {
                    Value = Resources.Strings.GamesLeaderboardsGlobal,
                    QueryValue = "GLOBAL",
                    Selected = string.IsNullOrEmpty(lastFacilityId) && string.IsNullOrEmpty(lastSiteId)
                }
            };

            if (combinations != null)
            {
                var facilities = combinations.Where(f => f.Facility != null)
                                            .Select(c => c.Facility)
                                            .ToArray();
                var sites = combinations.Where(c => c.Site != null)
                                      .Select(c => c.Site)
                                      .ToArray();
                // Names are deduplicated across both lists, so a facility and a site sharing a
                // name produce a single entry.
                var allNames = facilities.Select(f => f.Name)
                                         .Concat(sites.Select(s => s.Name))
                                         .Distinct()
                                         .ToArray();

                for (int i = 0; i < allNames.Length; i++)
                {
                    string name = allNames[i];

                    // A facility takes precedence over a site with the same name, because continue
                    // skips the site lookup. Example: a facility named North with id 7 and a site
                    // also named North give one entry, NORTH, with QueryValue f_7.
                    if (facilities.Any())
                    {
                        var facility = facilities.FirstOrDefault(f => f.Name == name);
                        if (facility != null)
                        {
                            locations.Add(new FilterValueViewModel()
                            {
                                Value = name.ToUpperInvariant(),
                                QueryValue = $"f_{facility.Id}",
                                Selected = lastFacilityId == facility.Id
                            });
                            continue;
                        }
                    }

                    if (sites.Any())
                    {
                        var site = sites.FirstOrDefault(s => s.Name == name);
                        if (site != null)
                        {
                            locations.Add(new FilterValueViewModel()
                            {
                                Value = name.ToUpperInvariant(),
                                QueryValue = $"s_{site.Id}",
                                Selected = lastSiteId == site.Id
                            });
                        }
                    }
                }
            }

            return locations;
        }

        /// <summary>
        /// Without updateFilters, keeps the user's current location by matching its display text in
        /// the fresh list. With updateFilters, takes the entry that GetAvailableLocations marked
        /// from the latest combination. In both cases the options are then replaced by the fresh
        /// list.
        /// </summary>
        private static void UpdateLocationFilter(bool updateFilters,
                                                 IEnumerable<LeaderBoardCombination> combinations,
                                                 string lastFacilityId,
                                                 string lastSiteId,
                                                 GamesLeaderboardFilterViewModel viewModel)
        {
            var locationFilters = GetAvailableLocations(combinations, lastFacilityId, lastSiteId).ToArray();
            // Matches by text, because the rebuilt options are new objects and Selected flags on
            // the old ones are not carried over.
            var currentlySelected = viewModel.PossibleValues.FirstOrDefault(v => v.Value == viewModel.Value);
            if (currentlySelected != null && !updateFilters)
            {
                // If the previous location no longer appears, Value is left as it is and the fresh
                // list keeps the flags derived from the latest combination.
                var selectedLocation = locationFilters.FirstOrDefault(v => v.Value == currentlySelected.Value);

                if (selectedLocation != null)
                {
                    foreach (var location in locationFilters)
                        location.Selected = false;

                    selectedLocation.Selected = true;
                    viewModel.Value = selectedLocation.Value;
                }
            }
            else if (updateFilters)
            {
                var selected = locationFilters.FirstOrDefault(v => v.Selected);
                if (selected != null)
                {
                    viewModel.Value = selected.Value;
                }
            }

            viewModel.PossibleValues.Clear();
            viewModel.PossibleValues.AddRange(locationFilters);
        }

        /// <summary>
        /// The options are the championship entry followed by the two activity types. The selection
        /// is the current one if there is one, otherwise the latest combination's activity,
        /// otherwise the first activity type.
        /// </summary>
        private GamesLeaderboardFilterViewModel GetGamesFilter(IEnumerable<LeaderBoardCombination> combinations = null)
        {
            var availableActivities = new[]
            {
                ActivityTypeId.TypeIdWithRevision("urn:syvatro:dr:bulls-eye:"),
                ActivityTypeId.TypeIdWithRevision("urn:syvatro:dr:hit-it:")
            };

            // Resolves the current selection to its QueryValue, so the same game stays selected
            // when the filter is rebuilt.
            string selectedActivity = GameFilterViewModel?.Value != null ?
                                GameFilterViewModel.PossibleValues.FirstOrDefault(v => v.Value == GameFilterViewModel.Value)?.QueryValue :
                                null;
            var lastActivity = selectedActivity ?? combinations?.OrderByDescending(r => r.LastTime)
                                                                .FirstOrDefault()?.ActivityType ?? availableActivities.First();

            var possibleValues = new List<FilterValueViewModel>();
            AddBullseyeChampionship(possibleValues);

            possibleValues.AddRange(availableActivities.Select(type => new FilterValueViewModel()
            {
                Value = ActivityTypeId.NameFromId(type).ToUpperInvariant(),
                QueryValue = type,
                Selected = lastActivity == type
            }));

            // When the chosen activity is neither listed type id (for example, the championship or
            // some other activity from a combination), the first entry, the championship, is
            // selected, so First below always finds a selected entry.
            if (!availableActivities.Contains(lastActivity))
            {
                possibleValues.First().Selected = true;
            }

            var viewModel = new GamesLeaderboardFilterViewModel
            {
                Title = Resources.Strings.GamesLeaderboardsFilterGame
            };
            // Upper-cased again here; the activity names and the championship title are already
            // upper-cased when their entries are built.
            viewModel.Value = possibleValues.First(v => v.Selected).Value.ToUpperInvariant();
            viewModel.TestIdentifier = "Leaderboard_Game";
            viewModel.TableTestIdentifier = "Leaderboard_GamesFilterTable";
            viewModel.PossibleValues.AddRange(possibleValues);

            return viewModel;
        }

        /// <summary>
        /// The BullseyeChampionship query value is recognised by UpdatePlayerScore and
        /// GetDefinition, which choose a template and a definition for it differently from ordinary
        /// activity ids.
        /// </summary>
        private void AddBullseyeChampionship(ICollection<FilterValueViewModel> values)
        {
            values.Add(new FilterValueViewModel
            {
                Value = Resources.Strings.BullseyeChampionship_Leaderboard_Title.ToUpper(),
                QueryValue = "BullseyeChampionship"
            });
        }

        /// <summary>
        /// Maps the days since the last play to an interval. A lastTime 3 days before now gives
        /// ThisWeekMonday, 20 days gives ThisMonth, 45 gives ThisYear, and 400 gives Ever. A future
        /// lastTime gives a negative span and so Today.
        /// </summary>
        private static string GetSelectedInterval(DateTime lastTime, DateTime now)
        {
            var interval = now - lastTime;
            if (interval.TotalDays <= 1d) { return "Today"; }
            if (interval.TotalDays > 1d && interval.TotalDays <= 7d) { return "ThisWeekMonday"; }
            if (interval.TotalDays > 7d && interval.TotalDays <= 30d) { return "ThisMonth"; }
            if (interval.TotalDays > 30d && interval.TotalDays <= 365d) { return "ThisYear"; }

            return "Ever";
        }

        /// <summary>
        /// Exactly one of the five flags is set, because GetSelectedInterval returns only these
        /// five values, so First below finds an entry. The ValueRefresh closures let
        /// OnLanguageChangedEvent relabel the options later.
        /// </summary>
        private static GamesLeaderboardFilterViewModel GetIntervalsFilter(DateTime lastTime)
        {
            var now = DateTime.Today;
            var selected = GetSelectedInterval(lastTime, now);

            bool selectedDaily = selected == "Today";
            bool selectedWeekly = selected == "ThisWeekMonday";
            bool selectedMonthly = selected == "ThisMonth";
            bool selectedYearly = selected == "ThisYear";
            bool selectedAllTime = selected == "Ever";

            var possibleValues = new[]
            {
                new FilterValueViewModel
                {
                    Value = Resources.Strings.GamesLeaderboardsIntervalDaily,
                    Selected = selectedDaily,
                    QueryValue = "Today",
                    ValueRefresh = () => Resources.Strings.GamesLeaderboardsIntervalDaily
                },
                new FilterValueViewModel
                {
                    Value = Resources.Strings.GamesLeaderboardsIntervalThisWeek,
                    Selected = selectedWeekly,
                    QueryValue = "ThisWeekMonday",
                    ValueRefresh = () => Resources.Strings.GamesLeaderboardsIntervalThisWeek
                },
                new FilterValueViewModel
                {
                    Value = Resources.Strings.GamesLeaderboardsIntervalThisMonth,
                    Selected = selectedMonthly,
                    QueryValue = "ThisMonth",
                    ValueRefresh = () => Resources.Strings.GamesLeaderboardsIntervalThisMonth
                },
                new FilterValueViewModel
                {
                    Value = Resources.Strings.GamesLeaderboardsIntervalThisYear,
                    Selected = selectedYearly,
                    QueryValue = "ThisYear",
                    ValueRefresh = () => Resources.Strings.GamesLeaderboardsIntervalThisYear
                },
                new FilterValueViewModel
                {
                    Value = Resources.Strings.GamesLeaderboardsIntervalAllTime,
                    Selected = selectedAllTime,
                    QueryValue = "Ever",
                    ValueRefresh = () => Resources.Strings.GamesLeaderboardsIntervalAllTime
                },
            };
            var viewModel = new GamesLeaderboardFilterViewModel
            {
                Title = Resources.Strings.GamesLeaderboardsFilterInterval
            };
            viewModel.Value = possibleValues.First(i => i.Selected).Value;
            viewModel.TestIdentifier = "Leaderboard_Interval";
            viewModel.TableTestIdentifier = "Leaderboard_IntervalFilterTable";
            viewModel.PossibleValues.AddRange(possibleValues);

            return viewModel;
        }

        /// <summary>
        /// Value takes the text of the entry that GetAvailableLocations marked as selected; First
        /// requires that exactly such an entry exists.
        /// </summary>
        private GamesLeaderboardFilterViewModel GetLocationFilter(IEnumerable<LeaderBoardCombination> combinations = null,
                                                                  string lastFacilityId = null,
                                                                  string lastSiteId = null)
        {
            var locationFilters = GetAvailableLocations(combinations, lastFacilityId, lastSiteId);
            var viewModel = new GamesLeaderboardFilterViewModel
            {
                Title = Resources.Strings.GamesLeaderboardsFilterLocation
            };
            viewModel.Value = locationFilters.First(i => i.Selected).Value;
            viewModel.TestIdentifier = "Leaderboard_Location";
            viewModel.TableTestIdentifier = "Leaderboard_LocationFilterTable";
            viewModel.PossibleValues.AddRange(locationFilters);

            return viewModel;
        }

        /// <summary>
        /// Runs one load end to end under the semaphore. It refreshes the filters, turns the three
        /// selected options into query arguments, fetches a page, then replaces or extends
        /// Leaderboard and updates CurrentPlayer. Every exception, cancellation included, is logged
        /// rather than rethrown.
        /// </summary>
        public async Task LoadLeaderboardAsync(bool updateFilters = false, bool loadMore = false, CancellationToken cancellationToken = default)
        {
            bool semaphoreAcquired = false;
            try
            {
                await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
                // semaphoreAcquired guards the release in finally, because a cancelled wait throws
                // without taking the slot.
                semaphoreAcquired = true;

                IsLoading = true;

                await GetFilterValuesAsync(updateFilters, cancellationToken).ConfigureAwait(false);

                _tabsNavigationState.IsFromBullsEyeChampionship = false;

                // The chosen options are found by comparing each filter's Value with option text.
                // If Value matches no option, First throws and the catch below abandons the load.
                var facilityOrSite = LocationFilterViewModel.PossibleValues.First(p => p.Value == LocationFilterViewModel.Value);

                string? facilityId = null;
                string? siteId = null;

                // The prefixes come from GetAvailableLocations: f_42 gives facilityId 42 and s_42
                // gives siteId 42. GLOBAL leaves both null, so no location restriction is sent.
                if (facilityOrSite.QueryValue != "GLOBAL")
                {
                    if (facilityOrSite.QueryValue.StartsWith("f_", StringComparison.Ordinal))
                    {
                        facilityId = facilityOrSite.QueryValue.Substring(2);
                    }
                    else
                    {
                        siteId = facilityOrSite.QueryValue.Substring(2);
                    }
                }

                var interval = IntervalFilterViewModel.PossibleValues.First(p => p.Value == IntervalFilterViewModel.Value).QueryValue;
                var activityType = GameFilterViewModel.PossibleValues.First(g => g.Value == GameFilterViewModel.Value).QueryValue;

                long? skip = null;
                long? take = null;
                // Load-more needs at least one loaded row, because Max over an empty Leaderboard
                // throws and the load ends in the catch.
                if (loadMore)
                {
                    skip = Leaderboard.Max(i => i.PlayerPosition) - 1;
                    if (skip < 0)
                    {
                        skip = 0;
                    }

                    GamesLeaderboardsItemViewModel item = null;
                    // Positions can repeat or have gaps when players tie, so this walks down until
                    // it finds a loaded row whose position equals skip, or skip drops below zero.
                    while (item == null && skip >= 0)
                    {
                        item = Leaderboard.LastOrDefault(i => i.PlayerPosition == skip);
                        if (item == null)
                        {
                            skip -= 1;
                        }
                    }

                    // Example with rows at positions 1 to 50: Max is 50, skip starts at 49, and
                    // the row at 49 is found. loadAfterItemsCount is 50 - 49 = 1, so take becomes
                    // 51 and skip becomes 50.
                    var loadFromTop = 50;
                    var loadedItemsCount = Leaderboard.Count;
                    var loadAfterItemsCount = loadedItemsCount - skip;

                    take = loadFromTop + loadAfterItemsCount;
                    skip = skip + 1;

                    _logger.LogDebug($"Loading more. Take '{take}' | Skip '{skip}'");
                }
                var leaderboardResult = await GetLeaderboardAsync(activityType, facilityId, siteId, interval, skip, take, cancellationToken).ConfigureAwait(false);

                // No result list means nothing to show, so both the rows and CurrentPlayer are
                // cleared, on load-more as well.
                if (leaderboardResult.Results == null)
                {
                    CurrentPlayer = null;
                    Leaderboard.Clear();
                    return;
                }

                // A full page implies more rows may exist: with Take 51, 51 results set
                // CanLoadMore and 30 results clear it. A Take of 0 makes this true for any count.
                CanLoadMore = leaderboardResult.Take <= leaderboardResult.Results.Count;
                _logger.LogDebug($"CanLoadMore: {CanLoadMore}. Result Take '{leaderboardResult.Take}'. Result Count '{leaderboardResult.Results.Count}'");

                // Checked before Leaderboard is touched, so a superseded load changes no visible
                // rows.
                cancellationToken.ThrowIfCancellationRequested();

                var newItems = leaderboardResult.Results;

                cancellationToken.ThrowIfCancellationRequested();

                // Only a fresh load, not load-more, replaces the rows and current player and is
                // reported to analytics, keyed by the three query values.
                if (!loadMore)
                {
                    var data = new Dictionary<string, string>(3)
                    {
                        { "Location", facilityOrSite.QueryValue },
                        { "Kind",     activityType },
                        { "Interval", interval }
                    };

                    Leaderboard.Clear();
                    CurrentPlayer = null;

                    _analyticsService.TrackEvent("Load Leaderboard", data);
                }

                // After a fresh load the list is empty, so every row is added; on load-more, rows
                // whose players are already shown are skipped.
                MergeLeaderboardData(newItems);

                // A fresh load always adopts the new current player, since CurrentPlayer was set
                // to null above. On load-more the existing object is kept, and only its label may
                // gain a T prefix.
                GamesLeaderboardsItemViewModel? newCurrentPlayer = leaderboardResult.Me;
                if (newCurrentPlayer != null)
                {
                    if (CurrentPlayer == null)
                    {
                        CurrentPlayer = newCurrentPlayer;
                    }
                    else if (CurrentPlayer != null && CurrentPlayer.PlayerId == newCurrentPlayer.PlayerId)
                    {
                        // Example: a stored label 5 and a new label T5 for the same player turn
                        // the stored label into T5. A change in the other direction is not
                        // applied.
                        bool oldIsTee = CurrentPlayer.PlayerNumber.StartsWith("T", StringComparison.OrdinalIgnoreCase);
                        bool newIsTee = newCurrentPlayer.PlayerNumber.StartsWith("T", StringComparison.OrdinalIgnoreCase);
                        if (!oldIsTee && newIsTee)
                        {
                            CurrentPlayer.PlayerNumber = $"T{CurrentPlayer.PlayerNumber}";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Failed to load leaderboard");
            }
            finally
            {
                // Runs while the semaphore is still held, so IsLoading stays true and the next
                // load or units change waits at least 250 ms after this one.
                await Task.Delay(250).ConfigureAwait(false);

                IsLoading = false;
                if (semaphoreAcquired)
                {
                    _semaphore.Release();
                }
            }
        }

        /// <summary>
        /// Appends only rows whose PlayerId is not already shown, checking against a snapshot of
        /// the current rows. Duplicates inside newItems itself are not filtered.
        /// </summary>
        private void MergeLeaderboardData(IImmutableList<GamesLeaderboardsItemViewModel> newItems)
        {
            var leaderboard = Leaderboard.ToArray();
            var filteredNewItems = newItems.Where(i => leaderboard.All(x => x.PlayerId != i.PlayerId)).ToArray();

            Leaderboard.AddRange(filteredNewItems);
        }

        /// <summary>
        /// Demo mode uses the demo profile's Sub; otherwise the signed-in profile's Id, which is
        /// null when no profile is loaded.
        /// </summary>
        private string PlayerId => _demoService.Enabled
                                        ? _demoService.Profile.Sub
                                        : _profileService.Profile?.Id;

        private ICloudClient CloudApi => _profileService.CloudApi;

        /// <summary>
        /// Finds the leaderboard definition for the activity, queries one page, and maps the rows
        /// and the current player's record to view models with formatted scores. Argument errors
        /// from ValidateArguments reach the caller; any other failure is logged and default is
        /// returned. Each call makes two server requests through DefaultRetryPolicy.
        /// </summary>
        public async Task<LeaderboardResult> GetLeaderboardAsync(string activityType = null,
                                                                 string facilityId = null,
                                                                 string siteId = null,
                                                                 string period = "Ever",
                                                                 long? fromPosition = null,
                                                                 long? take = null,
                                                                 CancellationToken cancellationToken = default)
        {
            ValidateArguments(facilityId, siteId, period);

            try
            {
                // Definitions are fetched again on every call, and entries without a Definition
                // body are ignored.
                var def = await DefaultRetryPolicy.ExecuteAsync(
                                ct => CloudApi.LeaderboardApi.GetLeaderBoardsDefinitions(ct), cancellationToken).ConfigureAwait(false);

                var nonEmptyDefinitions = def.Definitions.Where(d => d.Definition != null);
                if (nonEmptyDefinitions == null)
                {
                    throw new Exception("Couldn't get leaderboard definitions from server");
                }

                // Throws InvalidOperationException when nothing matches, which the first catch
                // below reports to Crashes as well as logging.
                var definition = GetDefinition(nonEmptyDefinitions, activityType);

                var query = new LeaderBoardQuery
                {
                    PlayerId = PlayerId,
                    Period = period,
                    DefinitionId = definition.Id
                };

                // Position and count arrive as long but are cast to int for the query.
                if (fromPosition.HasValue)
                    query.Skip = (int)fromPosition;
                if (take.HasValue)
                    query.Take = (int)take;

                if (facilityId != null)
                    query.FacilityIds = new[] { facilityId };
                if (siteId != null)
                    query.SiteIds = new[] { siteId };

                _logger.LogTrace("Loading leaderboard with Query: {@Query}. For ActivityType: {ActivityType}", query, activityType);
                var leaderBoard = await DefaultRetryPolicy.ExecuteAsync(
                                               ct => CloudApi.LeaderboardApi.GetLeaderBoardAsync(query, default, ct),
                                              cancellationToken).ConfigureAwait(false);

                if (leaderBoard == null)
                    return default;

                var leaderBoardItems = new List<GamesLeaderboardsItemViewModel>();
                // The first sort key decides which value column holds the score: a key containing
                // 1 selects Value1, otherwise Value2.
                var sortBy = leaderBoard.Query.SortBy.First().Value;

                var currentPlayer = leaderBoard.Me;
                string playerId = PlayerId;
                foreach (Value item in leaderBoard.Results)
                {
                    var vm = new GamesLeaderboardsItemViewModel
                    {
                        ActivityType = activityType,
                        PlayerName = item.Player.Name.ToUpperInvariant(),
                        PlayerNumber = item.PositionLabel,
                        PlayerId = item.Player.Id,
                        PlayerPosition = item.Position
                    };

                    // In debug mode each row gets a per-player asset address, otherwise a fixed
                    // placeholder; the player's own row is overridden just below.
                    vm.PlayerPictureUrl = _debugSettings.IsDebugEnabled ?
                                                "https://assets.example/assets/" + item.Player.Id + "_profile_picture" :
                                                "https://no-image";

                    // Marks the player's own row and copies its label onto the separate Me record,
                    // so CurrentPlayer shows the same position text as the list.
                    if (playerId != null && vm.PlayerId == playerId)
                    {
                        vm.PlayerPictureUrl = _demoService.Enabled ? _demoService.Profile.PictureUrl : _profileService.Profile.PicturePath;
                        vm.IsMe = true;
                        currentPlayer.PositionLabel = vm.PlayerNumber;
                    }

                    // Casting to int truncates any fractional part of the score.
                    if (sortBy.Contains("1"))
                        vm.RawScore = (int) item.Value1;
                    else
                        vm.RawScore = (int) item.Value2;

                    UpdatePlayerScore(vm);

                    leaderBoardItems.Add(vm);
                }

                // The Me record is built separately from the rows: its PlayerId comes from the
                // record's own Id, and its picture comes from the profile.
                var mePlayer = currentPlayer == null ? null : new GamesLeaderboardsItemViewModel
                {
                    ActivityType = activityType,
                    PlayerName = currentPlayer.Player.Name.ToUpperInvariant(),
                    PlayerNumber = currentPlayer.PositionLabel,
                    RawScore = GetRawScore(sortBy, currentPlayer),
                    PlayerPictureUrl = GetProfilePicturePath(),
                    PlayerId = currentPlayer.Id
                };

                UpdatePlayerScore(mePlayer);

                // Take is the page size from the server's echoed query, or 0 when it is absent;
                // LoadLeaderboardAsync compares it with the row count to set CanLoadMore.
                return new LeaderboardResult(leaderBoardItems.ToImmutableList(), mePlayer, leaderBoard.Query.Take ?? 0);
            }
            catch (InvalidOperationException ex)
            {
                Crashes.TrackError(ex);
                _logger.LogCritical(ex, "Failed to load leaderboard items");
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Failed to load leaderboard items");
            }

            return default;
        }

        /// <summary>
        /// Applies the same column choice as the per-row mapping, here to the Me record.
        /// </summary>
        private static int GetRawScore(string sortBy, Value me)
        {
            return (int)(sortBy.Contains("1") ? me.Value1 : me.Value2);
        }

        /// <summary>
        /// In demo mode the demo profile's picture URL is used; otherwise the signed-in profile's
        /// picture path.
        /// </summary>
        private string GetProfilePicturePath()
        {
            if (!_demoService.Enabled)
            {
                return _profileService.Profile.PicturePath;
            }
            return _demoService.Profile.PictureUrl;
        }

        /// <summary>
        /// The championship is found by a tag id prefix rather than an activity id, while ordinary
        /// activities need their id in the definition's ActivityIds. When several definitions
        /// qualify, the first match wins.
        /// </summary>
        private LeaderBoardDefinition GetDefinition(IEnumerable<LeaderBoardDefinition> nonEmptyDefinitions,
                                                    string activityType)
        {
            LeaderBoardDefinition definition;
            if (activityType == "BullseyeChampionship")
            {
                definition = nonEmptyDefinitions.Where(def => def.Definition.TagIds != null)
                                                .FirstOrDefault(def => def.Definition.TagIds.Any(
                                                    tag => tag.StartsWith("urn:syvatro:dr:bulls-eye-championship:")));
            }
            else
            {
                definition = nonEmptyDefinitions.FirstOrDefault(d => d.Definition.ActivityIds?.Contains(activityType) ?? false);
            }

            if (definition == null)
            {
                throw new InvalidOperationException($"No leaderboard definitions found for activity type {activityType} on {_settingsService.CloudAPIBaseUrl}");
            }

            return definition;
        }

        private static void ValidateArguments(string? facilityId, string? siteId, string period)
        {
            // A location is either a facility or a site, never both; both null means a global
            // leaderboard.
            if (facilityId != null && siteId != null)
            {
                throw new ArgumentException("Both siteId and facilityId cannot be defined at the same time");
            }

            // The period check is a case-sensitive match against _allPeriods.
            if (!_allPeriods.Contains(period))
            {
                throw new ArgumentException("period needs to be one of the values in LeaderBoardQueryPeriods");
            }
        }

        /// <summary>
        /// Never returns null. Temporary accounts and clients without a login get an empty array
        /// without a server call, and a null, empty or failed response also yields an empty array.
        /// Cancellation is caught here as well, and GetFilterValuesAsync then notices it through
        /// its own token check.
        /// </summary>
        public async Task<IEnumerable<LeaderBoardCombination>> GetLeaderboardCombinations(CancellationToken cancellationToken)
        {
            if (_settingsService.TemporaryAccount || CloudApi?.Login == null)
            {
                return Array.Empty<LeaderBoardCombination>();
            }

            try
            {
                var combinations = await DefaultRetryPolicy.ExecuteAsync(
                    ct => CloudApi.LeaderboardApi.GetLeaderBoardCombinationsAsync(default, ct), cancellationToken).ConfigureAwait(false);

                if (combinations != null && combinations.Any())
                {
                    return combinations;
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Failed to load leaderboard combinations");
            }

            return Array.Empty<LeaderBoardCombination>();
        }
    }
}
