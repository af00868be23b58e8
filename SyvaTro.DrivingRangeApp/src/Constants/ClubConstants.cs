/*
 * Club category names held as constant strings. Because they are const, their values are copied
 * into each calling assembly at compile time.
 */
namespace SyvaTro.DrivingRangeApp.Constants
{
    public static class ClubConstants
    {
        public const string ClubTypePutter = "Putter";
        public const string ClubTypeWedge = "Wedge";
        public const string ClubTypeIron = "Iron";
        public const string ClubTypeHybrid = "Hybrid";
        public const string ClubTypeWood = "Wood";
        public const string ClubTypeDriver = "Wood";
    }
}
