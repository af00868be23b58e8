/*
 * An image view that shows the back icon, accepts clicks and focus, and is clipped to a circle.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using AndroidX.Core.Content;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using ImageView = AndroidX.AppCompat.Widget.AppCompatImageView;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
    [global::Android.Runtime.Register("syvatro.drivingrangeapp.views.BackButton")]
    public class BackButton : ImageView
    {
        /// <summary>
        /// The wrapper constructor skips SetProperties, so an instance created this way gets none
        /// of the icon or clipping setup.
        /// </summary>
        protected BackButton(global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public BackButton(Context context) : base(context)
        {
            SetProperties(context);
        }

        public BackButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetProperties(context);
        }

        public BackButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            SetProperties(context);
        }

        private void SetProperties(Context context)
        {
            Clickable = true;
            Focusable = true;
            // Mutate gives this view its own drawable state, so tinting it does not affect other
            // users of the same resource.
            var backDrawable = ContextCompat.GetDrawable(context, Resource.Drawable.ic_menu_back).Mutate();
            SetImageDrawable(backDrawable);
            OutlineProvider = new CircleOutlineProvider();
            ClipToOutline = true;
        }
    }
}
