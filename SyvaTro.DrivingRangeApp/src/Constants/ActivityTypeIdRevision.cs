/*
 * Holds one integer revision per activity kind, and every value is 1. Some names differ from
 * ActivityType, for example VirtualGolfPlay versus VirtualGolfPlayCourses.
 */
namespace SyvaTro.DrivingRangeApp.Constants
{
    public static class ActivityTypeIdRevision
    {
        public const int Practice = 1;
        public const int FindMyDistance = 1;
        public const int BullsEye = 1;
        public const int HitIt = 1;
        public const int CaptureTheFlag = 1;
        public const int VirtualGolfPlay = 1;
        public const int VirtualGolfPractice = 1;
        public const int VirtualGolfClosestToPin = 1;
        public const int VirtualGolfCasual = 1;
    }
}
