/*
 * Treats two Club objects as equal when their Id values match, and hashes on Id alone, which keeps
 * hashing consistent with Equals.
 */
using System.Collections.Generic;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.DrivingRangeApp.Comparers
{
    public class ClubEquality : IEqualityComparer<Club>
    {
        public bool Equals(Club x, Club y) => x.Id == y.Id;

        public int GetHashCode(Club obj) => obj.Id.GetHashCode();
    }
}
