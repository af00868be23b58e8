/*
 * Starts the app with no server, after writing a version-tracking record and adjusting settings,
 * then checks which view model is current once start-up settles. It also checks whether the
 * temporary-account flag is still set, across three combinations of kiosk mode and sign-in state.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Host;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using Xunit;

namespace SyvaTro.Tests.App.Services
{
    /// <summary>
    /// App.SetupAppStart after this version has run before; a fresh install's what's new is the
    /// host test's.
    /// </summary>
    [Collection("App")]
    public class AppStartTests
    {
        [Theory]
        [InlineData(false, false, typeof(GetStartedViewModel))]
        [InlineData(false, true, typeof(MainActivityViewModel))]
        [InlineData(true, true, typeof(RootViewModel))]
        public async Task TheStartScreenFollowsTheSignInAndKioskMode(bool kiosk, bool signedIn, Type start)
        {
            await using var app = await AppTestHost.StartAsync(server: false, settings: settings =>
            {
                // Before start, records the entry assembly's own version, so the app does not
                // treat this run as a first launch and goes straight to the start screen under
                // test.
                File.WriteAllText(Path.Combine(Environment.GetEnvironmentVariable(Program.DataDirectoryVariable), "version-tracking.json"),
                    $"{{ \"Versions\": [ \"{Assembly.GetEntryAssembly().GetName().Version}\" ] }}");
                settings.KioskMode = kiosk;
                settings.TemporaryAccount = !signedIn;
                // A signed-out case leaves the expiry at its default, and a signed-in one gets a
                // token that is valid for another hour.
                settings.AccessTokenExpiration = signedIn ? DateTimeOffset.UtcNow.AddHours(1) : default;
            });

            Assert.IsType(start, app.Current);
            // Kiosk mode discards the sign-in.
            Assert.Equal(!signedIn || kiosk, app.Resolve<ISettingsService>().TemporaryAccount);
        }
    }
}
