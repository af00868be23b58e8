using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using SyvaTro.Api.Range.Abstractions.Models.Facility;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using SyvaTro.DrivingRangeApp.ViewModels.Player;
using Xunit;

namespace SyvaTro.Tests.App.Jobs
{
    [Collection("App")]
    public class RegistrationTests
    {
        /// <summary>
        /// A new player picks two clubs, is refused a user name that is taken on the sign-up
        /// page, signs up under a free one and lands signed in, with the two clubs in the bag.
        /// </summary>
        [Fact]
        public async Task ANewPlayerSignsUpWithTheClubsPicked()
        {
            await using var app = await AppTestHost.StartAsync();
            await app.Send("CloseCommand");
            await app.WaitFor<GetStartedViewModel>();
            await app.Send("GetStartedCommand");
            var select = await app.WaitFor<SelectClubsOnboardingViewModel>();
            // The view gets these clubs once, in a state post when it first appears.
            var clubs = (List<BagClubModel>)typeof(SelectClubsOnboardingViewModel).GetField("_clubModels", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(select);
            select.ClubSelectedCommand.Execute(clubs.Single(c => c.BagClub?.Data.ClubHead.Type == "Driver"));
            select.ClubSelectedCommand.Execute(clubs.Single(c => c.BagClub?.Data.ClubHead.Type == "7Iron"));
            await app.Send("ActionCommand");
            await app.WaitFor<CreateProfileViewModel>();
            await app.Send("CreateProfileCommand");
            await app.WaitFor<LoginViewModel>();
            await app.Send("ExecuteOidcCommand");
            await app.Answer(Golfer.Email);
            await app.Answer("any-password");
            await app.Answer("newcomer@example.com");
            await app.Answer("newcomer-1");

            await app.WaitFor<MainActivityViewModel>();
            await app.Send("FragmentInfo 0");
            var profile = await app.WaitFor<PlayerProfileTabViewModel>();
            await AppTestHost.WaitUntil(() => app.Resolve<IProfileService>().InitializeTask?.IsSuccessfullyCompleted == true);
            Assert.Equal("newcomer", profile.PlayerNickname);
            await app.Send("ShowMyBagCommand");
            var bag = await app.WaitFor<PlayerMyBagOverViewModel>();
            await AppTestHost.WaitUntil(() => bag.ClubList?.Count(c => c.BagClub != null) == 2);
            Assert.Equal(new[] { "Driver", "7Iron" }, bag.ClubList.Where(c => c.BagClub != null).Select(c => c.BagClub.Data.ClubHead.Type));
        }

        /// <summary>
        /// On a partner's offer, a player without a profile who takes the create profile button is
        /// sent to the sign-up page.
        /// </summary>
        [Fact]
        public async Task APlayerWithoutAProfileIsSentFromAPartnerToSignUp()
        {
            await using var app = await AppTestHost.StartAsync();
            await app.Send("CloseCommand");
            await app.WaitFor<GetStartedViewModel>();
            var partner = new Partner { Id = "partner-1", Name = "Range Partner", Consents = new FacilityConsent[0] };
            typeof(SiteService).GetProperty(nameof(SiteService.Partners)).SetValue(app.Resolve<ISiteService>(), new List<Partner> { partner });
            await app.Resolve<IMvxNavigationService>().Navigate<PartnerViewModel, ActivityOnboardingParameters>(new ActivityOnboardingParameters());
            await app.WaitFor<PartnerViewModel>();

            await app.Send("PositiveCommand");
            await app.WaitFor<LoginViewModel>();
        }
    }
}
