/*
 * Exposes SwitchCompat's Checked property as a method that assigns the passed flag directly.
 */
using AndroidX.AppCompat.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public static class SwitchExtensions
    {
        public static void SetChecked(this SwitchCompat switchCompat, bool isChecked)
        {
            switchCompat.Checked = isChecked;
        }
    }
}
