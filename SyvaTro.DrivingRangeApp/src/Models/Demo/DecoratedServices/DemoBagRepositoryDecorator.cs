/*
 * Wraps a bag repository so that, while demo mode is on, the app sees a fixed sample bag and any
 * write is dropped, and otherwise every call passes to the wrapped repository. The sample bag is
 * built once in the constructor, so its converted distances use the unit system in force at that
 * moment and do not follow later unit changes. Demo mode is read from IDemoService on each call,
 * so toggling it switches the source immediately. Default clubs and the refresh subject always
 * come from the wrapped repository, in either mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models.Equipment;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.Demo.DecoratedServices
{
    public class DemoBagRepositoryDecorator : IBagRepository
    {
        private readonly IBagRepository _decoratedRepository;
        private readonly IDemoService _demoService;
        private readonly IUnitSystemInfoService _unitSystemInfoService;

        /// <summary>
        /// Demo bag of ten clubs, eight active and two retired; every demo GetCurrentBag call
        /// returns this same list instance, so changes a caller makes to it persist.
        /// </summary>
        private List<BagClubModel> _lastBag;

        private bool IsDemoEnabled => _demoService.Enabled;

        public DemoBagRepositoryDecorator(
            IBagRepository decoratedRepository,
            IDemoService demoService,
            IUnitSystemInfoService unitSystemInfoService)
        {
            _decoratedRepository = decoratedRepository;
            _demoService = demoService;
            _unitSystemInfoService = unitSystemInfoService;

            // Must run after _unitSystemInfoService is assigned, because building the bag converts
            // every distance through it.
            _lastBag = GetLastBag();
        }

        public Task AddClubsToBag(IEnumerable<MyBagClub> bagClubs)
        {
            if (!IsDemoEnabled)
                return _decoratedRepository.AddClubsToBag(bagClubs);
            return Task.CompletedTask;
        }

        public MyBagClub GetClubFromLastBag(string id)
        {
            // Matches on BagClub.Id across all ten demo clubs, retired ones included.
            if (IsDemoEnabled)
                return _lastBag.FirstOrDefault(c => c.BagClub?.Id == id)?.BagClub ?? new MyBagClub(); //returns a null object instead of null
            return _decoratedRepository.GetClubFromLastBag(id);
        }

        public void UpdateLastBagAverageDistances(Dictionary<string, List<double>> shotsDistancesPerClub)
        {
            // Shot distances from demo sessions are dropped, so the sample distances stay as
            // built.
            if (IsDemoEnabled)
                return;
            _decoratedRepository.UpdateLastBagAverageDistances(shotsDistancesPerClub);
        }

        public Task<List<BagClubModel>> GetCurrentBag(bool evictCache = false, CancellationToken cancellationToken = default)
        {
            // The evictCache flag and the cancellation token have no effect in demo mode.
            if (IsDemoEnabled)
                return Task.FromResult(_lastBag);
            return _decoratedRepository.GetCurrentBag(evictCache, cancellationToken);
        }

        public Task UpdateClub(IEnumerable<MyBagClub> bagClubs)
        {
            // Demo edits are discarded, so the next GetCurrentBag still returns the unchanged
            // sample bag.
            if (!IsDemoEnabled)
                return _decoratedRepository.UpdateClub(bagClubs);
            return Task.CompletedTask;
        }

        public Task DeleteAllClubs()
        {
            if (!IsDemoEnabled)
                return _decoratedRepository.DeleteAllClubs();
            return Task.CompletedTask;
        }

        public List<MyBagClub> GetDefaultClubs()
        {
            // Not gated by demo mode: the wrapped repository answers in both modes.
            return _decoratedRepository.GetDefaultClubs();
        }

        public ISubject<List<BagClubModel>?> GetRefreshBagSubject()
        {
            // Also ungated, so subscribers keep listening to the real repository's subject while
            // demo mode is on.
            return _decoratedRepository.GetRefreshBagSubject();
        }

        public void RefreshBag()
        {
            // In demo mode nothing is refreshed, so this call sends no update to subscribers of
            // the refresh subject.
            if (IsDemoEnabled)
                return;
            _decoratedRepository.RefreshBag();
        }

        private double ConvertMetersToCurrentUnit(double meters)
        {
            // Rounds to a whole number with halves away from zero: a converted 135.5 becomes 136,
            // and 135.4 becomes 135.
            return Math.Round(_unitSystemInfoService.ConvertMetersToCurrentUnit(meters), MidpointRounding.AwayFromZero);
        }

        private List<BagClubModel> GetLastBag()
        {
            var bag = new List<BagClubModel>();

            // Each entry passes the club, its distance in meters, the same distance in the current
            // unit, and whether the club is active.
            bag.Add(new BagClubModel(new MyBagClub { DisplayName = "Putter", Data = new MyBagClubData { ClubHead = new ClubHead { Kind = "Putter", Type = "Putter" } }, IsRetired = false }, 124, ConvertMetersToCurrentUnit(124), true));
            bag.Add(new BagClubModel(new MyBagClub { DisplayName = "Driver", Data = new MyBagClubData { ClubHead = new ClubHead { Kind = "Wood", Type = "Driver" } }, IsRetired = false }, 251, ConvertMetersToCurrentUnit(251), true));
            bag.Add(new BagClubModel(new MyBagClub { DisplayName = "3 Wood", Data = new MyBagClubData { ClubHead = new ClubHead { Kind = "Wood", Type = "3Wood" } }, IsRetired = false }, 222, ConvertMetersToCurrentUnit(222), true));
            bag.Add(new BagClubModel(new MyBagClub { DisplayName = "2 Hybrid", Data = new MyBagClubData { ClubHead = new ClubHead { Kind = "Hybrid", Type = "2Hybrid" } }, IsRetired = false }, 206, ConvertMetersToCurrentUnit(206), true));
            bag.Add(new BagClubModel(new MyBagClub { DisplayName = "54° Wedge", Data = new MyBagClubData { ClubHead = new ClubHead { Kind = "Wedge", Type = "54Wedge" } }, IsRetired = false }, 70, ConvertMetersToCurrentUnit(70), true));
            bag.Add(new BagClubModel(new MyBagClub { DisplayName = "60° Wedge", Data = new MyBagClubData { ClubHead = new ClubHead { Kind = "Wedge", Type = "60Wedge" } }, IsRetired = false }, 100, ConvertMetersToCurrentUnit(100), true));
            bag.Add(new BagClubModel(new MyBagClub { DisplayName = "3 Iron", Data = new MyBagClubData { ClubHead = new ClubHead { Kind = "Iron", Type = "3Iron" } }, IsRetired = false }, 194, ConvertMetersToCurrentUnit(194), true));
            bag.Add(new BagClubModel(new MyBagClub { DisplayName = "9 Iron", Data = new MyBagClubData { ClubHead = new ClubHead { Kind = "Iron", Type = "9Iron" } }, IsRetired = false }, 135, ConvertMetersToCurrentUnit(135), true));
            // The last two clubs are marked retired and inactive; the eight above them are active.
            bag.Add(new BagClubModel(new MyBagClub { DisplayName = "5 Wood", Data = new MyBagClubData { ClubHead = new ClubHead { Kind = "Wood", Type = "5Wood" } }, IsRetired = true }, 210, ConvertMetersToCurrentUnit(210), isActive: false));
            bag.Add(new BagClubModel(new MyBagClub { DisplayName = "1 Iron", Data = new MyBagClubData { ClubHead = new ClubHead { Kind = "Iron", Type = "1Iron" } }, IsRetired = true }, 200, ConvertMetersToCurrentUnit(200), isActive: false));

            return bag;
        }
    }
}
