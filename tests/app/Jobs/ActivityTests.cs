using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using SyvaTro.Api.Range.Gql;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Settings;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport;
using Xunit;

namespace SyvaTro.Tests.App.Jobs
{
    [Collection("App")]
    public class ActivityTests
    {
        /// <summary>
        /// A practice played on the range shows in the activity tab (GraphQL list) and opens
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
            // The newest first, then the seeded past activities.
            await AppTestHost.WaitUntil(() => tab.Activities.Count == 5);
            var card = tab.Activities.First();
            Assert.Equal((activityId, ActivityKind.RANGE_PRACTICE, "1"), (card.Id, card.ActivityKind, card.TotalScore));

            await app.Send("ActivitySelectedCommand 0");
            var report = await app.WaitFor<ActivityPracticeResultViewModel>();
            Assert.Equal("7Iron", report.UsedClubs.Single().Id);
            Assert.True(double.Parse(report.ActivityViewModels.OfType<BaseActivityClubViewModel>().Single().ClubAverage, CultureInfo.CurrentCulture) > 100, app.Output);
        }

        /// <summary>
        /// The account's past activities from its other devices (seeded) are listed and each
        /// opens its report, with the numbers the server counts from the seeded shots and scores:
        /// the test's and the combine's scores, the session's clubs, the round's 37 on a par 36; a
        /// deleted one leaves the list.
        /// </summary>
        [Fact]
        public async Task PastTestCombineSessionAndRoundOpenTheirReportsAndOneIsDeleted()
        {
            await using var app = await AppTestHost.StartAsync();
            await Golfer.SignInAsync(app);
            await app.Send("FragmentInfo 1");
            var tab = await app.WaitFor<ActivityTabViewModel>();
            await AppTestHost.WaitUntil(() => tab.Activities.Count == 4);
            Assert.Equal(new[] { ActivityKind.TEST, ActivityKind.COMBINE_TEST, ActivityKind.SESSION, ActivityKind.COURSE_PLAY }, tab.Activities.Select(a => a.ActivityKind));

            var test = await OpenReport<TestCenterReportViewModel>(app, 0);
            Assert.Equal(new[] { $"{84.2f}" }, Overview(test));
            Assert.Equal(new[] { 86.7, 81.7 }, test.ActivityViewModels.OfType<TestCenterCombineActivityViewModel>().Select(t => t.ScoreValue));
            var combine = await OpenReport<CombineReportViewModel>(app, 1);
            Assert.Equal(new[] { $"{76.3f}", $"{14.2f}" }, Overview(combine));
            var session = await OpenReport<ShotAnalysisReportViewModel>(app, 2);
            Assert.Equal(new[] { "Driver", "7Iron" }, session.UsedClubs.Select(c => c.Type));
            Assert.All(session.ActivityViewModels.OfType<BaseActivityClubViewModel>(), c => Assert.True(double.Parse(c.ClubAverage, CultureInfo.CurrentCulture) > 50));
            var round = await OpenReport<CourseReportViewModel>(app, 3);
            Assert.Equal((9, "36", "37"), (round.HoleInfoList.Count, round.TotalScoreColumnViewModel.SubTitle, round.TotalScoreColumnViewModel.Values.Single().Value));

            // Deleting asks in the view's dialog, which the host answers from the next line.
            await app.Send("back");
            await app.Send("DeleteActivityCommand 2");
            await app.Answer(nameof(DialogResult.Delete));
            await AppTestHost.WaitUntil(() => tab.Activities.Count == 3 && tab.Activities.All(a => a.ActivityKind != ActivityKind.SESSION));
        }

        /// <summary>
        /// A game's report keeps each player of its leaderboard when one of them holds the
        /// activity's old player id.
        /// </summary>
        [Fact]
        public void APatchedLeaderboardKeepsEachPlayer()
        {
            RangeLeaderboardRecord Record(string id) => new RangeLeaderboardRecord { player = new LeaderboardPlayer { id = id, nickname = id, colorHex = "#FF0000" } };
            var activity = new RangeGameActivity { oldPlayerId = "old", leaderboard = new List<RangeLeaderboardRecord> { Record("old"), Record("other") } };
            Assert.Equal(new[] { "old", "other" }, activity.GetPatchedLeaderboard().Select(l => l.Player.Nickname));
        }

        private static async Task<T> OpenReport<T>(AppTestHost app, int index) where T : class, IMvxViewModel
        {
            if (app.Current is not ActivityTabViewModel)
            {
                await app.Send("back");
            }

            await app.Send($"ActivitySelectedCommand {index}");
            return await app.WaitFor<T>();
        }

        private static IEnumerable<string> Overview(TestCenterCombineReportViewModel report) =>
            report.PracticeReportCardModels.OfType<PracticeReportCard.OverviewValuesModel>().Single().OverviewItems.Select(i => i.Value);
    }
}
