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
        /// Opens the report screen that matches the activity kind. Kinds not listed complete at
        /// once without navigating.
        /// </summary>
        public Task NavigateTo(ActivityKind activityKind, IActivityNavigation activityNavigation,
            CancellationToken cancellationToken)
        {
            switch (activityKind)
            {
                // Practice and test-center single-player runs share one practice result screen.
                case ActivityKind.SinglePlayerPractice:
                case ActivityKind.SinglePlayerTestCenter:
                    return DoNavigation<ActivityPracticeResultViewModel, ActivityPracticeResultParameter>(
                        activityNavigation, cancellationToken);

                // All three game kinds share one game result screen.
                case ActivityKind.GameColor:
                case ActivityKind.GameSkills:
                case ActivityKind.GameTarget:
                    return DoNavigation<ActivityGameResultViewModel, ActivityGameResultParameter>(activityNavigation,
                        cancellationToken);

                case ActivityKind.Course:
                    return DoNavigation<CourseReportViewModel, CourseReportViewModel.NavigationParameters>(
                        activityNavigation,
                        cancellationToken);
                // Shot analysis, combine and test-center reports take the practice result
                // parameter type, each with its own view model.
                case ActivityKind.ShotAnalysis:
                    return DoNavigation<ShotAnalysisReportViewModel, ActivityPracticeResultParameter>(
                        activityNavigation, cancellationToken);
                case ActivityKind.CombineTest:
                    return DoNavigation<CombineReportViewModel, ActivityPracticeResultParameter>(activityNavigation,
                        cancellationToken);
                case ActivityKind.TestCenter:
                    return DoNavigation<TestCenterReportViewModel, ActivityPracticeResultParameter>(activityNavigation,
                        cancellationToken);
                default:
                    return Task.CompletedTask;
            }
        }

        /// <summary>
        /// The caller must pass an object of TParam's runtime type. Otherwise the cast throws
        /// InvalidCastException and no navigation happens.
        /// </summary>
        private async Task DoNavigation<T, TParam>(IActivityNavigation param, CancellationToken cancellationToken)
            where T : IMvxViewModel<TParam>
            where TParam : class, IActivityNavigation
        {
            // No presentation bundle is passed.
            await _navigationService.Navigate<T, TParam>((TParam) param, null, cancellationToken);
        }
    }
}
