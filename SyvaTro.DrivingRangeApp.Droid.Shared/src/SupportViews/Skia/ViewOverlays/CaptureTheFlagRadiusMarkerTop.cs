/*
 * Builds the capture-the-flag radius marker from a layout resource: a distance label on a white
 * rounded background, a radius label on a background in the overlay's color, and a circle clipped
 * to a round outline. The label texts come from the view model's FormattedDistance and Subtitle.
 * IOverlayOffsetView anchors the marker East with a -5 dp X offset, and SetOutOfBounds can drop
 * the circle's round clipping.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using Resource = SyvaTro.DrivingRangeApp.Droid.Shared.Resource;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays
{
	/// <summary>
	/// Overlay used to mark the radius of Capture the Flag
	/// </summary>
	public class CaptureTheFlagRadiusMarkerTop : BaseOverlayView, IOverlayOffsetView
    {
		/// <summary>
		/// Label backgrounds are created on first use through the properties below and reused
		/// afterwards.
		/// </summary>
		private GradientDrawable _distanceLabelBackground;
		private GradientDrawable _radiusLabelBackground;

		public View Circle { get; set; }

		public TextView DistanceLabel { get; set; }

		public TextView RadiusLabel { get; set; }

		public LinearLayout DistanceLabelContainer { get; set; }

		public LinearLayout RadiusLabelContainer { get; set; }

		private GradientDrawable DistanceLabelBackground => _distanceLabelBackground ?? (_distanceLabelBackground = new GradientDrawable());

		private GradientDrawable RadiusLabelBackground => _radiusLabelBackground ?? (_radiusLabelBackground = new GradientDrawable());

		public float OffsetX => -Convert(5);

		public float OffsetY => 0;

		public OverlayViewAnchor OverlayViewAnchor => OverlayViewAnchor.East;

		public CaptureTheFlagRadiusMarkerTop(Context context, OverlayViewModel overlayViewModel) : base(overlayViewModel, context)
		{
			// The layout is inflated with this as parent for layout parameters but not attached,
			// then added explicitly at the end of the constructor.
			var inflatedView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.CaptureTheFlagRadiusMarkerTop, this, false);
		    LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

		    DistanceLabel = inflatedView.FindViewById<TextView>(Resource.Id.tvDistanceLabel);
			DistanceLabel.Text = overlayViewModel.FormattedDistance;
            DistanceLabel.Typeface = ResourcesCompat.GetFont(context, Resource.Font.oswald_medium);
			DistanceLabel.SetTextColor(Colors.DistanceTargetTextColor.ToAndroidColor());
			DistanceLabelBackground.SetColor((int)Android.Graphics.Color.White);
			DistanceLabelBackground.SetCornerRadius(Convert(5));
			DistanceLabel.Background = DistanceLabelBackground;

			RadiusLabel = inflatedView.FindViewById<TextView>(Resource.Id.tvRadiusLabel);
			RadiusLabel.Text = overlayViewModel.Subtitle;
            RadiusLabel.Typeface = ResourcesCompat.GetFont(context, Resource.Font.oswald_medium);
			RadiusLabelBackground.SetColor((int)overlayViewModel.Color.ToAndroidColor());
			RadiusLabelBackground.SetCornerRadius(Convert(5));
			RadiusLabel.Background = RadiusLabelBackground;

			Circle = inflatedView.FindViewById<View>(Resource.Id.circle);
			// The outline provider together with ClipToOutline crops the circle view to a round
			// shape.
			Circle.OutlineProvider = new CircleOutlineProvider();
			Circle.ClipToOutline = true;

			AddView(inflatedView);
		}

		/// <summary>
		/// Only removes the round clipping; passing false does nothing, so clipping is not
		/// restored. Returns early if the circle or its Context is missing.
		/// </summary>
		public void SetOutOfBounds(bool isOutOfBounds)
        {
	        if (Circle == null || Circle.Context == null)
	        {
                return;
	        }

            if (isOutOfBounds)
            {
                Circle.OutlineProvider = null;
                Circle.ClipToOutline = false;
            }
        }
	}
}
