/*
 * Maps an activity kind to the MvvmCross screen that shows its result and navigates there, passing
 * the caller's activity navigation object as that screen's parameter. NavigateTo chooses the view
 * model and parameter types, and DoNavigation casts the object and hands it to the injected
 * navigation service. Kinds without a case return a completed task and do not navigate.
 */
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Gql;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport;

namespace SyvaTro.DrivingRangeApp.Navigation
{
    public class ActivityListNavigation
    {
        private readonly IMvxNavigationService _navigationService;

        public ActivityListNavigation(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        /// <summary>
        /// The activityNavigation object must be the concrete parameter type the chosen screen
        /// expects, such as ActivityGameResultParameter for the three game kinds, or the cast in
        /// DoNavigation throws.
        /// </summary>
        public Task NavigateTo(ActivityKind activityKind, IActivityNavigation activityNavigation,
            CancellationToken cancellationToken)
        {
            switch (activityKind)
            {
                // Practice and find-my-distance runs share one practice result screen.
                case ActivityKind.RANGE_PRACTICE:
                case ActivityKind.RANGE_FIND_MY_DISTANCE:
                    return DoNavigation<ActivityPracticeResultViewModel, ActivityPracticeResultParameter>(
                        activityNavigation, cancellationToken);

                case ActivityKind.RANGE_BULLS_EYE:
                case ActivityKind.RANGE_HIT_IT:
                case ActivityKind.RANGE_CAPTURE_THE_FLAG:
                    return DoNavigation<ActivityGameResultViewModel, ActivityGameResultParameter>(activityNavigation,
                        cancellationToken);

                case ActivityKind.COURSE_PLAY:
                    return DoNavigation<CourseReportViewModel, CourseReportViewModel.NavigationParameters>(
                        activityNavigation,
                        cancellationToken);
                // Session, combine test and test runs reuse the practice result parameter type but
                // each opens its own report screen.
                case ActivityKind.SESSION:
                    return DoNavigation<ShotAnalysisReportViewModel, ActivityPracticeResultParameter>(
                        activityNavigation, cancellationToken);
                case ActivityKind.COMBINE_TEST:
                    return DoNavigation<CombineReportViewModel, ActivityPracticeResultParameter>(activityNavigation,
                        cancellationToken);
                case ActivityKind.TEST:
                    return DoNavigation<TestCenterReportViewModel, ActivityPracticeResultParameter>(activityNavigation,
                        cancellationToken);
                default:
                    return Task.CompletedTask;
            }
        }

        private async Task DoNavigation<T, TParam>(IActivityNavigation param, CancellationToken cancellationToken)
            where T : IMvxViewModel<TParam>
            where TParam : class, IActivityNavigation
        {
            // The explicit cast throws InvalidCastException when param is another
            // IActivityNavigation type, while a null param passes through unchanged.
            await _navigationService.Navigate<T, TParam>((TParam) param, null, cancellationToken);
        }
    }
}
