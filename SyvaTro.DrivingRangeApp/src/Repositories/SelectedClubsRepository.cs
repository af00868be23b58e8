/*
 * Keeps the current club selection in memory and, on request, builds it from the available clubs
 * and the user's bag. The public overload with two lists appends matches to the current list and
 * returns that same list. With no bag, only a putter is picked; otherwise one club is picked per
 * active bag entry, matched by club-head type.
 */
using System.Collections.Generic;
using System.Linq;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;

namespace SyvaTro.DrivingRangeApp.Repositories
{
    public class SelectedClubsRepository : ISelectedClubsRepository
    {
        /// <summary>
        /// The same list instance is returned to callers and changed later by Add, so changes show
        /// through earlier returned references.
        /// </summary>
        private List<BagClubModel> _selectedClubs = new List<BagClubModel>();

        public void ClearSelectedClubModels()
        {
            SetSelectedClubs(new List<BagClubModel>());
        }

        /// <summary>
        /// Stores the caller's list itself, so later selections add into that list.
        /// </summary>
        public void SetSelectedClubs(List<BagClubModel> clubModels)
        {
            _selectedClubs = clubModels;
        }

        public List<BagClubModel> GetSelectedClubs()
        {
            return _selectedClubs;
        }

        /// <summary>
        /// Appends to the current list without clearing it, so earlier picks remain unless
        /// ClearSelectedClubModels or SetSelectedClubs ran first.
        /// </summary>
        public List<BagClubModel> GetSelectedClubs(List<BagClubModel> clubModels, List<BagClubModel> bagClubModels)
        {
            SelectClubs(clubModels, bagClubModels);
            return _selectedClubs;
        }

        private void SelectClubs(IEnumerable<BagClubModel> clubModels, IReadOnlyCollection<BagClubModel> bagClubModels)
        {
            if (bagClubModels.IsNullOrEmpty())
            {
                SelectPutterClub(clubModels);

                return;
            }

            SelectClubsFromBag(clubModels, bagClubModels);
        }

        /// <summary>
        /// Picks the first club whose head type is "Putter"; clubs with a null BagClub never match,
        /// and a null clubModels adds nothing.
        /// </summary>
        private void SelectPutterClub(IEnumerable<BagClubModel> clubModels)
        {
            var putter = clubModels?
                .FirstOrDefault(cm => cm.BagClub?.Data.ClubHead.Type == "Putter");

            if (putter != null)
            {
                _selectedClubs.Add(putter);
            }
        }

        private void SelectClubsFromBag(IEnumerable<BagClubModel> clubModels, IEnumerable<BagClubModel> bagClubModels)
        {
            // Inactive bag entries are skipped; a bag entry with no matching club adds nothing.
            bagClubModels?
                .Where(cb => cb.IsActive)
                .ForEach(bagClubModel =>
                {
                    // Matches by head type only, so two active bag entries of type "Iron" both add
                    // the first "Iron" club, giving a duplicate.
                    var club = clubModels?
                        .FirstOrDefault(cm => cm.BagClub != null &&
                                              cm.BagClub.Data.ClubHead.Type.Equals(bagClubModel.BagClub?.Data.ClubHead.Type));

                    if (club == null)
                    {
                        return;
                    }

                    _selectedClubs.Add(club);
                });
        }
    }
}
