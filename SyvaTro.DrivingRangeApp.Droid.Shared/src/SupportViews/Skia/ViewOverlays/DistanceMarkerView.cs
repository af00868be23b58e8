/*
 * Builds an overlay marker that shows an overlay model's title as centred text on a white rounded
 * background, with no offset. The constructor does all the work: it sets a fixed size, adds one
 * text child and then assigns the background drawable.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using Color = Android.Graphics.Color;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays
{
	/// <summary>
	/// Fixed 45x20 dp white rounded box with the centred title text.
	/// </summary>
	public sealed class DistanceMarkerView : BaseOverlayView, IOverlayOffsetView
	{
		private GradientDrawable _gradientDrawable;

		/// <summary>
		/// The drawable is created on first access, so the colour, corner radius and Background
		/// assignment in the constructor all act on one instance.
		/// </summary>
		private GradientDrawable GradientDrawable => _gradientDrawable ?? (_gradientDrawable = new GradientDrawable());

		public float OffsetX => 0;
		public float OffsetY => 0;
		/// <summary>
		/// Unlike CircleView, which anchors at Center, this marker reports an East anchor, still
		/// with zero offsets.
		/// </summary>
		public OverlayViewAnchor OverlayViewAnchor => OverlayViewAnchor.East;

		public DistanceMarkerView(Context context, OverlayViewModel overlayViewModel) : base(overlayViewModel, context)
		{
			// The size is fixed, so longer titles at 12 sp may be cut off.
			LayoutParameters = new RelativeLayout.LayoutParams(IntConvert(45), IntConvert(20));

			var textView = new TextView(context)
			{
				Id = GenerateViewId(),
				Text = overlayViewModel.Title,
				Typeface = TypefaceHelper.TitleFont(context.Assets),
				TextSize = 12,
				TextAlignment = TextAlignment.Center
			};

			SetGravity(GravityFlags.Center);

			// The text view only wraps its content, so the centre gravity set on the parent
			// positions it inside the fixed box.
			var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			textView.LayoutParameters = layoutParams;

			textView.SetTextColor(ColorExtensions.ToAndroidColor(Colors.DistanceTargetTextColor));
			AddView(textView);

			GradientDrawable.SetColor((int)Color.White);
			GradientDrawable.SetCornerRadius(Convert(2.5f));
			Background = GradientDrawable;
		}
	}
}
