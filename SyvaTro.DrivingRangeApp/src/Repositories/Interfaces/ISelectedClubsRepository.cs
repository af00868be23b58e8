/*
 * Keeps the clubs a player picked, with set, get and clear calls, plus an overload that derives
 * the selection from a given list against the bag's clubs.
 */
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Models.Clubs;

namespace SyvaTro.DrivingRangeApp.Repositories.Interfaces
{
    public interface ISelectedClubsRepository
    {
        void SetSelectedClubs(List<BagClubModel> clubModels);
        List<BagClubModel> GetSelectedClubs();
        List<BagClubModel> GetSelectedClubs(List<BagClubModel> clubModels, List<BagClubModel> bagClubModels);
        void ClearSelectedClubModels();
    }
}
