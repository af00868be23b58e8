/*
 * Declares confirm and alert dialogs, each in a callback form and an awaitable form, plus
 * ClearAll.
 */
using System;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Models;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Used for the dialogs available on all platforms.
    /// </summary>
    public interface IUserInteraction
    {
        /// <summary>
        /// This overload's action stands for the OK case only. The next overload passes a
        /// UserInteractionResultType to its callback and can mark the OK button as destructive
        /// through okDestructive.
        /// </summary>
        void Confirm(string message, Action okClicked, string title = null, string okButton = "OK", string cancelButton = "Cancel");

        void Confirm(string message, Action<UserInteractionResultType> answer, string title = null, string okButton = "OK", string cancelButton = "Cancel", bool okDestructive = false);

        Task<UserInteractionResultType> ConfirmAsync(string message, string title = null, string okButton = "OK", string cancelButton = "Cancel");

        void Alert(string message, Action done = null, string title = null, string okButton = "OK", bool showImmersiveToolbar = false);

        Task AlertAsync(string message, string title = null, string okButton = "OK", bool showImmersiveToolbar = false);

        void ClearAll();
    }
}
