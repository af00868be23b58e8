/*
 * Hosts a Skia rendering over a background image. Init stacks a texture canvas on an ImageView and
 * pins the canvas's four edges to the image, so the drawing covers the image bounds. Assigning
 * Rendering registers it with the canvas renderer and with the shared SkiaRenderLoopController,
 * whose loop callback posts a render request for the canvas to the main thread. OnResume and
 * OnPause toggle IsVisible and subscribe or unsubscribe the rendering's NeedsDisplayEvent; while
 * the view is visible, that event restarts the shared loop if it is paused. Disposal unregisters
 * the rendering before releasing the child views.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using SkiaSharp;
using SyvaTro.DrivingRangeApp.Skia.Interfaces;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.TMSkiaTextureView;
using SkiaRenderer = SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.TMSkiaTextureView.TMSKGLTextureViewRenderer;
using SkiaCanvas = SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.TMSkiaTextureView.TMSKGLTextureView;
using Orientation = Android.Media.Orientation;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia
{
	[Register("syvatro.drivingrangeapp.droid.supportviews.skia.BaseSkiaView")]
	public class BaseSkiaView : ConstraintLayout
	{
		/// <summary>
		/// Bound to the context's main looper, so every posted action runs on the UI thread;
		/// RunOnUiThread stops posting once the handler reports that it is being disposed.
		/// </summary>
		private readonly HandlerEx _handler;

		private ISkiaRendering _rendering;
		/// <summary>
		/// True while the current rendering is registered with the renderer and the loop
		/// controller; it stops a repeated assignment of the same rendering from registering it a
		/// second time.
		/// </summary>
		private bool _didAdd;
		private bool _isDisposing;

		public SkiaBackgroundImage BackgroundImage { get; set; }
		private SkiaRenderer SkiaRenderer { get; set; }
		public SkiaCanvas SkiaCanvas { get; set; }

		public ISkiaRendering Rendering
		{
			get => _rendering;
			set
			{
				// Setting null or a different rendering hides the current rendering and unregisters
				// it from the renderer and the shared loop before the field is replaced.
				var wasVisible = IsVisible;
				if (value != _rendering)
				{
					// Both calls read the field through Rendering, so they must run before the
					// assignment below for OnWillHide and the unregistration to reach the outgoing
					// rendering.
					OnPause();
					RemoveRendering();
				}

				_rendering = value;

				// _didAdd is cleared by RemoveRendering, so a replacement rendering is registered
				// here.
				if (!_didAdd && _rendering != null)
				{
					_rendering.InvalidateCache();
					SkiaRenderer.Rendering = _rendering;
					SkiaRenderLoopController.Instance.AddRendering(_rendering, OnRenderLoop);
					_didAdd = true;
				}

				// A replacement set while the view is shown is shown in its place.
				if (wasVisible)
					OnResume();
			}
		}

		/// <summary>
		/// Callback the loop controller holds for this rendering; it only queues a canvas render on
		/// the UI thread, and the null check covers the canvas being cleared in Dispose.
		/// </summary>
		private bool OnRenderLoop()
		{
			RunOnUiThread(() =>
			{
				SkiaCanvas?.RequestRender();
			});
			return true;
		}

		public bool IsRotated => ImageOrientation != Orientation.Normal;
		public bool IsVisible { get; protected set; }
		public Orientation ImageOrientation { get; private set; } = Orientation.Normal;

		public BaseSkiaView(Context context) : base(context)
		{
			_handler = new HandlerEx(context.MainLooper);
			Init();
		}

		private void Init()
		{
			// Fills the parent in both directions.
			LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);

			BackgroundImage = new SkiaBackgroundImage(Context)
			{
				Id = GenerateViewId()
			};
			// The image wraps its content with adjusted bounds, and the canvas edges are connected
			// to the image edges below, so the canvas takes whatever size the image ends up with.
			BackgroundImage.SetScaleType(ImageView.ScaleType.CenterCrop);
			BackgroundImage.SetAdjustViewBounds(true);
			AddView(BackgroundImage);
			var constraintSet = new ConstraintSet();
			constraintSet.ConstrainHeight(BackgroundImage.Id, LayoutParams.WrapContent);
			constraintSet.ConstrainWidth(BackgroundImage.Id, LayoutParams.WrapContent);

			SkiaRenderer = new SkiaRenderer();
			SkiaCanvas = new SkiaCanvas(Context, SkiaRenderer)
			{
				Id = GenerateViewId()
			};
			AddView(SkiaCanvas);

			constraintSet.Connect(SkiaCanvas.Id, ConstraintSet.Top, BackgroundImage.Id,
				ConstraintSet.Top, 0);
			constraintSet.Connect(SkiaCanvas.Id, ConstraintSet.Left, BackgroundImage.Id,
				ConstraintSet.Left, 0);
			constraintSet.Connect(SkiaCanvas.Id, ConstraintSet.Right, BackgroundImage.Id, ConstraintSet.Right, 0);
			constraintSet.Connect(SkiaCanvas.Id, ConstraintSet.Bottom, BackgroundImage.Id,
				ConstraintSet.Bottom, 0);
			// Applied after both views are added, because the constraints refer to their generated
			// ids.
			constraintSet.ApplyTo(this);

			// A non-opaque canvas lets the background image show through the parts the Skia
			// drawing leaves transparent.
			SkiaCanvas.SetOpaque(false);
		}

		/// <summary>
		/// Guarded by IsVisible, so repeated calls subscribe only once; with no rendering set,
		/// IsVisible stays false and nothing happens.
		/// </summary>
		public virtual void OnResume()
		{
			if (!IsVisible)
			{
				if (Rendering != null)
				{
					IsVisible = true;
					Rendering.NeedsDisplayEvent += OnRenderingNeedsDisplay;
					Rendering.OnWillAppear();
				}
			}
		}

		/// <summary>
		/// Mirror of OnResume: the rendering is told it will hide before its display event is
		/// unsubscribed.
		/// </summary>
		public virtual void OnPause()
		{
			if (IsVisible)
			{
				if (Rendering != null)
				{
					IsVisible = false;
					Rendering.OnWillHide();
					Rendering.NeedsDisplayEvent -= OnRenderingNeedsDisplay;
				}
			}
		}

		public virtual void UpdateRotation(Orientation imageOrientation = Orientation.Normal)
		{
		}

		/// <summary>
		/// Display requests are ignored while hidden; otherwise they restart the shared loop from
		/// the UI thread.
		/// </summary>
		public void OnRenderingNeedsDisplay(object sender, EventArgs e)
		{
			if (!IsVisible) return;

			RunUpdateLoop();
		}

		/// <summary>
		/// Clears the renderer's reference, unsubscribes the display event and unregisters from the
		/// shared loop; clearing _didAdd lets the next assignment register again.
		/// </summary>
		private void RemoveRendering()
		{
			if (Rendering != null)
			{
				if (SkiaRenderer != null)
					SkiaRenderer.Rendering = null;
				Rendering.NeedsDisplayEvent -= OnRenderingNeedsDisplay;
				SkiaRenderLoopController.Instance.RemoveRendering(Rendering);
				_didAdd = false;
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			// Set first so that RunUpdateLoop actions already posted to the handler return without
			// restarting the loop.
			_isDisposing = disposing;
			if (disposing)
			{
				RemoveRendering();

				SkiaCanvas?.Dispose();
				SkiaCanvas = null;
				BackgroundImage?.Dispose();
				BackgroundImage = null;
			}

			base.Dispose(disposing);
		}

		private void RunUpdateLoop()
		{
			RunOnUiThread(() =>
			{
				if (_isDisposing)
					return;

				// The loop is only started when paused, so a stream of display requests does not
				// restart a loop that is already running.
				if (SkiaRenderLoopController.Instance.IsPaused)
				{
					SkiaRenderLoopController.Instance.Start();
				}
			});
		}

		/// <summary>
		/// Always posts, even from the UI thread, so the action runs later rather than inline.
		/// </summary>
		protected void RunOnUiThread(Action action)
		{
			if (!_handler.IsDisposing)
				_handler.Post(action);
		}
	}

	/// <summary>
	/// ImageView that raises OnImageSet after any bitmap or drawable is assigned, and
	/// OnImageSizeChanged whenever its own size changes.
	/// </summary>
	public class SkiaBackgroundImage : ImageView
	{
		public event EventHandler OnImageSet;
		public event EventHandler<RectF> OnImageSizeChanged;

		public SkiaBackgroundImage(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public SkiaBackgroundImage(Context context) : base(context)
		{
		}

		public SkiaBackgroundImage(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
		
		public override void SetImageBitmap(Android.Graphics.Bitmap bm)
		{
			base.SetImageBitmap(bm);
			InvokeOnImageSet();
		}

		public override void SetImageDrawable(Android.Graphics.Drawables.Drawable drawable)
		{
			base.SetImageDrawable(drawable);
			InvokeOnImageSet();
		}

		private void InvokeOnImageSet()
		{
			// The new image can change the view's wrapped size, so a redraw and a relayout are
			// requested before listeners hear of it.
			Invalidate();
			RequestLayout();
			OnImageSet?.Invoke(this, EventArgs.Empty);
		}

		public void InvokeOnImageSizeChanged(int width, int height)
		{
			// The rect always starts at the origin; a width of 400 and a height of 300 give (0, 0,
			// 400, 300).
			OnImageSizeChanged?.Invoke(this, new RectF(0.0f, 0.0f, width, height));
		}

		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);
			InvokeOnImageSizeChanged(w, h);
		}
	}

	/// <summary>
	/// Handler that records a Dispose call with disposing true, which BaseSkiaView checks before
	/// posting to it.
	/// </summary>
	class HandlerEx : Handler
	{
		public bool IsDisposing { get; private set; }
		
		public HandlerEx(Looper looper) : base(looper)
		{
		}

		protected override void Dispose(bool disposing)
		{
			IsDisposing = disposing;
			
			base.Dispose(disposing);
		}
	}
}
