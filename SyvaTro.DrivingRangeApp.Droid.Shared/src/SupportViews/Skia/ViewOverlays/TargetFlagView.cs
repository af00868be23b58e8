/*
 * Shows a target flag inflated from the TargetFlagView layout, with the model's Title in the
 * target number field and its Subtitle beneath, both in the title font. Through IOverlayOffsetView
 * it reports a left anchor, a positive X offset and a negative Y offset, each passed through
 * Convert.
 */
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using static Android.Views.ViewGroup;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays
{
    public class TargetFlagView : BaseOverlayView, IOverlayOffsetView
    {
        public float OffsetX => Convert(22.0f);
        public float OffsetY => -Convert(18.0f);
        public OverlayViewAnchor OverlayViewAnchor => OverlayViewAnchor.Left;

        public TargetFlagView(Context context, OverlayViewModel overlayTarget) : base(overlayTarget, context)
        {
            LayoutParameters = new RelativeLayout.LayoutParams(IntConvert(96.0f), IntConvert(50.0f));
            // The layout is inflated with this as parent but not attached, so its parameters
            // resolve against this view. AddView at the end attaches it once its text is set.
            View view = ((LayoutInflater)context.GetSystemService("layout_inflater")).Inflate(Resource.Layout.TargetFlagView, this, false);
            TextView targetNumberView = view.FindViewById<TextView>(Resource.Id.tvTargetNumber);
            targetNumberView.Text = overlayTarget.Title;
            targetNumberView.Typeface = TypefaceHelper.TitleFont(context.Assets);
            TextView subtitleView = view.FindViewById<TextView>(Resource.Id.tvTitle);
            subtitleView.Text = overlayTarget.Subtitle;
            subtitleView.Typeface = TypefaceHelper.TitleFont(context.Assets);
            // Gone rather than Invisible, so an empty subtitle takes no room.
            subtitleView.Visibility = !string.IsNullOrEmpty(overlayTarget.Subtitle) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

            // An empty Color keeps the text colours from the layout.
            if (!overlayTarget.Color.IsEmpty)
            {
                targetNumberView.SetTextColor(UIHelpers.SystemColorToAndroidColor(overlayTarget.Color));
                subtitleView.SetTextColor(UIHelpers.SystemColorToAndroidColor(overlayTarget.Color));
            }

            AddView(view);
        }
    }
}
