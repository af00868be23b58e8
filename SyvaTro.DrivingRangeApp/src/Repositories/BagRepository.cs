/*
 * Keeps a cached copy of the player's club bag, fetched from the cloud equipment API and merged
 * with average shot distances per club, and offers ways to read, refresh, add, unretire and delete
 * clubs. GetCurrentBag is the only method that loads the cache, and it does so only when the cache
 * is empty or eviction is asked for. RefreshBag forces a reload and pushes the result through a
 * subject. Methods that change the bag in the cloud clear the cache afterwards, so the next read
 * fetches again. A single-slot semaphore guards the cached list, and two subscribed events clear
 * it or recompute its unit-converted distances.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Equipment;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.Models.Events;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Repositories
{
    /// <summary>
    /// Depends on a profile service for cloud access, an activity service for shot distances and a
    /// unit service for converting meters into the current display unit.
    /// </summary>
    public class BagRepository : IBagRepository
    {
        private readonly IProfileService _profileService;
        private readonly IActivityRepositoryService _activityRepositoryService;
        private readonly ILogger<BagRepository> _logger;
        private readonly IUnitSystemInfoService _unitSystemInfoService;

        /// <summary>
        /// Allows one holder at a time. SemaphoreSlim is not reentrant, so code that holds it must
        /// not call another method here that waits on it.
        /// </summary>
        private readonly SemaphoreSlim _lastBagSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Last loaded bag. Empty means nothing is cached, so an empty bag is never served from the
        /// cache. The list is immutable, but its BagClubModel items are mutable and are changed in
        /// place by the distance update methods.
        /// </summary>
        private ImmutableList<BagClubModel> _lastBag = ImmutableList<BagClubModel>.Empty;

        /// <summary>
        /// Every successful RefreshBag publishes its freshly loaded bag here.
        /// </summary>
        private readonly ISubject<List<BagClubModel>> _onBagRefresh = new Subject<List<BagClubModel>>();

        public BagRepository(IProfileService profileService, IActivityRepositoryService activityRepositoryService, ILogger<BagRepository> logger, IQuavitoEventService eventService, IUnitSystemInfoService unitSystemInfoService)
        {
            _profileService = profileService;
            _activityRepositoryService = activityRepositoryService;
            _logger = logger;
            _unitSystemInfoService = unitSystemInfoService;

            // On login change the cached bag is dropped, so the next read loads the new player's
            // clubs rather than the previous player's.
            eventService.GetEvent<LoginChangingEvent>().Subscribe(ClearLastBag, AppCore.Models.EventService.ThreadOption.MainThread, true);
            // A unit change only reconverts the cached distances; the meter values stay as they
            // were.
            eventService.GetEvent<UnitsChangedEvent>().Subscribe(UpdateAverageDistancesCurrentUnitInBag, AppCore.Models.EventService.ThreadOption.MainThread);
        }

        /// <summary>
        /// Exposes the subject itself, so holders can both subscribe to refreshes and push values
        /// into it.
        /// </summary>
        public ISubject<List<BagClubModel>> GetRefreshBagSubject() => _onBagRefresh;

        /// <summary>
        /// Runs without blocking the caller. FromAsync starts the load when Subscribe is called,
        /// with the cache evicted. A failure is only logged and is not forwarded to the subject, so
        /// subscribers see just successful loads.
        /// </summary>
        public void RefreshBag()
        {
            _logger.LogInformation("Refreshing bag");
            Observable
                .FromAsync((token) => GetCurrentBag(true, token))
                .Subscribe((bag) =>
                {
                    _onBagRefresh.OnNext(bag);
                },
                (ex) => _logger.LogError(ex, "Refreshing bag failed"));
        }

        /// <summary>
        /// Looks up by club head type, not by the cloud Id. For "7Iron", a cached club whose
        /// ClubHead.Type is "7Iron" is returned. If none is cached, the default entry whose Id is
        /// "7Iron" is returned. The result is null when neither matches. Waits synchronously on the
        /// semaphore, so it blocks while a load is in progress.
        /// </summary>
        public MyBagClub GetClubFromLastBag(string id)
        {
            _lastBagSemaphore.Wait();
            try
            {
                var myBagClub = _lastBag.FirstOrDefault(c => c.BagClub?.Data?.ClubHead?.Type == id)?.BagClub;
                if (myBagClub == null)
                {
                    // we didn't find the club in the bag, return the default one

                    return GetDefaultClubs().FirstOrDefault(c => c.Id == id);
                }

                return myBagClub;
            }
            finally
            {
                _lastBagSemaphore.Release();
            }
        }
        /// <summary>
        /// Returns a new list on each call, but its items are the same instances as those in the
        /// cache. Nothing is cached when there is no cloud API or the fetch fails, so a failed
        /// reload keeps whatever bag was cached before.
        /// </summary>
        public async Task<List<BagClubModel>> GetCurrentBag(bool evictCache = false, CancellationToken cancellationToken = default)
        {
            await _lastBagSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);

            try
            {
                var playersBag = new List<BagClubModel>();
                if (_profileService.CloudApi == null)
                {
                    // With no cloud API this returns an empty list and leaves the cache alone.
                    return playersBag;
                }

                // The cache is used only when eviction is not asked for and it holds at least one
                // club.
                if (!evictCache && _lastBag.Any())
                {
                    return _lastBag.ToList();
                }

                PaginatedResponse<MyBagClub> myBag = null;
                try
                {
                    // A failing fetch is logged and swallowed, leaving myBag null; the empty-bag
                    // return below handles that case.
                    myBag = await _profileService.CloudApi.EquipmentApi.GetMyBagClubs(null, cancellationToken, "1.0").ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "BagService, MyBag is null");
                }

                cancellationToken.ThrowIfCancellationRequested();

                // Distances are keyed by the cloud club Id, and each value is the list of that
                // club's recent shot distances in meters.
                var averageDistances = await _activityRepositoryService.GetLatestStrokesDistancesPerClub(cancellationToken).ConfigureAwait(false);

                cancellationToken.ThrowIfCancellationRequested();

                // The empty-result return comes after the distance query, so that query still runs
                // when the fetch failed.
                if (myBag == null || myBag.Items.IsNullOrEmpty())
                {
                    return playersBag;
                }

                foreach (var club in myBag.Items)
                {
                    // A club with no recorded shots gets 0 meters. Both the meter and the
                    // converted values are rounded to whole numbers.
                    var averageDistance = GetClubAverageDistanceInMeters(club.Id, averageDistances);
                    var averageDistanceInCurrentUnit = Math.Round(_unitSystemInfoService.ConvertMetersToCurrentUnit(averageDistance));
                    // The last argument is true for a club that is not retired, so retired clubs
                    // stay in the bag and only this value marks them.
                    playersBag.Add(new BagClubModel(club, averageDistance, averageDistanceInCurrentUnit, !club.IsRetired));
                }

                // Adds a placeholder putter when the cloud bag has none, so the cached bag always
                // holds at least one putter.
                AddPutterIfNeeded(playersBag);

                _lastBag = ImmutableList.Create(playersBag.ToArray());

                return _lastBag.ToList();

            }
            finally
            {
                _lastBagSemaphore.Release();
            }
        }
        /// <summary>
        /// Recomputes the cached clubs' averages from a caller-supplied map keyed by cloud club Id.
        /// Because the items are shared, lists returned earlier by GetCurrentBag see the new values
        /// too. Clubs missing from the map drop to 0.
        /// </summary>
        public void UpdateLastBagAverageDistances(Dictionary<string, List<double>> shotsDistancesPerClub)
        {
            _lastBagSemaphore.Wait();
            try
            {
                if (_lastBag.IsNullOrEmpty())
                {
                    return;
                }

                _lastBag.ForEach(bc =>
                {
                    bc.AverageDistanceInMeters = GetClubAverageDistanceInMeters(bc.BagClub?.Id, shotsDistancesPerClub);
                    bc.AverageDistanceInCurrentUnit = Math.Round(_unitSystemInfoService.ConvertMetersToCurrentUnit(bc.AverageDistanceInMeters));
                });
            }
            finally 
            { 
                _lastBagSemaphore.Release(); 
            }
        }

        /// <summary>
        /// Each club is matched against the cache by head type. A match is sent as an update with
        /// IsRetired false, whatever its current state. Anything else is created through
        /// AddClubToBag. The cache is cleared at the end so the next read reflects the cloud. When
        /// the cache starts empty, the first created club loads it, so later clubs in the same call
        /// can then match.
        /// </summary>
        public async Task AddClubsToBag(IEnumerable<MyBagClub> bagClubs)
        {
            var clubsToUnretire = new List<MyBagClub>();
            foreach (var myBagClub in bagClubs.Where(c => null != c))
            {
                // Reads the cache without taking the semaphore, since AddClubToBag below may load
                // it through GetCurrentBag, which takes the semaphore itself.
                var lastBagClub = _lastBag?.FirstOrDefault(lb => lb.BagClub != null && lb.BagClub.Data.ClubHead.Type.Equals(myBagClub.Data.ClubHead.Type));
                if (lastBagClub != null)
                {
                    // If a club was retired and we enter that same club back into the bag, we must unretire it.

                    clubsToUnretire.Add(new MyBagClub
                    {
                        Id = lastBagClub.BagClub?.Id,
                        DisplayName = lastBagClub.BagClub?.DisplayName,
                        Type = lastBagClub.BagClub?.Data.ClubHead.Type,
                        Data = lastBagClub.BagClub?.Data,
                        IsRetired = false,
                        PlayerId = lastBagClub.BagClub?.PlayerId
                    });
                }
                else 
                {
                    await AddClubToBag(myBagClub).ConfigureAwait(false);
                }
            }

            // The updates are batched and sent after every creation has finished.
            await UpdateClub(clubsToUnretire).ConfigureAwait(false);

            ClearLastBag();
        }

        /// <summary>
        /// Select is lazy, so the update calls start only when WhenAll enumerates them. All of them
        /// then run at the same time. If any fail, only the first exception's message is logged and
        /// nothing is rethrown, so callers cannot tell that an update failed. An empty input
        /// completes at once.
        /// </summary>
        public async Task UpdateClub(IEnumerable<MyBagClub> bagClubs)
        {
            var tasks = bagClubs.Select(myBagClub => _profileService.CloudApi.EquipmentApi.UpdateClub(myBagClub, default, "1.0"));

            try
            {
                await Task.WhenAll(tasks).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Uses the cached bag when there is one. Clubs whose head kind is "Putter" are kept, which
        /// also skips the placeholder putter, whose Id does not exist in the cloud. If any delete
        /// fails, the method returns without clearing the cache, so the cached bag may still list
        /// clubs that were deleted.
        /// </summary>
        public async Task DeleteAllClubs()
        {
            var bagClubModels = await GetCurrentBag().ConfigureAwait(false);

            if (_profileService.CloudApi == null || bagClubModels.IsNullOrEmpty())
            {
                return;
            }

            var tasks = bagClubModels.Where(bci => bci.BagClub?.Data.ClubHead.Kind != "Putter").Select(bci => _profileService.CloudApi.EquipmentApi.DeleteClub(bci.BagClub.Id, default, "1.0"));

            try
            {
                await Task.WhenAll(tasks).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message);
                return;
            }

            ClearLastBag();
        }

        /// <summary>
        /// Loads the cache first when it is empty, so the duplicate check below has data. The club
        /// is created only when no cached club's head type equals the club's Type. Errors,
        /// including a failed load, are logged and not rethrown.
        /// </summary>
        private async Task AddClubToBag(MyBagClub myBagClub)
        {
            try
            {
                if (_lastBag.IsNullOrEmpty())
                {
                    await GetCurrentBag();
                }

                if (!_lastBag.Exists(c => c.BagClub?.Data.ClubHead.Type.Equals(myBagClub.Type) ?? false))
                {
                    await _profileService.CloudApi.EquipmentApi.CreateClub(myBagClub.Type, myBagClub.Id, false, default, "1.0");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Leaves the meter values unchanged and only reconverts them. For example, 151 m becomes
        /// about 165.1 in yards, stored as 165 after rounding.
        /// </summary>
        private void UpdateAverageDistancesCurrentUnitInBag(UnitsChangedEventArgs args)
        {
            _lastBagSemaphore.Wait();
            try
            {
                if (_lastBag.IsNullOrEmpty())
                {
                    return;
                }

                _lastBag.ForEach(bc =>
                {
                    bc.AverageDistanceInCurrentUnit = Math.Round(_unitSystemInfoService.ConvertMetersToCurrentUnit(bc.AverageDistanceInMeters));
                });
            }
            finally 
            { 
                _lastBagSemaphore.Release(); 
            }
        }

        /// <summary>
        /// Takes the semaphore, so it must not be called from code that already holds it.
        /// </summary>
        private void ClearLastBag()
        {
            _lastBagSemaphore.Wait();
            try
            {
                // Clear on an immutable list returns an empty list, so the field has to be
                // reassigned.
                _lastBag = _lastBag.Clear();
            }
            finally
            {
                _lastBagSemaphore.Release();
            }
        }

        /// <summary>
        /// A club Id with no entry gives 0. Otherwise the result is the rounded mean: shots of
        /// 150.4, 152.9 and 149.0 average 150.77, which becomes 151. Math.Round rounds halves to
        /// even by default, so 150.5 gives 150.
        /// </summary>
        private double GetClubAverageDistanceInMeters(string bagClubId, Dictionary<string, List<double>> shotsDistancesPerClub)
        {
            if (!shotsDistancesPerClub.TryGetValue(bagClubId, out var distances))
            {
                return 0;
            }

            var avg = Math.Round(distances.Average());
            return avg;
        }

        /// <summary>
        /// Checks only the club head kind. The placeholder is built with zero distances and true as
        /// its last argument, and uses "Putter" for its Id, name, type, head type and head kind.
        /// </summary>
        private static void AddPutterIfNeeded(List<BagClubModel> playersBag)
        {
            if (playersBag.Exists(pb => pb.BagClub?.Data.ClubHead?.Kind == "Putter"))
            {
                return;
            }
            playersBag.Add(new BagClubModel(new MyBagClub
            {
                Id = "Putter",
                DisplayName = "Putter",
                IsRetired = false,
                Type = "Putter",
                Data = new MyBagClubData
                {
                    ClubHead = new ClubHead
                    {
                        Type = "Putter",
                        Kind = "Putter"
                    }
                },
            }, 0, 0, true));
        }

        /// <summary>
        /// Builds a new list on each call, so callers may change it freely. In every entry the Id
        /// equals ClubHead.Type, which is what lets GetClubFromLastBag fall back here with a head
        /// type.
        /// </summary>
        public List<MyBagClub> GetDefaultClubs()
        {
            var defaultClubs = new List<MyBagClub>();
            // The putter comes first, then woods, hybrids, irons and named wedges, and last the
            // wedges listed by loft.
            defaultClubs.Add(new MyBagClub() { Id = "Putter", DisplayName = "Putter", Type = "Putter", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Putter", Type = "Putter" } } });

            defaultClubs.Add(new MyBagClub() { Id = "Driver", DisplayName = "Driver", Type = "Wood", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wood", Type = "Driver" } } });
            defaultClubs.Add(new MyBagClub() { Id = "2Wood", DisplayName = "2 Wood", Type = "Wood", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wood", Type = "2Wood" } } });
            defaultClubs.Add(new MyBagClub() { Id = "3Wood", DisplayName = "3 Wood", Type = "Wood", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wood", Type = "3Wood" } } });
            defaultClubs.Add(new MyBagClub() { Id = "4Wood", DisplayName = "4 Wood", Type = "Wood", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wood", Type = "4Wood" } } });
            defaultClubs.Add(new MyBagClub() { Id = "5Wood", DisplayName = "5 Wood", Type = "Wood", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wood", Type = "5Wood" } } });
            defaultClubs.Add(new MyBagClub() { Id = "6Wood", DisplayName = "6 Wood", Type = "Wood", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wood", Type = "6Wood" } } });
            defaultClubs.Add(new MyBagClub() { Id = "7Wood", DisplayName = "7 Wood", Type = "Wood", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wood", Type = "7Wood" } } });
            defaultClubs.Add(new MyBagClub() { Id = "8Wood", DisplayName = "8 Wood", Type = "Wood", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wood", Type = "8Wood" } } });
            defaultClubs.Add(new MyBagClub() { Id = "9Wood", DisplayName = "9 Wood", Type = "Wood", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wood", Type = "9Wood" } } });

            defaultClubs.Add(new MyBagClub() { Id = "1Hybrid", DisplayName = "1 Hybrid", Type = "Hybrid", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Hybrid", Type = "1Hybrid" } } });
            defaultClubs.Add(new MyBagClub() { Id = "2Hybrid", DisplayName = "2 Hybrid", Type = "Hybrid", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Hybrid", Type = "2Hybrid" } } });
            defaultClubs.Add(new MyBagClub() { Id = "3Hybrid", DisplayName = "3 Hybrid", Type = "Hybrid", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Hybrid", Type = "3Hybrid" } } });
            defaultClubs.Add(new MyBagClub() { Id = "4Hybrid", DisplayName = "4 Hybrid", Type = "Hybrid", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Hybrid", Type = "4Hybrid" } } });
            defaultClubs.Add(new MyBagClub() { Id = "5Hybrid", DisplayName = "5 Hybrid", Type = "Hybrid", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Hybrid", Type = "5Hybrid" } } });
            defaultClubs.Add(new MyBagClub() { Id = "6Hybrid", DisplayName = "6 Hybrid", Type = "Hybrid", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Hybrid", Type = "6Hybrid" } } });
            defaultClubs.Add(new MyBagClub() { Id = "7Hybrid", DisplayName = "7 Hybrid", Type = "Hybrid", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Hybrid", Type = "7Hybrid" } } });
            defaultClubs.Add(new MyBagClub() { Id = "8Hybrid", DisplayName = "8 Hybrid", Type = "Hybrid", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Hybrid", Type = "8Hybrid" } } });
            defaultClubs.Add(new MyBagClub() { Id = "9Hybrid", DisplayName = "9 Hybrid", Type = "Hybrid", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Hybrid", Type = "9Hybrid" } } });

            defaultClubs.Add(new MyBagClub() { Id = "1Iron", DisplayName = "1 Iron", Type = "Iron", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Iron", Type = "1Iron" } } });
            defaultClubs.Add(new MyBagClub() { Id = "2Iron", DisplayName = "2 Iron", Type = "Iron", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Iron", Type = "2Iron" } } });
            defaultClubs.Add(new MyBagClub() { Id = "3Iron", DisplayName = "3 Iron", Type = "Iron", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Iron", Type = "3Iron" } } });
            defaultClubs.Add(new MyBagClub() { Id = "4Iron", DisplayName = "4 Iron", Type = "Iron", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Iron", Type = "4Iron" } } });
            defaultClubs.Add(new MyBagClub() { Id = "5Iron", DisplayName = "5 Iron", Type = "Iron", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Iron", Type = "5Iron" } } });
            defaultClubs.Add(new MyBagClub() { Id = "6Iron", DisplayName = "6 Iron", Type = "Iron", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Iron", Type = "6Iron" } } });
            defaultClubs.Add(new MyBagClub() { Id = "7Iron", DisplayName = "7 Iron", Type = "Iron", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Iron", Type = "7Iron" } } });
            defaultClubs.Add(new MyBagClub() { Id = "8Iron", DisplayName = "8 Iron", Type = "Iron", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Iron", Type = "8Iron" } } });
            defaultClubs.Add(new MyBagClub() { Id = "9Iron", DisplayName = "9 Iron", Type = "Iron", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Iron", Type = "9Iron" } } });
            defaultClubs.Add(new MyBagClub() { Id = "PitchingWedge", DisplayName = "Pitching Wedge", Type = "Wedge", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wedge", Type = "PitchingWedge" } } });
            defaultClubs.Add(new MyBagClub() { Id = "SandWedge", DisplayName = "Sand Wedge", Type = "Wedge", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wedge", Type = "SandWedge" } } });
            defaultClubs.Add(new MyBagClub() { Id = "LobWedge", DisplayName = "Lob Wedge", Type = "Wedge", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wedge", Type = "LobWedge" } } });

            defaultClubs.Add(new MyBagClub() { Id = "50Wedge", DisplayName = "50° Wedge", Type = "Wedge", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wedge", Type = "50Wedge" } } });
            defaultClubs.Add(new MyBagClub() { Id = "52Wedge", DisplayName = "52° Wedge", Type = "Wedge", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wedge", Type = "52Wedge" } } });
            defaultClubs.Add(new MyBagClub() { Id = "54Wedge", DisplayName = "54° Wedge", Type = "Wedge", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wedge", Type = "54Wedge" } } });
            defaultClubs.Add(new MyBagClub() { Id = "56Wedge", DisplayName = "56° Wedge", Type = "Wedge", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wedge", Type = "56Wedge" } } });
            defaultClubs.Add(new MyBagClub() { Id = "58Wedge", DisplayName = "58° Wedge", Type = "Wedge", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wedge", Type = "58Wedge" } } });
            defaultClubs.Add(new MyBagClub() { Id = "60Wedge", DisplayName = "60° Wedge", Type = "Wedge", Data = new MyBagClubData() { ClubHead = new ClubHead { Kind = "Wedge", Type = "60Wedge" } } });

            return defaultClubs;
        }
    }
}
