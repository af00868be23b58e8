// Stands in for the Android progress overlay (the Android views' ProgressHudService): each status is printed on the
// console; there is no overlay to dismiss.
using System;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Platforms.Console
{
    public class ProgressHudService : IProgressHudService
    {
        private readonly PlatformConsole _console;

        public ProgressHudService(PlatformConsole console)
        {
            _console = console;
        }

        public void Show(string status = null, float? progress = null)
            => _console.Output.WriteLine(progress == null ? $"(progress) {status}" : $"(progress) {status} {progress:P0}");

        public Task ShowAsync(string status = null, float? progress = null)
        {
            Show(status, progress);
            return Task.CompletedTask;
        }

        public void ShowInfoWithStatus(string status) => _console.Output.WriteLine($"(info) {status}");

        public void ShowErrorWithStatus(string status) => _console.Output.WriteLine($"(error) {status}");

        /// <summary>
        /// Waits the given milliseconds after printing; 0 returns at once.
        /// </summary>
        public Task ShowSuccessWithStatus(string status, int delay = 0)
        {
            _console.Output.WriteLine($"(success) {status}");
            return Task.Delay(delay);
        }

        public void Dismiss(TimeSpan delay = default)
        {
        }
    }
}
