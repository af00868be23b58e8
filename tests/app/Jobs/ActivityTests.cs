using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Gql;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using Xunit;

namespace SyvaTro.Tests.App.Jobs
{
    [Collection("App")]
    public class ActivityTests
    {
        /// <summary>
        /// J10: a practice played on the range shows in the activity tab (GraphQL list) and opens
        /// as a practice report with its club and shot.
        /// </summary>
        [Fact]
        public async Task APlayedPracticeIsListedAndOpensAsAReport()
        {
            await using var app = await AppTestHost.StartAsync();
            var activityId = await Golfer.PracticeAsync(app.ServerUrl, "7Iron", 140);
            await Golfer.SignInAsync(app);

            await app.Send("FragmentInfo 1");
            var tab = await app.WaitFor<ActivityTabViewModel>();
            await AppTestHost.WaitUntil(() => tab.Activities.Count == 1);
            var card = tab.Activities.Single();
            Assert.Equal((activityId, ActivityKind.RANGE_PRACTICE, "1"), (card.Id, card.ActivityKind, card.TotalScore));

            await app.Send("ActivitySelectedCommand 0");
            var report = await app.WaitFor<ActivityPracticeResultViewModel>();
            Assert.Equal("7Iron", report.UsedClubs.Single().Id);
            Assert.True(double.Parse(report.ActivityViewModels.OfType<BaseActivityClubViewModel>().Single().ClubAverage, CultureInfo.CurrentCulture) > 100, app.Output);
        }
    }
}
