/*
 * Shows the model's Subtitle beside four pulsing white rings and a centre dot, inflated from the
 * targetlabel layout. The rings start pulsing at construction. SetSelected recolours the title;
 * when selected it stops the pulses and hides the rings, and it restarts them when deselected. The
 * view anchors at the middle, shifted left by Convert(25).
 */
using Android.Content;
using Android.Graphics.Drawables.Shapes;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using static Android.Views.ViewGroup;
using System.Drawing;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.AppCore.Extensions;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays
{
    /// <summary>
    /// Preserve keeps all members from being removed by the Xamarin linker.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class TargetLabelView : BaseOverlayView, IOverlayOffsetView
    {
        private readonly TextView _title;
        private readonly View _ring1, _ring2, _ring3, _ring4;

        public TargetLabelView(Context context, OverlayViewModel overlayTarget) : base(overlayTarget, context)
        {
            // Width wraps the content, and height is fixed at 50 dp, the size of the largest ring.
            var height = (int)Conversions.DpToPx(50, View: this);

            LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, height);
            View view = ((LayoutInflater)context.GetSystemService("layout_inflater")).Inflate(Resource.Layout.targetlabel, this, false);

            // Setup circles (rings)

            _ring1 = view.FindViewById(Resource.Id.ring1);
            _ring2 = view.FindViewById(Resource.Id.ring2);
            _ring3 = view.FindViewById(Resource.Id.ring3);
            _ring4 = view.FindViewById(Resource.Id.ring4);

            var center = view.FindViewById(Resource.Id.center);

            // Each pass shrinks the size by 10 dp, so ring1 to ring4 and the centre get white oval
            // backgrounds of 50, 40, 30, 20 and 10 dp intrinsic size.
            int ballSize = 50;

            foreach (var ring in new View[] { _ring1, _ring2, _ring3, _ring4, center })
            {
                int circleSize = (int)Conversions.DpToPx(ballSize, View: this);
                var ringBackground = GetRingBackground(circleSize);
                ring.Background = ringBackground;
                ballSize -= 10;
            }

            _title = view.FindViewById<TextView>(Resource.Id.tvTitle);
            _title.Text = overlayTarget.Subtitle;
            _title.Typeface = TypefaceHelper.TitleFont(context.Assets);

            AddView(view);

            StartRingAnimations();
        }

        private ShapeDrawable GetRingBackground(int size)
        {
            // A new drawable is made for each view, so the five backgrounds share no state.
            var shape = new ShapeDrawable(new OvalShape());
            shape.SetIntrinsicWidth(size);
            shape.SetIntrinsicHeight(size);
            shape.Paint.Color = Android.Graphics.Color.White;

            return shape;
        }

        public float OffsetX => -Convert(25f);
        public float OffsetY => -Convert(0);
        public OverlayViewAnchor OverlayViewAnchor => OverlayViewAnchor.Middle;

        public void SetSelected(bool isSelected)
        {
            // Selected gives an orange title background with white text; unselected gives a white
            // background with the primary text colour. The background is tinted through a colour
            // filter, so the layout must give the title a background.
            var titleColor = isSelected ? Colors.SyvaTroOrange : System.Drawing.Color.White;
            _title.Background.SetColorFilter(titleColor.ToNativeColor());

            var textTitleColor = isSelected ? System.Drawing.Color.White : Colors.PrimaryTextColor;
            _title.SetTextColor(textTitleColor.ToNativeColor());

            if (isSelected)
            {
                StopRingAnimations();
            }
            else
            {
                StartRingAnimations();
            }
        }

        /// <summary>
        /// Each ring gets its own set: alpha goes from 1 to 0.8 and scale from 1 to 0.95 about the
        /// ring's centre. Both run for 800 ms and reverse forever, so one dip and return takes 1600
        /// ms. Passing false lets each animation keep its own interpolator.
        /// </summary>
        private Android.Views.Animations.AnimationSet CreateRingAnimation()
        {
            var fadeOut = new Android.Views.Animations.AlphaAnimation(1f, 0.8f)
            {
                RepeatMode = Android.Views.Animations.RepeatMode.Reverse,
                RepeatCount = Android.Views.Animations.Animation.Infinite,
                Duration = 800
            };

            var scaleOut = new Android.Views.Animations.ScaleAnimation(
                1f, 0.95f,
                1f, 0.95f,
                Android.Views.Animations.Dimension.RelativeToSelf, 0.5f,
                Android.Views.Animations.Dimension.RelativeToSelf, 0.5f)
            {
                RepeatMode = Android.Views.Animations.RepeatMode.Reverse,
                RepeatCount = Android.Views.Animations.Animation.Infinite,
                Duration = 800
            };

            var set = new Android.Views.Animations.AnimationSet(false);
            set.AddAnimation(fadeOut);

            set.AddAnimation(scaleOut);

            return set;
        }

        /// <summary>
        /// Only the four rings pulse; the centre dot stays still. Making each ring visible first
        /// undoes StopRingAnimations.
        /// </summary>
        private void StartRingAnimations()
        {
            foreach (View ring in new View[] { _ring1, _ring2, _ring3, _ring4 })
            {
                ring.Visibility = ViewStates.Visible;
                var set = CreateRingAnimation();
                ring.StartAnimation(set);
            }
        }

        private void StopRingAnimations()
        {
            foreach (View ring in new View[] { _ring1, _ring2, _ring3, _ring4 })
            {
                ring.ClearAnimation();
                // Invisible rather than Gone, so hidden rings keep their layout space.
                ring.Visibility = ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Disposes the four rings and the title, skipping any that are null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var ring in new View[] { _ring1, _ring2, _ring3, _ring4, _title })
                {
                    ring?.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
