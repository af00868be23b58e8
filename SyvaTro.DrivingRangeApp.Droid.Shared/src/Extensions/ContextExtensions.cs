/*
 * Small Context helpers that show or hide the soft keyboard for a view through the
 * InputMethodManager, and look up drawable resource ids by name.
 */
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Views.InputMethods;
using Java.Net;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public static class ContextExtensions
    {
        public static void ShowKeyboard(this Context context, View view)
        {
            var imm = (InputMethodManager)context.GetSystemService(Context.InputMethodService);
            imm.ShowSoftInput(view, ShowFlags.Implicit);
        }

        public static void HideKeyboard(this Context context, View view)
        {
            var imm = (InputMethodManager)context.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.NotAlways);
        }

        /// <summary>
        /// Returns null only when resources is null. A name with no matching drawable yields 0, the
        /// value Resources.GetIdentifier uses for a missing resource.
        /// </summary>
        public static int? GetDrawableIdByFileName(this Context context, string fileName, Resources resources)
        {
            if (resources is null)
                return null;
            return resources.GetIdentifier(fileName, "drawable", context?.PackageName);
        }
    }
}
