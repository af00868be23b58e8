/*
 * Overlay that draws a 10 dp white dot centered inside a wrap-content layout, anchored at its
 * center with no offset.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using AColor = Android.Graphics.Color;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays
{
	public class CircleView : BaseOverlayView, IOverlayOffsetView
    {
		public float OffsetX => 0;

		public float OffsetY => 0;

		public OverlayViewAnchor OverlayViewAnchor => OverlayViewAnchor.Center;

		public CircleView(Context context, OverlayViewModel overlayViewModel) : base(overlayViewModel, context)
		{
			LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			SetGravity(GravityFlags.Center);

			var circlediameter = IntConvert(10);

			var circle = new View(context)
			{
				LayoutParameters = new RelativeLayout.LayoutParams(circlediameter, circlediameter)
			};

		    // The using block disposes the drawable's managed wrapper once it is assigned; the
		    // view keeps its own reference to the background.
		    using (var circleBackground = new GradientDrawable())
		    {
			    circleBackground.SetColor((int) AColor.White);
			    circleBackground.SetCornerRadius(circlediameter/2f);
			    circle.Background = circleBackground;
			    AddView(circle);
			}
        }
    }
}
