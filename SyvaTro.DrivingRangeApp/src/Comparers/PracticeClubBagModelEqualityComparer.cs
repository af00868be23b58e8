/*
 * Treats two BagClubModel instances as equal when their BagClub ids match, and accepts null models
 * and null BagClub values.
 */
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Models.Clubs;

namespace SyvaTro.DrivingRangeApp.Comparers
{
    public class PracticeClubBagModelEqualityComparer : IEqualityComparer<BagClubModel>
    {
        public bool Equals(BagClubModel x, BagClubModel y)
        {
            if (x is null && y is null)
                return true;
            if (x is null || y is null)
                return false;

            // A null BagClub gives a null id.
            return x.BagClub?.Id == y.BagClub?.Id;
        }

        public int GetHashCode(BagClubModel obj)
        {
            var id = obj?.BagClub?.Id;
            // A null model or a null BagClub hashes to 0. This agrees with Equals, under which two
            // models that both lack a BagClub are equal.
            return id?.GetHashCode() ?? 0;
        }
    }
}
