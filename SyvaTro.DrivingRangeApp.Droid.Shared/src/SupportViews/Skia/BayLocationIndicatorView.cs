/*
 * Draws a bay marker: a filled circle showing the model's Title over four concentric white rings
 * that pulse while the bay is free. The constructor casts the overlay view model to
 * CountableOverlayTarget and subscribes to its PropertyChanged event. IsOccupied changes stop or
 * start the ring animations through SetSelected and recolour the circle, and Title changes update
 * the counter text. Dispose releases the circle drawable and the rings and unsubscribes from the
 * model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables.Shapes;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Core.View;

using Java.Lang;
using ShapeDrawable = Android.Graphics.Drawables.ShapeDrawable;
using GradientDrawable = Android.Graphics.Drawables.GradientDrawable;
using Shape = Android.Graphics.Drawables.Shapes.Shape;
using MvvmCross;
using MvvmCross.ViewModels;

using SyvaTro.DrivingRangeApp.Models.Onboarding;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia
{
	public class BayLocationIndicatorView
		: BaseOverlayView, IClickableOverlayView
	{
		private readonly TextView _counter;
		private readonly View _circleView;
		private readonly List<View> _rings;
		private bool _disposed;
		private GradientDrawable _gradientDrawable;
		public CountableOverlayTarget Model { get; }

		public BayLocationIndicatorView(Context context, OverlayViewModel overlayViewModel) : base(overlayViewModel,
			context)
		{
			// The as cast yields null for any other model type, and the next line then throws, so
			// this view requires a CountableOverlayTarget.
			Model = overlayViewModel as CountableOverlayTarget;
			Model.PropertyChanged += OnViewModelPropertyChanged;
			LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
				ViewGroup.LayoutParams.WrapContent);
			SetGravity(GravityFlags.CenterVertical);

			// A fixed 70-unit square that centres every child, so the stacking follows add order:
			// rings at the bottom, then the circle, then the counter.
			var indicatorLayout = new FrameLayout(context)
			{
				LayoutParameters = new FrameLayout.LayoutParams(IntConvert(70), IntConvert(70))
					{Gravity = GravityFlags.Center}
			};

			// ToList keeps the views the iterator produced; enumerating CreateRings again would
			// build new views, not the ones added and animated here.
			_rings = CreateRings(context, 70, 10).ToList();
			foreach (var ring in _rings)
				indicatorLayout.AddView(ring);

			var circleSize = IntConvert(30);

			AddView(indicatorLayout);

			_gradientDrawable = new GradientDrawable();
			_gradientDrawable.SetCornerRadius(circleSize / 2f); // Makes the view a circle
			_gradientDrawable.SetColor(overlayViewModel.Color.ToAndroidColor());

			_circleView = new View(context)
			{
				LayoutParameters = new FrameLayout.LayoutParams(circleSize, circleSize)
					{Gravity = GravityFlags.Center},
				OutlineProvider = new CircleOutlineProvider(),
				Background = _gradientDrawable
			};
			// Elevation lifts the circle; the counter gets the same translation Z below, and
			// because it is added later it draws above the circle instead of under it.
			ViewCompat.SetElevation(_circleView, IntConvert(6));
			indicatorLayout.AddView(_circleView);

			_counter = new TextView(context)
			{
				LayoutParameters = new FrameLayout.LayoutParams(circleSize, circleSize)
					{Gravity = GravityFlags.Center},
				Id = GenerateViewId(),
				Text = overlayViewModel.Title,
				Typeface = TypefaceHelper.TitleFont(context.Assets),
				TextSize = 15,
				Gravity = GravityFlags.Center
			};
			_counter.SetTextColor(Colors.DynamicBayShotCounterTextColor.ToAndroidColor());
			ViewCompat.SetTranslationZ(_counter, IntConvert(6));
			indicatorLayout.AddView(_counter);

			if (!Model.IsOccupied)
				StartRingAnimations();
			else
				StopRingAnimations();
		}

		private IEnumerable<View> CreateRings(Context context, int startSize = 70, int step = 10)
		{
			for (var i = 0; i < 4; i++)
			{
				// Sizes shrink by step on each of the four passes: with 70 and 10 the rings are
				// 70, 60, 50 and 40 before IntConvert.
				var size = IntConvert(startSize - (i * step));
				yield return new View(context)
				{
					Alpha = 0.3f,
					LayoutParameters = new FrameLayout.LayoutParams(size, size)
						{Gravity = GravityFlags.Center},
					Background = GetRingBackground(size)
				};
			}
		}

		/// <summary>
		/// A white oval sized to the ring; the ring's 0.3 alpha makes it translucent.
		/// </summary>
		private ShapeDrawable GetRingBackground(int size)
		{
			var ringBackground = new ShapeDrawable(new OvalShape());
			ringBackground.SetIntrinsicWidth(size);
			ringBackground.SetIntrinsicHeight(size);
			ringBackground.Paint.Color = Color.White;
			return ringBackground;
		}

		private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Model.IsOccupied))
			{
				// On the change to occupied the circle takes the model colour and the rings stop;
				// on the change back to free the rings start again.
				if (Model.IsOccupied)
				{
					SetSelected(true);
					// The circle is recoloured only on the change to occupied; on the change back
					// to free it keeps that colour.
					_gradientDrawable?.SetColor(Model.Color.ToAndroidColor());
				}
				else
					SetSelected(false);
			}
			else if (e.PropertyName == nameof(Model.Title))
			{
				_counter.Text = Model.Title;
			}
		}

		/// <summary>
		/// Selected means the rings are stopped and hidden; unselected means they pulse.
		/// </summary>
		public void SetSelected(bool selected)
		{
			if (selected)
				StopRingAnimations();
			else
				StartRingAnimations();
		}

		/// <summary>
		/// Fade and scale run together, each lasting 800 ms and reversing forever; the scale
		/// shrinks the ring to 95% around its centre.
		/// </summary>
		private AnimationSet CreateRingAnimation()
		{
			var fadeOut = new AlphaAnimation(1f, 0.8f)
			{
				RepeatMode = RepeatMode.Reverse,
				RepeatCount = Animation.Infinite,
				Duration = 800
			};

			var scaleOut = new ScaleAnimation(
				1, 0.95f,
				1, 0.95f,
				Dimension.RelativeToSelf, 0.5f,
				Dimension.RelativeToSelf, 0.5f
			)
			{
				RepeatMode = RepeatMode.Reverse,
				RepeatCount = Animation.Infinite,
				Duration = 800
			};

			var animationSet = new AnimationSet(false);
			animationSet.AddAnimation(fadeOut);
			animationSet.AddAnimation(scaleOut);
			return animationSet;
		}

		private void StartRingAnimations()
		{
			foreach (var ring in _rings)
			{
				// Made visible again because StopRingAnimations hides the rings.
				ring.Visibility = ViewStates.Visible;
				// Each ring gets its own new animation set on every start.
				var animationSet = CreateRingAnimation();
				ring.StartAnimation(animationSet);
			}
		}

		private void StopRingAnimations()
		{
			foreach (var ring in _rings)
			{
				// ClearAnimation ends the infinite animation; Invisible hides the ring but keeps
				// its space in the frame.
				ring.ClearAnimation();
				ring.Visibility = ViewStates.Invisible;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Guarded so the release below runs once even if Dispose is called again.
			if (_disposed)
				return;

			if (disposing)
			{
				_gradientDrawable?.Dispose();
				_gradientDrawable = null;

				if (_rings != null)
				{
					foreach (var item in _rings) 
						item.Dispose();
					
					_rings.Clear();
				}
				
				// Unsubscribing stops the model from calling back into a disposed view.
				Model.PropertyChanged -= OnViewModelPropertyChanged;
			}

			_disposed = true;
			
			base.Dispose(disposing);
		}
	}
}
