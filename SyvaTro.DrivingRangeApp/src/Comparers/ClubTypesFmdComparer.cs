/*
 * Reverses the base ordering of club type names. Blank names still come first, then numbered names
 * from the largest first number down, then digit-free names, with wedges in Lob, Sand, Pitching
 * order. GetNumber and CompareWedgesTypes come from the base class, and CompareWedgesTypes reads
 * the overridden WedgesOrder.
 */
using System;
using System.Collections.Immutable;

namespace SyvaTro.DrivingRangeApp.Comparers
{
    public class ClubTypesFmdComparer : ClubTypesComparer
    {
        protected override ImmutableList<string> WedgesOrder =>
            ImmutableList.Create("LobWedge", "SandWedge", "PitchingWedge");

        public override int Compare(string x, string y)
        {
            if (string.IsNullOrWhiteSpace(x) && string.IsNullOrWhiteSpace(y))
                return 0;
            if (string.IsNullOrWhiteSpace(x))
                return -1;
            if (string.IsNullOrWhiteSpace(y))
                return 1;

            var (xHasNumber, xNumber) = GetNumber(x);
            var (yHasNumber, yNumber) = GetNumber(y);

            if (!xHasNumber && !yHasNumber)
            {
                if (WedgesOrder.Contains(x) || WedgesOrder.Contains(y))
                    return CompareWedgesTypes(x, y);

                return string.Compare(x, y, StringComparison.InvariantCulture);
            }

            if (!xHasNumber)
                return 1;
            if (!yHasNumber)
                return -1;

            // The operands are swapped to sort in descending order, so "Iron7" comes before
            // "Iron5".
            return yNumber.CompareTo(xNumber);
        }
    }
}
