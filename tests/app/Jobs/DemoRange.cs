using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.ViewModels.Home;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection;

namespace SyvaTro.Tests.App.Jobs
{
    /// <summary>
    /// Demo mode as a guest starts it, with no server: Home's demo tile, then an activity started
    /// from Home on the demo's fixed range, at its first bay.
    /// </summary>
    internal static class DemoRange
    {
        /// <param name="app">An app already started on what's new; a new one when null.</param>
        public static async Task<AppTestHost> StartAtHomeAsync(AppTestHost app = null)
        {
            app ??= await AppTestHost.StartAsync(server: false);
            foreach (var line in new[] { "CloseCommand", "PlayAsGuestCommand", "FragmentInfo 2", "PlayOnRangeCommand", "StartDemoCommand" })
            {
                await app.Send(line);
            }

            await app.WaitFor<DemoInfoViewModel>();
            foreach (var line in new[] { "StartDemoCommand", "FragmentInfo 2", "PlayOnRangeCommand" })
            {
                await app.Send(line);
            }

            await app.WaitFor<HomeViewModel>();
            return app;
        }

        /// <summary>
        /// Runs the start (a Home command) and picks the fixed range and its first bay.
        /// </summary>
        public static async Task StartActivityAsync(AppTestHost app, Task start)
        {
            await start;
            await app.WaitFor<BayTypeSelectionViewModel>();
            await app.Send("SelectFixedRangeCommand");
            await app.WaitFor<BaySelectionViewModel>();
            await app.Send("SelectedBayItemChangedCommand 0");
        }
    }
}
