/*
 * Hosts a zoomable, scrollable image canvas built on the base zoom layout: this view holds a
 * full-size frame that holds the Skia view whose background image is drawn. Touches first reach a
 * custom touch listener that tracks pinches and taps, feeds tap gestures to a gesture detector,
 * and lets everything else fall through to the base layout's own zoom and pan handling. When the
 * image size changes or the user double-taps, the view recomputes the minimum zoom from the image
 * and view sizes, zooms to it and centers the content horizontally, then raises a content-changed
 * event. A shared disposed flag makes every handler a no-op after Dispose, and a one-shot flag
 * makes OnInitialized fire only on the first OnResume.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Interop;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Platforms.Android;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.ZoomLayout;
using Orientation = Android.Media.Orientation;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia
{
    public class SkiaScrollView : ZoomFrameLayout
    {
		/// <summary>
		/// Minimum intrinsic image size, in pixels, below which zoom scales are not computed.
		/// </summary>
		private const float EPSILON = 0.001f;
        /// <summary>
        /// Set while a two-finger move is in progress and cleared 250 ms after the pinch ends;
        /// while set, confirmed single taps are not forwarded.
        /// </summary>
        private bool _pinching;
		private bool _isDebugEnabled;
		private bool _wasInitialized;

		private readonly FrameLayout _contentView;
		private GestureDetector _gestureDetector;
        private OnTouchListener _onTouchListener;
		private bool _disableZoomAndScroll;
		private bool _isDisposed;

        public new event EventHandler OnTouchUp;
		public event EventHandler OnScrollViewContentChanged;
		public event EventHandler OnInitialized;
        public event EventHandler<bool> OnDebugChanged;

	    /// <summary>
	    /// Sizes come from the base class's Engine content rectangle, and each falls back to 0 when
	    /// there is no engine.
	    /// </summary>
	    public float ContentWidth => Engine?.ContentSize.Width() ?? 0;

	    public float ContentHeight => Engine?.ContentSize.Height() ?? 0;

	    /// <summary>
	    /// The content rectangle's Left is negated, so a content Left of -120 gives an offset of
	    /// 120.
	    /// </summary>
	    public float OffsetLeft => (Engine?.ContentSize.Left ?? 0) * -1;

	    public float OffsetTop => (Engine?.ContentSize.Top ?? 0) * -1;

	    public BaseSkiaView SkiaView { get; set; }
		
	    public bool ScrollEnabled { get; set; }

	    public bool ScalingEnabled { get; set; }

	    public SkiaScrollViewAligment SkiaScrollViewAligment { get; set; }

	    public SkiaScrollViewScale SkiaScrollViewScale { get; set; } = SkiaScrollViewScale.Fit;

	    public float ImageScaleFactor { get; set; }
		
		public bool CanEnableDebug { get; set; }

		/// <summary>
		/// Builds the view tree first, then the gesture detector, then the touch listener that owns
		/// a reference to it, and subscribes to engine and image-size events last. Orientations
		/// other than Normal, Rotate90 and Rotate270 throw.
		/// </summary>
		public SkiaScrollView(Context context, Orientation imageOrientation = Orientation.Normal) : base(context)
        {
		    ScalingEnabled = true;
			ImageOrientation = imageOrientation;
			if (ImageOrientation != Orientation.Normal &&
			    ImageOrientation != Orientation.Rotate90 &&
			    imageOrientation != Orientation.Rotate270)
			{
				throw new NotSupportedException("ImageOrientation not supported, feel free to add.");
			}

		    _contentView = new FrameLayout(context)
		    {
			    LayoutParameters = new FrameLayout.LayoutParams(
				    ViewGroup.LayoutParams.MatchParent,
				    ViewGroup.LayoutParams.MatchParent)
		    };

			AddView(_contentView);

			SkiaView = new BaseSkiaView(context)
            {
				LayoutParameters = new FrameLayout.LayoutParams(
				    ViewGroup.LayoutParams.MatchParent,
					ViewGroup.LayoutParams.MatchParent),
				Id = GenerateViewId()
            };

			_contentView.AddView(SkiaView);

			// The listener returns true for single-tap-confirmed and double-tap, which lets the
			// detector report those gestures.
			_gestureDetector = new GestureDetector(context, new GestureListener());
			_gestureDetector.DoubleTap += OnDoubleTap;
            _gestureDetector.SingleTapConfirmed += OnSigleTapConfirmed;

            // The touch listener receives the same detector so it can pass click-sized touches to
            // it.
            _onTouchListener = new OnTouchListener(context) { GestureDetector = _gestureDetector };
		    _onTouchListener.OnPinched += OnPinched;
            _onTouchListener.OnPinching += OnPinching;
			SetOnTouchListener(_onTouchListener);

		    OnEngineChangedEvent += ScrollViewContentChangedInvoker;
			SkiaView.BackgroundImage.OnImageSizeChanged += OnImageSizeChangedEvent;
		}

	    /// <summary>
	    /// Minimal listener that accepts the two tap gestures this view reacts to.
	    /// </summary>
	    private class GestureListener: GestureDetector.SimpleOnGestureListener 
	    {
		    public override bool OnSingleTapConfirmed(MotionEvent e)
			{
				return true;
			}

			public override bool OnDoubleTap(MotionEvent e)
			{
				return true;
			}
	    }

        /// <summary>
        /// A double tap resets zoom and horizontal centering and toggles debug mode when
        /// CanEnableDebug allows it.
        /// </summary>
        private void OnDoubleTap(object sender, GestureDetector.DoubleTapEventArgs args)
        {
			if (_isDisposed)
			{
				return;
			}
            SetCenter();
			ToggleDebugEnabled();
		}

        /// <summary>
        /// A tap confirmed during a pinch, or within 250 ms after one, is ignored.
        /// </summary>
        private void OnSigleTapConfirmed(object sender, GestureDetector.SingleTapConfirmedEventArgs args)
        {
            if (_pinching)
            {
                return;
            }

            OnTouchUp?.Invoke(sender, args);
        }

        /// <summary>
        /// Classifies raw touches into pinch, pan and click. It keeps per-gesture state across
        /// calls: whether more than one finger is down, whether a pinch happened, and where the
        /// last Down was.
        /// </summary>
        private class OnTouchListener : Java.Lang.Object, IOnTouchListener
        {
            private bool _didPinch;
            private bool _multipleFingersDown;
            private bool _isDisposed;
            private float _startX;
            private float _startY;

            private readonly int _touchSlop;

            public event EventHandler OnPinched;
            public event EventHandler OnPinching;
            public event EventHandler OnPanning;

			public GestureDetector GestureDetector { get; set; }

            public OnTouchListener(Context context)
            {
                _touchSlop = ViewConfiguration.Get(context).ScaledTouchSlop;
            }

            /// <summary>
            /// Returning false lets Android call the view's own touch handling, so pinch and pan
            /// reach the base zoom layout. True is returned only for touches that stay within touch
            /// slop of the Down point and that the detector does not handle; because &amp;&amp;
            /// stops early, the detector only sees those touches.
            /// </summary>
            public bool OnTouch(View v, MotionEvent e)
            {
                var activity = v.Context as Activity;
                if (activity != null && activity.IsActivityDead())
                {
                    if (Mvx.IoCProvider.TryResolve(out ILogger logger) && logger != null)
                    {
                        logger.LogError("Activity was dead but event still got fired");
                    }

                    return false;
                }

                if (_isDisposed)
                {
                    return false;
                }

				var action = e.Action & MotionEventActions.Mask;

                // A second finger lifting ends the pinch immediately.
                if (action == MotionEventActions.PointerUp)
                {
                    _multipleFingersDown = false;
                    OnPinched?.Invoke(v, EventArgs.Empty);
                    return false;
                }

                if (action == MotionEventActions.PointerDown)
                {
                    _multipleFingersDown = e.PointerCount > 1;
                    return false;
                }

                if (action == MotionEventActions.Move)
                {
                    if (_multipleFingersDown)
                    {
                        _didPinch = true;
                        OnPinching?.Invoke(v, EventArgs.Empty);
                    }
                    else
                    {
                        OnPanning?.Invoke(v, EventArgs.Empty);
                    }

                    return false;
                }

                // A Cancel clears the multi-finger state so a pinch that Android interrupts still
                // reports OnPinched once.
                if (action == MotionEventActions.Up ||
                    action == MotionEventActions.Cancel)
                {
                    if (action == MotionEventActions.Cancel)
                    {
                        _multipleFingersDown = false;
                    }

                    // Reports the end of a pinch once, then resets, so a following single-finger
                    // gesture starts clean.
                    if (!_multipleFingersDown && _didPinch)
                    {
                        _didPinch = false;
                        OnPinched?.Invoke(v, EventArgs.Empty);
                        return false;
                    }
                }

                if (action == MotionEventActions.Down)
                {
                    _startX = e.GetX();
                    _startY = e.GetY();
                }

                return IsAClick(_startX, e.GetX(), _startY, e.GetY()) && !GestureDetector.OnTouchEvent(e);
            }

            /// <summary>
            /// True only when the pointer moved less than touch slop on both axes; with a slop of
            /// 24 px, a move of 10 px in X and 30 px in Y is not a click.
            /// </summary>
            private bool IsAClick(float startX, float endX, float startY, float endY)
            {
               var differenceX = Math.Abs(startX - endX);
               var differenceY = Math.Abs(startY - endY);

               return !(differenceX >= _touchSlop || differenceY >= _touchSlop);
            }

            /// <summary>
            /// Disposes the detector only if the outer view has not already cleared it from this
            /// listener.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (_isDisposed)
                {
                    return;
                }

                if (disposing)
                {
                    GestureDetector?.Dispose();
                    GestureDetector = null;
                }

                _isDisposed = true;
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Snaps the zoom back to the allowed range once a pinch ends, then keeps taps suppressed
        /// for another 250 ms before clearing the pinch flag.
        /// </summary>
        private void OnPinched(object sender, EventArgs args)
        {
            if (_isDisposed)
            {
                return;
            }

            if (ZoomScale <= MinimumZoomScale)
            {
                ZoomScale = MinimumZoomScale;
            }

            if (ZoomScale >= MaximumZoomScale)
            {
                ZoomScale = MaximumZoomScale;
            }

            Task.Delay(250).ContinueWith(_ => { _pinching = false; });
        }

        private void OnPinching(object sender, EventArgs args)
        {
            if (_isDisposed)
            {
                return;
            }

            _pinching = true;
        }

		private void ScrollViewContentChangedInvoker(object s, EventArgs e)
		{
			if (_isDisposed)
			{
				return;
			}
			OnScrollViewContentChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Fires when the background image's size changes; SetCenter then recomputes zoom limits
		/// from the new intrinsic size.
		/// </summary>
		private void OnImageSizeChangedEvent(object sender, RectF imageSize)
		{
			if (_isDisposed)
			{
				return;
			}
			//when the image is driected from hi res image to one thats bellow the screen size we update the values
			UpdateChildView();
			SetCenter();
		}

	    /// <summary>
	    /// Forwards lifecycle to the Skia view and raises OnInitialized on the first resume only.
	    /// </summary>
	    public void OnResume()
	    {
			if (_isDisposed)
			{
				return;
			}
			SkiaView.OnResume();
			if (!_wasInitialized)
			{
				_wasInitialized = true;
				OnInitialized?.Invoke(this, EventArgs.Empty);
			}
		}

        public void OnPause()
        {
			if (_isDisposed)
			{
				return;
			}
			SkiaView.OnPause();
	    }

		/// <summary>
		/// While debug mode is on, the getter always returns false, so zoom and scroll stay
		/// available whatever was stored.
		/// </summary>
		public override bool DisableZoomAndScroll
		{
			get
			{
				if (_isDebugEnabled)
				{
					return false;
				}
				return _disableZoomAndScroll;
			}
			set => _disableZoomAndScroll = value;
		}

		/// <summary>
		/// The zoom is applied before alignment because AlignScrollView reads ContentWidth from the
		/// engine. A view not yet laid out only gets an Invalidate, and UpdateZoomScales then
		/// returns early on its zero size.
		/// </summary>
		private void SetCenter()
        {
			if (_isDisposed)
			{
				return;
			}
			if (Width <= 0)
			{
				Invalidate();
			}
			UpdateZoomScales();
			AlignScrollView();
			ScrollViewContentChangedInvoker(this, null);
	    }

        /// <summary>
        /// Sets the minimum zoom to the scale that fits the image to the view and zooms there; the
        /// maximum is fixed at 4. When the image is rotated, width and height are swapped: a
        /// 1080x1920 view with a 1000x2000 image rotated 90 degrees gives scaleWidth 1080/2000 =
        /// 0.54 and scaleHeight 1920/1000 = 1.92.
        /// </summary>
        private void UpdateZoomScales()
        {
			if (_isDisposed)
			{
				return;
			}
			if (SkiaView.BackgroundImage.Drawable == null)
            {
                return;
            }

            float contentWidth = SkiaView.BackgroundImage.Drawable.IntrinsicWidth;
            float contentHeight = SkiaView.BackgroundImage.Drawable.IntrinsicHeight;

            // Returns with zoom unchanged when there is no image, the image is empty, or the view
            // has no size.
            if (contentWidth < EPSILON || contentHeight < EPSILON || Width == 0 || Height == 0)
            {
                return;
            }

            float scaleWidth = IsRotated ? Width / contentHeight : Width / contentWidth;
		    float scaleHeight = IsRotated ? Height / contentWidth : Height / contentHeight;

			float scaleValue = 0;

			switch (SkiaScrollViewScale)
			{
				case SkiaScrollViewScale.HorizontalFit:
					scaleValue = scaleWidth;
					break;
				case SkiaScrollViewScale.VerticalFit:
					scaleValue = scaleHeight;
					break;
				case SkiaScrollViewScale.Fit:
					// Fit takes the larger scale, so the image covers the whole view: with 0.54
					// and 1.92 it picks 1.92 and the wider side overflows, leaving it scrollable.
					// A scale mode not matched here leaves scaleValue at 0.
					scaleValue = scaleHeight > scaleWidth ? scaleHeight : scaleWidth;
					break;
			}

		    // Engine failures are reported through the error-handling service when one can be
		    // resolved, and are otherwise swallowed.
		    try
		    {
		        Engine.SetMinZoom(scaleValue, 1);
		        Engine.SetMaxZoom(4, 1);
		        Engine.RealZoomTo(scaleValue, false);
		    }
            catch (Exception e)
            {
                if (Mvx.IoCProvider.TryResolve(out IErrorHandlingService errorHandlingService))
                {
                    errorHandlingService.TrackHandledException(new Exception("SkiaScrollView - UpdateZoomScales", e), null);
                }
            }
        }

		/// <summary>
		/// Pans horizontally so the content is centered, with a vertical pan of 0; a 1080 px view
		/// showing 3840 px of content gives toX = (1080 - 3840) / 2 = -1380.
		/// </summary>
		private void AlignScrollView()
		{
			if (_isDisposed)
			{
				return;
			}

			float toX = (Width - ContentWidth) / 2f;

            try
		    {
				Engine.PanTo(toX, 0, false);
			}
			catch (Exception e)
            {
                if (Mvx.IoCProvider.TryResolve(out IErrorHandlingService errorHandlingService))
                {
                    errorHandlingService.TrackHandledException(new Exception("SkiaScrollView - AlignScrollView", e), null);
                }
            }
		}
		
		/// <summary>
		/// Does nothing unless CanEnableDebug is set; otherwise flips debug mode, pushes it to the
		/// Skia renderer and reports the new value.
		/// </summary>
		public void ToggleDebugEnabled()
		{
			if (_isDisposed)
			{
				return;
			}
			if (!CanEnableDebug)
			{
				return;
			}
			_isDebugEnabled = !_isDebugEnabled;
			SkiaView.Rendering.IsDebugEnabled = _isDebugEnabled;
			OnDebugChanged?.Invoke(this, _isDebugEnabled);
		}

		/// <summary>
		/// Detaches in dependency order: event handlers are removed before each object is disposed,
		/// the touch listener is unset from the view before disposal, and the detector reference on
		/// the listener is cleared so the listener's own Dispose does not dispose it again.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_isDisposed)
			{
				return;
			}

			if (disposing)
            {
                OnEngineChangedEvent -= ScrollViewContentChangedInvoker;

				if (_gestureDetector != null)
				{
					_gestureDetector.DoubleTap -= OnDoubleTap;
					_gestureDetector.SingleTapConfirmed -= OnSigleTapConfirmed;
					_gestureDetector.Dispose();
					_gestureDetector = null;
                    // Runs before the listener's null check below, so it relies on
                    // _onTouchListener still being set whenever a detector exists.
                    _onTouchListener.GestureDetector = null;
				}

				if (_onTouchListener != null)
                {
                    SetOnTouchListener(null);
                    _onTouchListener.OnPinched -= OnPinched;
					_onTouchListener.OnPinching -= OnPinching;
					_onTouchListener.Dispose();
                    _onTouchListener = null;
                }

				if (_contentView != null)
				{
					RemoveView(_contentView);
				}

				if (SkiaView != null)
				{
					SkiaView.BackgroundImage.OnImageSizeChanged -= OnImageSizeChangedEvent;
					SkiaView.Dispose();
					SkiaView = null;
				}
            }

			_isDisposed = true;
			base.Dispose(disposing);
		}
	}
}
