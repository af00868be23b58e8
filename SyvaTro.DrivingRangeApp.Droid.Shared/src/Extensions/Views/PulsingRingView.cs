/*
 * Draws a stack of concentric white circles at 20% opacity, centered in a FrameLayout, that pulse
 * together. CreateView must be called first to build the rings. StartRingAnimations shows them and
 * gives each ring its own endless fade-and-shrink. StopRingAnimations clears the animations and
 * hides the rings. Dispose also releases the ring views.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using Shape = Android.Graphics.Drawables.Shapes.Shape;
using OvalShape = Android.Graphics.Drawables.Shapes.OvalShape;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
	[Register("syvatro.drivingrangeapp.views.PulsingRingView")]
	public class PulsingRingView : FrameLayout
	{
		private readonly List<View> _ringsList = new List<View>();

		protected PulsingRingView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public PulsingRingView(Context context) : base(context) { }

		public PulsingRingView(Context context, IAttributeSet attributeSet) : base(context, attributeSet) { }

		public void CreateView(Context context, int ringSpaceDp = 20, int ringDimensionDp = 142)
		{
			var ringDimension = (int) Conversions.DpToPx(ringDimensionDp, context);
			var ringSpacing = (int) Conversions.DpToPx(ringSpaceDp, context);

			// Each ring is one spacing smaller than the previous, down to the spacing itself. With
			// 142 and 20, sizes are 142, 122, 102, 82, 62, 42 and 22, giving seven rings. Larger
			// rings are added first, so smaller ones draw on top. Each call appends another full
			// set.
			while (ringDimension >= ringSpacing)
			{
				var ringParams = new LayoutParams(ringDimension, ringDimension) {Gravity = GravityFlags.Center};

				var ring = new View(context)
				{
					LayoutParameters = ringParams,
					Alpha = 0.2F
				};

				var ringBackground = GetRingBackground(ringDimension);
				ring.Background = ringBackground;

				ringDimension -= ringSpacing;
				_ringsList.Add(ring);
				AddView(ring);
			}
		}


		private ShapeDrawable GetRingBackground(int size)
		{
			var shape = new ShapeDrawable(new OvalShape());
			shape.SetIntrinsicWidth(size);
			shape.SetIntrinsicHeight(size);

			shape.Paint.Color = Color.White;
			return shape;
		}

		public void StartRingAnimations()
		{

			foreach (var ring in _ringsList)
			{
				ring.Visibility = ViewStates.Visible;

				var animation = CreateRingAnimation();
				ring.StartAnimation(animation);
			}
		}

		/// <summary>
		/// Fades from 1 to 0.8 and shrinks to 95% around the center over 800 ms, then reverses,
		/// repeating forever. Passing false lets each child animation keep its own interpolator.
		/// </summary>
		private AnimationSet CreateRingAnimation()
		{
			var fade = new AlphaAnimation(1F, 0.8F)
			{
				RepeatMode = RepeatMode.Reverse,
				RepeatCount = -1,
				Duration = 800
			};

			var scale = new ScaleAnimation(1F, 0.95F, 1F, 0.95F,
				Dimension.RelativeToSelf, 0.5F, Dimension.RelativeToSelf, 0.5F)
			{
				RepeatMode = RepeatMode.Reverse,
				RepeatCount = -1,
				Duration = 800
			};

			var animationSet = new AnimationSet(false);
			animationSet.AddAnimation(fade);
			animationSet.AddAnimation(scale);

			return animationSet;
		}

		public void StopRingAnimations()
		{

			// Invisible, not Gone, so the rings keep their layout space while stopped.
			foreach (var ring in _ringsList)
			{
				ring.ClearAnimation();
				ring.Visibility = ViewStates.Invisible;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (var ring in _ringsList)
				{
					ring?.Dispose();
				}
			}

			base.Dispose(disposing);
		}
	}

}
