/*
 * Extension methods on a card view, video view, image view, text input layout, BigButton and any
 * View. Each returns a fixed string naming a custom binding target and ignores its view argument.
 * The receiver type only limits which views each name can be requested from.
 */
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using Google.Android.Material.TextField;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Bindings
{
    public static class CustomAndroidPropertyBindingExtensions
    {
        /// <summary>
        /// Returns the binding target names that the custom target bindings are registered under.
        /// </summary>
        public static string BindFocusChanged(this View view)
        {
            return "FocusChanged";
        }

        public static string BindTestIdentifier(this View view)
        {
            return "TestIdentifier";
        }

        public static string BindCardViewBackgroundColor(this CardView cardView)
        {
            return "CardViewBackgroundColor";
        }

        public static string BindVideoUri(this VideoView videoView)
        {
            return "VideoUri";
        }

        public static string BindImagePath(this ImageView imageView)
        {
            return "ImagePath";
        }

        /// <summary>
        /// "Enabled" is offered only on BigButton, so other views cannot request this target name
        /// through these extensions.
        /// </summary>
        public static string BindEnabled(this BigButton bigButton)
        {
            return "Enabled";
        }

        public static string BindValidationType(this TextInputLayout textInputLayout)
        {
            return "ValidationType";
        }
    }
}
