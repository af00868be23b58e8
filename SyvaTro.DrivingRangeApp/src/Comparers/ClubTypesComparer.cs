/*
 * Sorts club type names in ascending order. Blank names come first, then names without digits,
 * then names ordered by the first number found in them, smallest first. Among digit-free names,
 * the three wedges follow WedgesOrder and everything else is compared as culture-invariant text.
 * WedgesOrder and Compare are virtual, so a subclass can change both.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Text.RegularExpressions;

namespace SyvaTro.DrivingRangeApp.Comparers
{
    public class ClubTypesComparer : IComparer<string>
    {
        private readonly Regex _numberRegex = new Regex("\\d+");

        protected virtual ImmutableList<string> WedgesOrder =>
            ImmutableList.Create("PitchingWedge", "SandWedge", "LobWedge");

        public virtual int Compare(string x, string y)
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
                return -1;
            if (!yHasNumber)
                return 1;

            // Only the first number counts and the text around it is ignored, so "Wood3" sorts
            // before "Iron5".
            return xNumber.CompareTo(yNumber);
        }

        protected (bool, int) GetNumber(string numberString)
        {
            string numberValue = _numberRegex.Match(numberString).Value;
            if (string.IsNullOrWhiteSpace(numberValue))
                return (false, -1);

            // A digit run too long for an int makes TryParse fail and gives (false, 0), so that
            // name sorts with the digit-free names.
            return (int.TryParse(numberValue, out int number), number);
        }

        protected int CompareWedgesTypes(string first, string second)
        {
            int firstIndex = WedgesOrder.IndexOf(first);
            int secondIndex = WedgesOrder.IndexOf(second);
            // IndexOf gives -1 for a non-wedge, so it sorts before any wedge: "Putter" against
            // "SandWedge" compares -1 with 1.
            return firstIndex.CompareTo(secondIndex);
        }
    }
}
