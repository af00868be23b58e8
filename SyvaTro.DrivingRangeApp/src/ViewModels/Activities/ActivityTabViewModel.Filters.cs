/*
 * Builds the four filter chips of the activity list. The static constructor fills the full set of
 * supported kinds once, before the type is first used. InitializeFilterModels then adds All,
 * Practice, Games and ScreenCast in that order.
 */
using SyvaTro.Api.Range.Gql;
using SyvaTro.DrivingRangeApp.Models.ActivityList;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities
{
    /// <summary>
    /// The filter chips of the activity list: all the kinds the list can open, practice, games and
    /// screencasts. All is selected at start.
    /// </summary>
    public partial class ActivityTabViewModel
    {
        static ActivityTabViewModel()
        {
            // The Practice (5), Games (4) and ScreenCast (1) groups together cover exactly these
            // ten kinds. A new kind must be added here and to one group.
            _supportedActivityKinds = new[]
            {
                ActivityKind.RANGE_PRACTICE, ActivityKind.RANGE_FIND_MY_DISTANCE, ActivityKind.SESSION, ActivityKind.TEST,
                ActivityKind.COMBINE_TEST, ActivityKind.RANGE_BULLS_EYE, ActivityKind.RANGE_HIT_IT,
                ActivityKind.RANGE_CAPTURE_THE_FLAG, ActivityKind.COURSE_PLAY, ActivityKind.SCREENCAST
            };
        }

        private void InitializeFilterModels()
        {
            // Labels are passed as lambdas, so the text is read whenever it is needed. The
            // trailing true marks All as the chip selected at start.
            FilterModels.Add(new ActivityListFilterModel(() => Strings.ActivityList_Filter_All, _supportedActivityKinds, true));
            FilterModels.Add(new ActivityListFilterModel(() => Strings.ActivityList_Filter_Practice, new[]
            {
                ActivityKind.RANGE_PRACTICE, ActivityKind.RANGE_FIND_MY_DISTANCE, ActivityKind.SESSION, ActivityKind.TEST,
                ActivityKind.COMBINE_TEST
            }));
            FilterModels.Add(new ActivityListFilterModel(() => Strings.ActivityList_Filter_Games, new[]
            {
                ActivityKind.RANGE_BULLS_EYE, ActivityKind.RANGE_HIT_IT, ActivityKind.RANGE_CAPTURE_THE_FLAG, ActivityKind.COURSE_PLAY
            }));
            // Screencasts get a chip of their own with a single kind.
            FilterModels.Add(new ActivityListFilterModel(() => Strings.ActivityList_Filter_ScreenCast, new[] { ActivityKind.SCREENCAST }));
        }
    }
}
