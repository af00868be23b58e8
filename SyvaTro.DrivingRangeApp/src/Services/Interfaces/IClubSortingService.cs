/*
 * Returns club and stroke lists in club order: default clubs, bag items, overview clubs, selected
 * clubs as an observable collection, and plain club and stroke lists.
 */
using MvvmCross.ViewModels;
using System.Collections.Generic;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Equipment;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;


namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface IClubSortingService
    {
        /// <summary>
        /// All three flags default to false; they cover checkbox visibility, filtering and whether
        /// the putter is selected in the returned list.
        /// </summary>
        List<BagClubModel> GetOrderedDefaultClubList(bool isCheckBoxVisible = false, bool filterClubs = false, bool selectPutter = false);
        List<BagClubModel> GetOrderedClubItemsFromBag(List<BagClubModel> bagClubItems, bool isCheckBoxVisible = false);
        List<BagClubModel> GetOrderedOverviewClubsFromBag(List<BagClubModel> bagClubItems);
        MvxObservableCollection<BagClubModel> GetFmdOrderedSelectedClubItems(MvxObservableCollection<BagClubModel> selectedClubItems);
        List<Club> GetOrderedClubsFrom(List<Club> clubs);
        List<StrokeWrapper> GetOrderedStrokesFrom(List<StrokeWrapper> strokeWrappers);
    }
}
