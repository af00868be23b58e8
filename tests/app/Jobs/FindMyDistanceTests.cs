using System;
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models.Simulator;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Home;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance;
using Xunit;

namespace SyvaTro.Tests.App.Jobs
{
    [Collection("App")]
    public class FindMyDistanceTests
    {
        /// <summary>
        /// The signed-in golfer (granted a range membership) picks the first club of the bag,
        /// warms up, hits the six shots a club needs on the range's simulator (and one more that
        /// is deleted), and Done opens the report and updates the bag's average.
        /// </summary>
        [Fact]
        public async Task SixShotsWithAClubOpenTheFindMyDistanceReport()
        {
            await using var app = await AppTestHost.StartAsync(changeSeed: seed => seed["account"]["membershipExpiresAt"] = DateTimeOffset.UtcNow.AddDays(1));
            await Golfer.SignInAsync(app);
            await app.Send("FragmentInfo 2");
            await app.Send("PlayOnRangeCommand");
            await ((HomeViewModel)app.Current).StartFindMyDistanceCommand.ExecuteAsync();
            await app.WaitFor<BaySelectionViewModel>();
            await app.Send("SelectedBayItemChangedCommand 0");
            await app.WaitFor<FindMyDistanceInfoViewModel>();
            await app.Send("ContinueCommand");

            var clubs = await app.WaitFor<SelectClubsFromBagViewModel>();
            var club = ((ClubSelectionState.ClubsState)clubs.StateObservable.Value).ClubBagModels.First(c => !c.IsHeaderItem);
            clubs.ClubSelectedCommand.Execute(club);
            await app.Send("ActionCommand");
            await app.WaitFor<TargetLineSelectionViewModel>();
            await app.Send("ContinueCommand");
            await app.WaitFor<FindMyDistanceWarmupViewModel>();
            await app.Send("IAmReadyCommand");

            var fmd = await app.WaitFor<FindMyDistanceViewModel>();
            // A short shot that the golfer deletes counts in none of the club's distances.
            await app.Resolve<ISimulateShotService>().SimulateShotOnSiteServer(new SimulateShotRequest { Carry = 20, SpeedFactor = 50, SkipLiveMeasurements = true });
            await AppTestHost.WaitUntil(() => fmd.ShotsTaken.Count == 1);
            await app.Send("ShotDeletedCommand 0");
            await app.Answer("1");
            await app.Send("ConfirmDeletedShotCommand");
            for (var shot = 1; shot <= 6; shot++)
            {
                Assert.NotEqual(FindMyDistanceViewModel.FindMyDistanceActionButtonState.Done, fmd.ActionButtonState);
                await app.Resolve<ISimulateShotService>().SimulateShotOnSiteServer(new SimulateShotRequest { Carry = 140, SpeedFactor = 50, SkipLiveMeasurements = true });
                await AppTestHost.WaitUntil(() => fmd.ShotsTaken.Count == shot);
            }

            // Done opens the report.
            await app.Send("NextClubCommand");
            var report = await app.WaitFor<FindMyDistancePracticeResultViewModel>();
            Assert.Equal(club.BagClub.Id, report.UsedClubs.Single().Id);
            Assert.Equal(6, report.PracticeTableViewCollection.Single().Count);
            // The bag now holds the club's average, from shots of 140 m carry and more total; the
            // deleted shot is not among the stored distances.
            var bag = await app.Resolve<IBagRepository>().GetCurrentBag();
            Assert.InRange(bag.Single(c => c.BagClub?.Id == club.BagClub.Id).AverageDistanceInMeters, 140, 200);
            Assert.Equal(6, (await app.Resolve<IActivityRepositoryService>().GetLatestStrokesDistancesPerClub())[club.BagClub.Id].Count);
        }
    }
}
