/*
 * Pairs a profile field being edited with the callback that receives the dialog's string result.
 */
using SyvaTro.DrivingRangeApp.ViewModels.Settings;

namespace SyvaTro.DrivingRangeApp.Models.Settings
{
    public class EditProfileDialogInteraction
    {
        public EditProfileModels.EditProfileItemModel ItemModel { get; set; }

        public System.Action<string> OkCancelCallback { get; set; }
    }
}
