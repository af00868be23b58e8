/*
 * Numbers each kind of activity with explicit values, so reordering members keeps the numbers.
 * Unknown is 0, the enum's default.
 */
namespace SyvaTro.DrivingRangeApp.Constants
{
    public enum ActivityType
    {
        Unknown = 0,
        Practice = 1,
        FindMyDistance = 2,
        BullsEye = 3,
        HitIt = 4,
        CaptureTheFlag = 5,
        VirtualGolfPlayCourses = 6,
        VirtualGolfPractice = 7,
        VirtualGolfCasual = 8,
        ChangeBay = 9,
        ShotAnalysis = 10,
        VirtualGolfClosestToPin = 11,
    }
}
