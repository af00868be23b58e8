/*
 * Loads a player's profile statistics and publishes them as five stat models plus a friends
 * stream. RefreshData disposes any earlier fetch, then either emits empty demo data or reads the
 * profile's stats from the cache and GraphQL API. FireData then pushes a freshly computed model
 * into each BehaviorSubject. The subjects feed the per-stat view models and the combined
 * HasPlayedVG flag. A login change drops the cached API client, clears the models and refetches,
 * so the models always follow the current login.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Microsoft.Extensions.Logging;
using ReactiveUI;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Gql;
using SyvaTro.Api.Range.Gql.Models;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using SyvaTro.DrivingRangeApp.Models.Player;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Player.ProfileStats;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class StatsRepo : IStatsRepo,
        IDataModel<FairwaysStatsModel>,
        IDataModel<RoundScoresStatsModel>,
        IDataModel<DrivesStatsModel>,
        IDataModel<GreensInRegulationStatsModel>,
        IDataModel<ParScoresStatsModel>
    {
        private readonly ILogger<StatsRepo> _logger;
        private readonly ISettingsService _settingsService;
        private readonly IProfileService _profileService;
        private readonly IDemoService _demoService;
        private readonly IQuavitoEventService _eventService;
        private readonly IPropertyInfoService _propertyInfoService;
        private readonly IUnitSystemInfoService _unitSystemInfoService;
        private readonly IFriendsConsentsRepository _friendsConsentsRepository;
        private readonly GraphQLApiFactory.Create _graphQlApiFactory;
        /// <summary>
        /// Holds a lazy iterator, not a list, so every enumeration of ItemViewModels builds new
        /// StatsViewModel instances.
        /// </summary>
        private readonly IEnumerable<IStatsViewModel<BaseStatsModel>> _itemsViewModels;
        /// <summary>
        /// Created on first use by EnsureGraphQLApi and reset to null on login change, so the next
        /// refresh builds a client for the new login.
        /// </summary>
        private IGraphQLApi? _graphQLApi;
        private readonly ICache _cache;
        /// <summary>
        /// Each stat has a BehaviorSubject seeded with its Empty model, so a late subscriber gets
        /// the latest value at once.
        /// </summary>
        private readonly BehaviorSubject<FairwaysStatsModel> _fairwaysModel;
        private readonly BehaviorSubject<RoundScoresStatsModel> _roundScores;
        private readonly BehaviorSubject<DrivesStatsModel> _driveStats;
        private readonly BehaviorSubject<GreensInRegulationStatsModel> _greensInRegStats;
        private readonly BehaviorSubject<ParScoresStatsModel> _parScoresStats;
        /// <summary>
        /// A plain Subject keeps no value, so a subscriber only sees friends published after it
        /// subscribes; ClearData never resets it.
        /// </summary>
        private readonly ISubject<ProfileFriends> _profileFriends;
        /// <summary>
        /// Holds the current fetch subscription; RefreshData clears it first so an older fetch
        /// cannot push data after a newer one starts.
        /// </summary>
        private readonly CompositeDisposable _garbage = new CompositeDisposable();
        private readonly ISubject<bool> _hasPlayedVg = new BehaviorSubject<bool>(false);

        IObservable<FairwaysStatsModel> IDataModel<FairwaysStatsModel>.Model => _fairwaysModel;

        IObservable<RoundScoresStatsModel> IDataModel<RoundScoresStatsModel>.Model => _roundScores;

        IObservable<DrivesStatsModel> IDataModel<DrivesStatsModel>.Model => _driveStats;

        IObservable<GreensInRegulationStatsModel> IDataModel<GreensInRegulationStatsModel>.Model => _greensInRegStats;

        IObservable<ParScoresStatsModel> IDataModel<ParScoresStatsModel>.Model => _parScoresStats;

        public ISubject<bool> HasPlayedVG => _hasPlayedVg;

        public IEnumerable<IStatsViewModel<INotifyPropertyChanged>> ItemViewModels => _itemsViewModels;

        public IObservable<ProfileFriends> FriendsObservable()
        {
            return _profileFriends.AsObservable();
        }

        public StatsRepo(
            ILogger<StatsRepo> logger,
            IQuavitoEventService eventService,
            IPropertyInfoService propertyInfoService,
            ISettingsService settingsService,
            IProfileService profileService,
            IDemoService demoService,
            IUnitSystemInfoService unitSystemInfoService,
            ICache cache,
            IFriendsConsentsRepository friendsConsentsRepository,
            GraphQLApiFactory.Create graphQlApiFactory)
        {
            _logger = logger;
            _settingsService = settingsService;
            _profileService = profileService;
            _graphQlApiFactory = graphQlApiFactory;
            _unitSystemInfoService = unitSystemInfoService;
            _friendsConsentsRepository = friendsConsentsRepository;

            _demoService = demoService;
            _eventService = eventService;
            _propertyInfoService = propertyInfoService;
            _cache = cache;

            eventService.GetEvent<LoginChangedEvent>().Subscribe(OnLoginChanged, true);

            _fairwaysModel = new BehaviorSubject<FairwaysStatsModel>(FairwaysStatsModel.Empty);
            _driveStats = new BehaviorSubject<DrivesStatsModel>(DrivesStatsModel.Empty);
            _greensInRegStats = new BehaviorSubject<GreensInRegulationStatsModel>(GreensInRegulationStatsModel.Empty);
            _parScoresStats = new BehaviorSubject<ParScoresStatsModel>(ParScoresStatsModel.Empty);
            _roundScores = new BehaviorSubject<RoundScoresStatsModel>(RoundScoresStatsModel.Empty);
            _profileFriends = new Subject<ProfileFriends>();
            _itemsViewModels = CreateItemsViewModels();

            // This must run after all five subjects exist. CombineLatest reads every subject, and
            // each already has a seed value, so the flag gets a value right away.
            ObserveAnyStatHasData().Subscribe(_hasPlayedVg);
        }

        private IObservable<bool> ObserveAnyStatHasData()
        {
            // The flag is true as soon as any one model is non-empty. DistinctUntilChanged stops
            // repeated equal values from reaching HasPlayedVG.
            return _roundScores
                .CombineLatest(_fairwaysModel, _driveStats, _greensInRegStats, _parScoresStats,
                    (rounds, fairways, drive, greens ,par) => !rounds.IsEmpty || !fairways.IsEmpty || !drive.IsEmpty || !greens.IsEmpty || !par.IsEmpty)
                .DistinctUntilChanged();
        }

        private IEnumerable<IStatsViewModel<BaseStatsModel>> CreateItemsViewModels()
        {
            yield return new StatsViewModel<FairwaysStatsModel>(_eventService, _fairwaysModel);
            yield return new StatsViewModel<DrivesStatsModel>(_eventService, _driveStats);
            yield return new StatsViewModel<GreensInRegulationStatsModel>(_eventService, _greensInRegStats);
            yield return new StatsViewModel<ParScoresStatsModel>(_eventService, _parScoresStats);
            yield return new StatsViewModel<RoundScoresStatsModel>(_eventService, _roundScores);
        }

        public void RefreshData()
        {
            // Clearing disposes the previous cache subscription even when the method returns early
            // in demo mode or with no profile.
            _garbage.Clear();
            
            if (_demoService.Enabled)
            {
                GetDemoData();
                return;
            }

            if (_profileService.Profile == null)
            {
                // With no profile, the models keep whatever they last held.
                return;
            }

            var api = EnsureGraphQLApi();
            // The key includes the profile id, so each profile's stats are cached separately.
            var key = $"ProfileStats{_profileService.Profile.Id}";
            // Every value the cache observable emits goes through FireData on the main thread, so
            // the subjects and their view models update on the UI scheduler. An error is only
            // logged and ends this subscription until the next RefreshData.
            _cache.GetAndFetchLatest(
                    key,
                    () => api.GetProfileStats(null, default))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(
                    FireData,
                    ex => _logger.LogError(ex, "Failed to update profile stats"))
                .DisposeWith(_garbage);
        }

        private void FireData(ProfileStats stats)
        {
            // Both Stat and Scorecards must be present; otherwise the five models are emptied,
            // while friends and consents are left as they were.
            if (stats?.Stat != null && stats?.Scorecards != null)
            {
                // Round scores are pushed first, but CombineLatest re-evaluates HasPlayedVG after
                // each of these five pushes.
                _roundScores.OnNext(GetRoundScoresModels(stats));
                _fairwaysModel.OnNext(GetFairwaysModel(stats));
                _driveStats.OnNext(GetDrivesStats(stats));
                _greensInRegStats.OnNext(GetGreensInRegulationStats(stats));
                _parScoresStats.OnNext(GetParScoresStats(stats));
                _profileFriends.OnNext(stats.Friends);
                _friendsConsentsRepository.UpdateConsentsValues(stats.FriendsConsents);
            }
            else
            {
                ClearData();
            }
        }
        

        private IGraphQLApi EnsureGraphQLApi()
        {
            if (_graphQLApi == null)
            {
                // The factory gets lambdas, so the login and URL are read when the client uses
                // them. A null base URL yields just "graphql".
                _graphQLApi = _graphQlApiFactory(() => _profileService.CloudApi!.Login, () => _settingsService.CloudAPIBaseUrl?.ToString() + "graphql");
            }

            return _graphQLApi;
        }

        private RoundScoresStatsModel GetRoundScoresModels(ProfileStats stats)
        {
            // Scorecards are reversed before use, and the last five of the reversed array are
            // averaged. For example, with [80,82,84,86,88,90], latestAverage is 84 (the mean of
            // 88 down to 80), the overall average is 85, and trend is -1. With fewer than five cards,
            // trend stays 0.
            if (stats.Scorecards.Length != 0)
            {
                var grossScores = stats.Scorecards.Select(s => (float)s.GrossScore).Reverse().ToArray();
                var latestAverage = grossScores.TakeLast(5).Average();
                var trend = 0f;
                if (grossScores.Length >= 5)
                {
                    trend = latestAverage - grossScores.Average();
                }

                return new RoundScoresStatsModel(grossScores, latestAverage, trend, false);
            }

            return RoundScoresStatsModel.Empty;
        }

        private FairwaysStatsModel GetFairwaysModel(ProfileStats stats)
        {
            // Left, fairway and right hits are summed over all entries. Entries where all three
            // are zero would add nothing anyway.
            long left = 0;
            long fairway = 0;
            long right = 0;
            foreach (var metrics in stats.Stat)
            {
                if (metrics.Stat.FairwayHitFairway != 0 || metrics.Stat.FairwayHitLeft != 0 || metrics.Stat.FairwayHitRight != 0)
                {
                    left += metrics.Stat.FairwayHitLeft;
                    fairway += metrics.Stat.FairwayHitFairway;
                    right += metrics.Stat.FairwayHitRight;
                }
            }

            var count = left + fairway + right;
            if (count > 0)
            {
                // Shares are rounded to two places. For example, left 2, fairway 5 and right 3
                // give a count of 10, fairwayNum 0.5 and leftNum 0.2. The right share is not
                // passed to the model.
                var fairwayNum = MathF.Round((float)fairway / count, 2, MidpointRounding.AwayFromZero);
                var leftNum = MathF.Round((float)left / count, 2, MidpointRounding.AwayFromZero);
                return new FairwaysStatsModel(fairwayNum, leftNum, false);
            }

            return FairwaysStatsModel.Empty;
        }

        private DrivesStatsModel GetDrivesStats(ProfileStats stats)
        {
            // UnitText is static, so setting it here changes the unit label for every
            // DrivesStatsModel.
            DrivesStatsModel.UnitText = _propertyInfoService.GetMeasurementPropertyFormatInfo("CarryActual").ShortUnit;
            int cnt = 0;
            double averageValue = 0;
            foreach (var metrics in stats.Stat)
            {
                // Only positive drive averages count. A missing or zero average does not lower the
                // mean.
                if (metrics.Stat.DriveAverage.HasValue && metrics.Stat.DriveAverage.Value > 0)
                {
                    averageValue += metrics.Stat.DriveAverage.Value;
                    cnt++;
                }
            }

            if (cnt > 0)
            {
                // The maximum is taken over all entries, with a null DriveMax counted as 0, not
                // just over the entries counted above.
                double maxValue = stats.Stat.Max(s => s.Stat.DriveMax ?? 0);
                // The summed meters are converted first and divided by cnt after. For example, 200
                // and 220 give 420 meters converted, then divided by 2.
                double averageConvert = _unitSystemInfoService.ConvertMetersToCurrentUnit(averageValue);
                double maxConvert = _unitSystemInfoService.ConvertMetersToCurrentUnit(maxValue);
                return new DrivesStatsModel((float)averageConvert / cnt, (float)maxConvert, false);
            }

            return DrivesStatsModel.Empty;
        }

        private GreensInRegulationStatsModel GetGreensInRegulationStats(ProfileStats stats)
        {
            int cnt = 0;
            double totalValue = 0;
            foreach (var metrics in stats.Stat)
            {
                if (metrics.Stat.GreenInRegulation.HasValue)
                {
                    totalValue += metrics.Stat.GreenInRegulation.Value;
                    cnt++;
                }
            }

            if (cnt > 0)
            {
                // Each counted entry is divided by 18 holes. For example, entries of 9 and 12 give
                // 21 / 36, about 0.58.
                return new GreensInRegulationStatsModel((float) totalValue / (cnt * 18), false);
            }

            return GreensInRegulationStatsModel.Empty;
        }

        private ParScoresStatsModel GetParScoresStats(ProfileStats stats)
        {
            int cntPar3 = 0;
            double totalPar3Value = 0;
            
            int cntPar4 = 0;
            double totalPar4Value = 0;    
            
            int cntPar5 = 0;
            double totalPar5Value = 0;
            // Each par type is averaged per entry first, then across entries, so entries are not
            // weighted by hole count.
            foreach (var metrics in stats.Stat)
            {
                if (metrics.Par3Count > 0)
                {
                    // For example, one entry with 12 over 4 par 3s (3.0) and another with 7 over 2
                    // (3.5) average to 3.25, where pooling would give 19/6.
                    totalPar3Value += (double)metrics.Par3GrossScore / metrics.Par3Count;
                    cntPar3++;
                }

                if (metrics.Par4Count > 0)
                {
                    totalPar4Value += (double)metrics.Par4GrossScore / metrics.Par4Count;
                    cntPar4++;
                }

                if (metrics.Par5Count > 0)
                {
                    totalPar5Value += (double) metrics.Par5GrossScore / metrics.Par5Count;
                    cntPar5++;
                }
            }

            // A par type with no holes in any entry stays 0 in the model, while the other types
            // still report their averages.
            var par3Avg = 0f;
            var par4Avg = 0f;
            var par5Avg = 0f;
            if (cntPar3 > 0)
            {
                par3Avg = (float) totalPar3Value / cntPar3;
            }

            if (cntPar4 > 0)
            {
                par4Avg = (float) totalPar4Value / cntPar4;
            }

            if (cntPar5 > 0)
            {
                par5Avg = (float) totalPar5Value / cntPar5;
            }

            // The Empty model is returned only when no entry has any par 3, par 4 or par 5 holes.
            if (cntPar3 > 0 || cntPar4 > 0 || cntPar5 > 0)
            {
                return new ParScoresStatsModel(par3Avg, par4Avg, par5Avg, false);
            }
            
            return ParScoresStatsModel.Empty;
        }

        private void OnLoginChanged()
        {
            // The client is dropped before refreshing, so EnsureGraphQLApi builds a new one
            // instead of reusing the old login's client.
            _graphQLApi = null;
            // The models are emptied first, so the old user's stats are not shown while the new
            // fetch is running or when there is no profile.
            ClearData();
            RefreshData();
        }

        public void ClearData()
        {
            // Only the five stat models are reset. The friends stream and the consents repository
            // keep their last values.
            _greensInRegStats.OnNext(GreensInRegulationStatsModel.Empty);
            _fairwaysModel.OnNext(FairwaysStatsModel.Empty);
            _driveStats.OnNext(DrivesStatsModel.Empty);
            _roundScores.OnNext(RoundScoresStatsModel.Empty);
            _parScoresStats.OnNext(ParScoresStatsModel.Empty);
        }

        private void GetDemoData()
        {
            // Demo mode publishes an Empty model for all five stats, so HasPlayedVG drops back to
            // its empty-data value.
            _driveStats.OnNext(DrivesStatsModel.Empty);
            _greensInRegStats.OnNext(GreensInRegulationStatsModel.Empty);
            _fairwaysModel.OnNext(FairwaysStatsModel.Empty);
            _roundScores.OnNext(RoundScoresStatsModel.Empty);
            _parScoresStats.OnNext(ParScoresStatsModel.Empty);
        }
    }
}
