/*
 * Lists the player activity kinds that GetActivityList filters on and GetActivity takes.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum ActivityKind
    {
        SESSION,
        DYNAMIC_REPORT,
        SCREENCAST,
        VIDEO,
        TEST,
        COMBINE_TEST,
        RANGE_PRACTICE,
        COURSE_PLAY,
        RANGE_FIND_MY_DISTANCE,
        RANGE_BULLS_EYE,
        RANGE_HIT_IT,
        RANGE_CAPTURE_THE_FLAG,
    }
}
