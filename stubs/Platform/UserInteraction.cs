// Stands in for the Android dialogs (the Android views' UserInteraction): each dialog prints its title, message and
// buttons on the console, and the next line read answers it: the OK button's text or 1 picks OK, any
// other line the cancel button.
using System;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Platforms.Console
{
    public class UserInteraction : IUserInteraction
    {
        private readonly PlatformConsole _console;

        public UserInteraction(PlatformConsole console)
        {
            _console = console;
        }

        public void Confirm(string message, Action okClicked, string title = null, string okButton = "OK", string cancelButton = "Cancel")
        {
            Confirm(message, result =>
            {
                if (result == UserInteractionResultType.Ok)
                {
                    okClicked();
                }
            }, title, okButton, cancelButton);
        }

        public void Confirm(string message, Action<UserInteractionResultType> answer, string title = null, string okButton = "OK", string cancelButton = "Cancel", bool okDestructive = false)
        {
            ConfirmAsync(message, title, okButton, cancelButton)
                .ContinueWith(result => answer(result.Result), TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        public async Task<UserInteractionResultType> ConfirmAsync(string message, string title = null, string okButton = "OK", string cancelButton = "Cancel")
        {
            var line = (await _console.AskAsync($"{Text(message, title)}  [1] {okButton}  [2] {cancelButton}"))?.Trim();
            return line == "1" || string.Equals(line, okButton, StringComparison.OrdinalIgnoreCase)
                ? UserInteractionResultType.Ok
                : UserInteractionResultType.Cancel;
        }

        public void Alert(string message, Action done = null, string title = null, string okButton = "OK", bool showImmersiveToolbar = false)
        {
            AlertAsync(message, title, okButton).ContinueWith(_ => done?.Invoke(), TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        public Task AlertAsync(string message, string title = null, string okButton = "OK", bool showImmersiveToolbar = false)
            => _console.AskAsync($"{Text(message, title)}  [{okButton}]");

        public void ClearAll() => _console.DismissAll();

        private static string Text(string message, string title)
            => string.IsNullOrEmpty(title) ? $"(dialog) {message}" : $"(dialog) {title}: {message}";
    }
}
