/*
 * Covers the settings screen opened from the profile tab of a signed-in golfer: a change of unit
 * system must reach both the settings row and the formatting service, signing out must keep the
 * same main screen but log the activity tab out, and the debug toggle must be refused to this
 * golfer.
 */
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;
using SyvaTro.DrivingRangeApp.ViewModels.Player;
using SyvaTro.DrivingRangeApp.ViewModels.Settings;
using SyvaTro.DrivingRangeApp.ViewModels.Settings.Preferences;
using Xunit;
using static SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;

namespace SyvaTro.Tests.App.Jobs
{
    [Collection("App")]
    public class SettingsTests
    {
        /// <summary>
        /// Picking other units shows on the settings row and in the units the screens format
        /// with; signing out leaves the app signed out.
        /// </summary>
        [Fact]
        public async Task UnitsChangeReachesTheScreensAndSignOutSignsOut()
        {
            await using var app = await AppTestHost.StartAsync();
            var main = await Golfer.SignInAsync(app);
            await app.Send("FragmentInfo 0");
            await app.WaitFor<PlayerProfileTabViewModel>();
            await app.Send("ShowSettingsCommand");
            var settings = await app.WaitFor<SettingsViewModel>();
            var unitsRow = settings.SettingsModels.OfType<SettingsItemModel>().Single(m => m.NextViewModel == typeof(UnitsPreferenceViewModel));
            var unitSystems = app.Resolve<IUnitSystemInfoService>();
            // Whichever system is not current becomes the target, so the test changes units from
            // either starting setting.
            var target = unitSystems.Current == unitSystems.Us ? unitSystems.European : unitSystems.Us;
            Assert.Equal(unitSystems.Current.DisplayName, unitsRow.Value);

            // Rows are selected by their position in SettingsModels, looked up here rather than
            // fixed.
            await app.Send($"ItemSelectedCommand {settings.SettingsModels.IndexOf(unitsRow)}");
            var units = await app.WaitFor<UnitsPreferenceViewModel>();
            await app.Send($"SelectionChangedCommand {units.SettingsModels.IndexOf(units.SettingsModels.Single(m => m.Text == target.DisplayName))}");
            // The row object read before the change now shows the new name, so it is updated in
            // place.
            Assert.Equal(target.DisplayName, unitsRow.Value);
            // The carry unit shows the change reached formatting: yds for the US system, m for the
            // other.
            Assert.Equal(target == unitSystems.Us ? "yds" : "m", app.Resolve<IPropertyInfoService>().GetMeasurementPropertyFormatInfo("Carry").ShortUnit);

            await app.Send("back");
            await app.Send("SignOutCommand");
            // The reply 1 confirms the sign-out prompt.
            await app.Send("1");
            // Signing out returns to the same main screen instance rather than building a new one.
            Assert.Same(main, await app.WaitFor<MainActivityViewModel>());
            await app.Send("FragmentInfo 1");
            Assert.True((await app.WaitFor<ActivityTabViewModel>()).IsLoggedOut);
        }

        /// <summary>
        /// The debug menu is for employees only; the seeded golfer's triple tap is refused.
        /// </summary>
        [Fact]
        public async Task DebugModeRefusesTheGolfer()
        {
            await using var app = await AppTestHost.StartAsync();
            var main = await Golfer.SignInAsync(app);
            await app.Send("FragmentInfo 0");
            await app.WaitFor<PlayerProfileTabViewModel>();
            await app.Send("ShowSettingsCommand");
            await app.WaitFor<SettingsViewModel>();

            // The refusal arrives as printed text; OK dismisses it.
            Assert.Contains("You need to be logged in!", await app.Send("ToggleDebugCommand"));
            await app.Send("OK");
            Assert.False(app.Resolve<IDebugSettingsService>().IsDebugEnabled);
            // Neither the debug flag nor the main screen's debug menu changed.
            Assert.Empty(main.DebugMenuItems);
        }
    }
}
