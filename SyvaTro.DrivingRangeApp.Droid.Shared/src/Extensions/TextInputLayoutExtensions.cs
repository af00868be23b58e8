/*
 * Adds 3 dp of top padding to a TextInputLayout's error text.
 */
using Android.Widget;
using Google.Android.Material.TextField;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public static class TextInputLayoutExtensions
    {
        public static void PadErrorMessage(this TextInputLayout textInput)
        {
            // This finds the Material library's error TextView by its textinput_error id. If no
            // such view is found, nothing changes.
            var errorMessage = textInput.FindViewById<TextView>(Resource.Id.textinput_error);
            errorMessage?.SetPadding(0, (int)Conversions.DpToPx(3.0f, textInput.Context), 0, 0);
        }
    }
}
