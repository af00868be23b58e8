/*
 * A cache name and two key strings. The handicap key's value is "ProfileHandicap", not its member
 * name.
 */
namespace SyvaTro.DrivingRangeApp.Constants
{
    public static class CacheConstants
    {
        public const string CacheName = "SyvaTroGolf";
        public const string ProfileStatsKey = "ProfileStats";
        public const string HandicapStatsKey = "ProfileHandicap";
    }
}
