/*
 * Builds a point marker with a distance label from a layout resource. The label shows the view
 * model's Subtitle on a white rounded background, and the point is filled with the overlay's color
 * and clipped to a circle. The marker is anchored East with a -5 dp X offset.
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
	public class CircleWithDistanceLabel : BaseOverlayView, IOverlayOffsetView
    {
        private GradientDrawable _distanceLabelBackground;

        public View Circle { get; set; }

		public TextView DistanceLabel { get; set; }

        public LinearLayout LabelContainer { get; set; }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        private GradientDrawable DistanceLabelBackground => _distanceLabelBackground ?? (_distanceLabelBackground = new GradientDrawable());

        public float OffsetX => -Convert(5);

        public float OffsetY => 0;

		public OverlayViewAnchor OverlayViewAnchor => OverlayViewAnchor.East;

		public CircleWithDistanceLabel(Context context, OverlayViewModel overlayViewModel) : base(overlayViewModel, context)
		{
			var inflatedView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.CircleWithDistanceLabel, this, false);
		    LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            
			DistanceLabel = inflatedView.FindViewById<TextView>(Resource.Id.tvDistanceLabel);
			DistanceLabel.Text = overlayViewModel.Subtitle;
            DistanceLabel.Typeface = ResourcesCompat.GetFont(context,Resource.Font.oswald_medium);
			DistanceLabel.SetTextColor(Colors.DistanceTargetTextColor.ToAndroidColor());
			DistanceLabelBackground.SetColor((int)Android.Graphics.Color.White);
			DistanceLabelBackground.SetCornerRadius(Convert(5));
			DistanceLabel.Background = DistanceLabelBackground;

			Circle = inflatedView.FindViewById<View>(Resource.Id.point);
			// An empty view-model color falls back to white so the point stays visible.
			Circle.SetBackgroundColor(overlayViewModel.Color.IsEmpty ? Android.Graphics.Color.White : overlayViewModel.Color.ToAndroidColor());
			Circle.OutlineProvider = new CircleOutlineProvider();
			Circle.ClipToOutline = true;

			AddView(inflatedView);
		}

		/// <summary>
		/// Removes the round clipping when out of bounds; false leaves the current state unchanged.
		/// Returns early if the circle or its Context is missing.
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
