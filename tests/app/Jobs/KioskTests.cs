using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.ViewModels.Home;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection;
using SyvaTro.DrivingRangeApp.ViewModels.Practice;
using Xunit;

namespace SyvaTro.Tests.App.Jobs
{
    [Collection("App")]
    public class KioskTests
    {
        /// <summary>
        /// On a device in kiosk mode the next player, a guest, goes from the root's tabs to
        /// practice on the range with no guest warning (on a range that asks for no membership).
        /// </summary>
        [Fact]
        public async Task AGuestPractisesAtTheKioskWithNoGuestWarning()
        {
            await using var app = await AppTestHost.StartAsync(changeSeed: seed => seed["site"]["isMembershipRequired"] = false, settings: settings => settings.KioskMode = true);
            var root = await app.WaitFor<RootViewModel>();
            await app.Send("ShowInitialViewModelsCommand");
            Assert.Equal(root.Tabs[typeof(QuickLoginConnectViewModel)], root.ItemIndex);
            await root.ShowHomeViewModelCommand.ExecuteAsync();
            await app.WaitFor<QuickLoginConnectViewModel>();
            await app.Send("PlayOnRangeCommand");
            await ((HomeViewModel)app.Current).StartPracticeCommand.ExecuteAsync();
            await app.WaitFor<BaySelectionViewModel>();
            await app.Send("SelectedBayItemChangedCommand 0");
            var practice = await app.WaitFor<PracticeViewModel>();
            Assert.True(practice.IsKioskModeEnabled);
        }
    }
}
