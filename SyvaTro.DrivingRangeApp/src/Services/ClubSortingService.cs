/*
 * Orders golf club data for display. Clubs are sorted by kind, using a fixed list of kinds, and
 * then by type with a comparer. Default clubs from the bag repository and bag items are grouped by
 * kind. Each group becomes a header row followed by one row per club, and each row's flags depend
 * on whether the club is a putter and whether demo mode is on. The overview, FMD, Club and stroke
 * methods sort flat lists the same way without headers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Comparers;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Equipment;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class ClubSortingService : IClubSortingService
    {
        readonly IBagRepository _bagRepository;
        readonly IDemoService _demoService;

        /// <summary>
        /// Holds one kind's clubs, already sorted by type, between grouping and row building.
        /// </summary>
        private class ClubGrouping
        {
            public string Kind { get; set; }
            public IOrderedEnumerable<MyBagClub> Clubs { get; set; }
        }
        private class BagClubGrouping
        {
            public string Kind { get; set; }
            public IOrderedEnumerable<BagClubModel> BagClubModels { get; set; }
        }

        /// <summary>
        /// IndexOf gives -1 for a null kind or one not listed, so such items sort ahead of Woods.
        /// The property builds a new list on each read.
        /// </summary>
        private ImmutableList<string> _clubTypesOrder => ImmutableList.Create<string>(new string[] { "Wood", "Hybrid", "Iron", "Wedge", "Putter" });
        /// <summary>
        /// Puts wedges first and woods last among the shaped clubs, with Putter still at the end.
        /// </summary>
        private ImmutableList<string> _clubTypesFmdOrder => ImmutableList.Create<string>(new string[] { "Wedge", "Iron", "Hybrid", "Wood", "Putter" });

        public ClubSortingService(IBagRepository bagRepository, IDemoService demoService)
        {
            _bagRepository = bagRepository;
            _demoService = demoService;
        }

        /// <summary>
        /// selectPutter is passed before filterClubs to match GetOrderedClubItems' parameter order.
        /// </summary>
        public List<BagClubModel> GetOrderedDefaultClubList(bool isCheckBoxVisible = false, bool filterClubs = false, bool selectPutter = false)
        {
            var clubs = _bagRepository.GetDefaultClubs();
            return GetOrderedClubItems(clubs, isCheckBoxVisible, selectPutter, filterClubs);
        }

        public List<BagClubModel> GetOrderedClubItemsFromBag(List<BagClubModel> bagClubItems, bool isCheckBoxVisible = false)
        {
            if (!bagClubItems.Any())
                return new List<BagClubModel>();
            else
                return GetClubModelsFromBag(GetClubGroupsFromBag(bagClubItems), isCheckBoxVisible);
        }

        /// <summary>
        /// Returns a flat list with no header rows, but adds info rows.
        /// </summary>
        public List<BagClubModel> GetOrderedOverviewClubsFromBag(List<BagClubModel> bagClubItems)
        {
            // This is a shallow copy, so setting GroupMaxDistance below also changes the models in
            // the caller's list.
            var copy = new List<BagClubModel>(bagClubItems);
            // The maximum is taken before the info rows are added, so those rows don't affect it.
            var longestAverage = bagClubItems.Max(item => item.AverageDistanceInCurrentUnit);
            copy.ForEach(x => x.GroupMaxDistance = longestAverage);
            
            copy.Add(new BagClubModel(Strings.MyBagOverviewDataText, false));
            // The second info row is added only if at least one real club is inactive.
            if(bagClubItems.Any(cl => !cl.IsActive && !cl.IsInfoItem))
            {
                copy.Add(new BagClubModel(Strings.MyBagOverviewPreviouslyText, true));
            }
            
            // Putters are dropped, and the other rows are ordered by four keys. Active rows come
            // first, and within the same IsActive value the info rows come first. Then come kind
            // order and type. For example, an active Iron sorts before an inactive Wood.
            return copy.Where(bc => bc.BagClub?.Data?.ClubHead?.Kind != "Putter").OrderByDescending(x => x.IsActive)
                .ThenByDescending(x => x.IsInfoItem)
                .ThenBy(item => _clubTypesOrder.IndexOf(item.BagClub?.Data?.ClubHead?.Kind))
                .ThenBy(item => item.BagClub?.Data?.ClubHead?.Type, new ClubTypesComparer())
                .ToList();
        }
        
        public MvxObservableCollection<BagClubModel> GetFmdOrderedSelectedClubItems(MvxObservableCollection<BagClubModel> selectedClubItems)
        {
            // Every item must have BagClub.Data.ClubHead set, because there are no null checks
            // here.
            return new MvxObservableCollection<BagClubModel>(selectedClubItems.OrderBy(item => _clubTypesFmdOrder.IndexOf(item.BagClub.Data.ClubHead.Kind))
                .ThenBy(item => item.BagClub.Data.ClubHead.Type, new ClubTypesFmdComparer()));
        }

        public List<Club> GetOrderedClubsFrom(List<Club> clubs)
        {
            // A null club gets a null kind and index -1, so it sorts to the front.
            return clubs.OrderBy(item => _clubTypesOrder.IndexOf(item?.GetKind()))
                .ThenBy(item => item?.Type, new ClubTypesComparer()).ToList();
        }

        public List<StrokeWrapper> GetOrderedStrokesFrom(List<StrokeWrapper> strokeWrappers)
        {
            // Strokes with no club are removed before sorting, so the null-conditionals below
            // never see a null club.
            return strokeWrappers.Where(sw => sw.Club != null).OrderBy(item => _clubTypesOrder.IndexOf(item.Club?.GetKind()))
                .ThenBy(item => item.Club?.Type, new ClubTypesComparer()).ToList();
        }

        List<BagClubModel> GetOrderedClubItems(List<MyBagClub> clubs, bool isCheckBoxVisible, bool selectPutter, bool filterClubs)
        {            
            if(!clubs.Any())
                return new List<BagClubModel>();
            else
                return GetClubModelsFromGroups(GetClubGroupsFromClubs(clubs), isCheckBoxVisible, selectPutter, filterClubs);
        }

        IOrderedEnumerable<ClubGrouping> GetClubGroupsFromClubs(List<MyBagClub> clubs)
        {
            // Clubs with an empty kind are dropped. The groups are then reordered by the fixed
            // kind list rather than by the order in which each kind first appears.
            return clubs.Where(item => !string.IsNullOrEmpty(item.Data.ClubHead.Kind))
                .GroupBy(item => item.Data.ClubHead.Kind).Select(item => new ClubGrouping()
                {
                    Kind = item.FirstOrDefault()?.Data.ClubHead.Kind,
                    Clubs = item.OrderBy(a => a?.Data.ClubHead.Type, new ClubTypesComparer())
                }).OrderBy(item => _clubTypesOrder.IndexOf(item.Kind));
        }
        
        IOrderedEnumerable<BagClubGrouping> GetClubGroupsFromBag(List<BagClubModel> bagClubItems)
        {
            // Skips rows with no club, retired clubs, a blank kind and putters before grouping.
            return bagClubItems.Where(bci => bci.BagClub != null && !bci.BagClub.IsRetired && !string.IsNullOrEmpty(bci.BagClub.Data?.ClubHead?.Kind) && bci.BagClub.Data?.ClubHead?.Kind != "Putter").GroupBy(item => item
                .BagClub?.Data?.ClubHead?.Kind).Select(item => new BagClubGrouping()
                {
                    Kind = item.FirstOrDefault()?.BagClub?.Data?.ClubHead?.Kind,
                    BagClubModels = item.OrderBy(a => a.BagClub?.Data?.ClubHead?.Type, new ClubTypesComparer())
                }).OrderBy(item => _clubTypesOrder.IndexOf(item.Kind));
        }

        List<BagClubModel> GetClubModelsFromGroups(IOrderedEnumerable<ClubGrouping> clubGroups,
            bool isCheckBoxVisible, bool selectPutter, bool filterClubs)
        {
            List<BagClubModel> orderedClubItems = new List<BagClubModel>();
            foreach (var item in clubGroups)
            {
                bool putter = item.Kind == "Putter";
                // Header row for the group. Its title is the resource named kind plus "Title", in
                // upper case, so "Iron" reads "IronTitle". A putter header gets an empty title.
                orderedClubItems.Add(new BagClubModel(null, true) { Title = putter? string.Empty : Strings.ResourceManager.GetString(item.Kind + "Title")?.ToUpper() });
                foreach (var club in item.Clubs)
                {
                    // Only Woods and Hybrids can be removed here (see ClubFilter).
                    if(filterClubs && ClubFilter(club.DisplayName, item.Kind))
                        continue;
                    
                    // A putter row is disabled and not clickable, and any row is unclickable in
                    // demo mode. The putter's checkbox shows only when selectPutter is set, and it
                    // starts ticked only when checkboxes are visible and selectPutter is set.
                    orderedClubItems.Add(
                        new BagClubModel(club,default,default, true)
                        {
                            IsEnabled = !putter,
                            IsClickable = !_demoService.Enabled && !putter, 
                            IsSelected = isCheckBoxVisible && putter && selectPutter,
                            IsCheckBoxVisible = isCheckBoxVisible && (!putter || selectPutter)
                        });
                }
            }
            return orderedClubItems;
        }
        
        List<BagClubModel> GetClubModelsFromBag(IOrderedEnumerable<BagClubGrouping> bagClubGroups,
            bool isCheckBoxVisible)
        {
            List<BagClubModel> orderedClubItems = new List<BagClubModel>();
            foreach (var item in bagClubGroups)
            {
                bool putter = item.Kind == "Putter";
                orderedClubItems.Add(new BagClubModel(null, true) { Title = putter? string.Empty : Strings.ResourceManager.GetString(item.Kind + "Title")?.ToUpper() });
                // Checks retirement again for each club while building its row.
                foreach (var club in item.BagClubModels.Where(mb => mb.BagClub?.IsRetired == false))
                {
                    orderedClubItems.Add(
                        new BagClubModel(club.BagClub,default,default, true)
                        {
                            IsEnabled = !putter,
                            IsClickable = !_demoService.Enabled && !putter, 
                            IsCheckBoxVisible = isCheckBoxVisible && !putter
                        });
                }
            }
            return orderedClubItems;
        }

        /// <summary>
        /// Returns true when the club should be left out.
        /// </summary>
        bool ClubFilter(string clubName, string clubKind)
        {
            string[] WoodsToFilter = {"Driver", "3 Wood", "5 Wood", "7 Wood", "9 Wood"};
            string[] HybridsToFilter = {"3 Hybrid", "5 Hybrid", "7 Hybrid", "9 Hybrid"};
            
            // Uses a substring match: "4 Wood" contains no listed name and is removed, while "13
            // Wood" contains "3 Wood" and is kept. Since && binds tighter than ||, each kind is
            // tested against its own list. Clubs of other kinds never match.
            return clubKind == "Wood" && !WoodsToFilter.Any(clubName.Contains)
                   || clubKind == "Hybrid" && !HybridsToFilter.Any(clubName.Contains);
        }
    }
}
