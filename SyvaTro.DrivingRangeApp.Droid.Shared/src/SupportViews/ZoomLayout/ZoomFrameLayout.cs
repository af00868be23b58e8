/*
 * A frame layout holding exactly one child that a ZoomEngine pans and zooms. Measuring and size
 * changes pass the child's size to the engine as its content size, with width and height swapped
 * when rotated. Touches go to the engine unless zooming is disabled, which is the default, or the
 * layout is disposed; exceptions there are reported to the error handling service and the event is
 * declined. The engine reports each new transform through OnUpdate, which copies the matrix and,
 * when HasClickableChildren is true, applies its scale and translation to the child, adding
 * rotation and an offset for 90 and 270 degrees; otherwise it only redraws.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Microsoft.Extensions.Logging;
using MvvmCross;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Orientation = Android.Media.Orientation;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.ZoomLayout
{
	[Register("syvatro.drivingrangeapp.droid.supportviews.zoomlayout.ZoomFrameLayout")]
	public class ZoomFrameLayout : FrameLayout, IMatrixListener
	{
		protected View _childView;

		/// <summary>
		/// Receives the nine 3x3 matrix entries from GetValues and is read with the Matrix index
		/// constants.
		/// </summary>
		private readonly float[] _matrixValues = new float[9];
		private Matrix _matrix;
		private RectF _childRect = new RectF();
		private bool _isDisposed;
		private bool _hasClickableChildren = true;
		/// <summary>
		/// Lets OnUpdate apply an unchanged matrix once, which the HasClickableChildren setter
		/// needs to reapply the stored transform.
		/// </summary>
		private bool _forceUpdate;

		public event EventHandler OnEngineChangedEvent;
		/// <summary>
		/// True by default, so touch handling stays off until a caller sets it to false.
		/// </summary>
		public virtual bool DisableZoomAndScroll { get; set; } = true;
		protected Orientation ImageOrientation { get; set; } = Orientation.Normal;
		public bool IsRotated => ImageOrientation != Orientation.Normal;

		public ZoomFrameLayout(Context context) : this(context, null)
		{
		}

		public ZoomFrameLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0)
		{
		}

		public ZoomFrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
			defStyleAttr)
		{
			_matrix = new Matrix();
			// The engine calls back into this layout as its matrix listener; over-scroll and
			// over-pinch are turned off.
			Engine = new ZoomEngine(context, this)
			{
				OverScrollHorizontal = false,
				OverScrollVertical = false,
				OverPinchable = false
			};
		}

		public float MaximumZoomScale => Engine.MaxZoom;

		public float MinimumZoomScale => Engine.MinZoom;

		public float ZoomScale
		{
			get => Engine.Zoom;
			set
			{
				// A new scale is ignored while the engine is in any mode other than Idle or Zoom.
				if (Engine.Mode == Mode.Idle || Engine.Mode == Mode.Zoom)
					Engine.ZoomTo(value, true);
			}
		}

		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);
			Engine.OnSizeChanged(w, h);

			UpdateChildView();
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			var wSpecMode = MeasureSpec.GetMode(widthMeasureSpec);
			var hSpecMode = MeasureSpec.GetMode(heightMeasureSpec);
			// The layout takes its size straight from the specs, so an unbounded parent such as a
			// scroll view makes it throw.
			if (wSpecMode == MeasureSpecMode.Unspecified || hSpecMode == MeasureSpecMode.Unspecified)
				throw new ArgumentException(GetType().Name +
				                            " must be used with fixed dimensions (e.g. match_parent)");

			var w = MeasureSpec.GetSize(widthMeasureSpec);
			var h = MeasureSpec.GetSize(heightMeasureSpec);

			SetMeasuredDimension(w, h);

			// The child is measured without limits so it keeps its full natural size, which the
			// engine then pans and zooms within the frame.
			var measureSpec = MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
			MeasureChildren(measureSpec, measureSpec);
			UpdateChildView();
		}

		protected void UpdateChildView()
		{
			if (_childView != null)
			{
				_childRect = new RectF();

				var width = _childView.Width;
				var height = _childView.Height;
				// When rotated the sides swap: a 1080 by 1920 child becomes 1920 by 1080 content.
				if (IsRotated)
					_childRect.Set(0, 0, height, width);
				else
					_childRect.Set(0, 0, width, height);

				Engine.ContentSize = _childRect;
			}
		}

		public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
		{
			if (_childView == null)
			{
				_childView = child;
				base.AddView(_childView, index, @params);
			}
			else
			{
				// A second child throws ArgumentException instead of being added.
				throw new ArgumentException(GetType().Name + " accepts only a single child.");
			}
		}

		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			if (_isDisposed)
				return false;
			if (DisableZoomAndScroll)
				return false;
			if (Engine == null)
				return false;

			try
			{
				// && binds tighter than ||, so the engine sees the event first, and the frame's
				// own interception runs only when it declines and children are clickable.
				return Engine.OnInterceptTouchEvent(ev) || HasClickableChildren && base.OnInterceptTouchEvent(ev);
			}
			catch (Exception e)
			{
				if (Mvx.IoCProvider.TryResolve(out IErrorHandlingService errorHandling))
					errorHandling.TrackHandledException(new Exception("ZoomFrameLayout - OnInterceptTouchEvent", e));
				return false;
			}
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			// Events that arrive after the hosting activity is dead are logged and declined.
			if (Context is Android.App.Activity act && act.IsActivityDead())
			{
				if (Mvx.IoCProvider.TryResolve(out ILogger logger))
					logger.LogError("Activity was dead but event still got fired");
				return false;
			}

			if (_isDisposed)
				return false;
			if (DisableZoomAndScroll)
				return false;
			if (Engine == null)
				return false;

			try
			{
				return Engine.OnTouchEvent(e) || HasClickableChildren && base.OnTouchEvent(e);
			}
			catch (Exception ex)
			{
				if (Mvx.IoCProvider.TryResolve(out IErrorHandlingService errorHandling))
					errorHandling.TrackHandledException(new Exception("ZoomFrameLayout - OnTouchEvent", ex));
				return false;
			}
		}

		public void OnUpdate(ZoomEngine engine, Matrix matrix)
		{
			// An equal matrix is skipped unless a forced update is pending.
			if (!_forceUpdate && _matrix.Equals(matrix)) return;
			_forceUpdate = false;

			// Copied into a new Matrix so the comparison on the next call is made against this
			// update's values.
			_matrix = new Matrix();
			_matrix.Set(matrix);
			_matrix.GetValues(_matrixValues);

			if (HasClickableChildren)
			{
				if (ChildCount > 0)
				{
					// A top-left pivot makes the view scaling grow from the same origin the matrix
					// scales from.
					_childView.PivotX = 0f;
					_childView.PivotY = 0f;
					var scaleX = _matrixValues[Matrix.MscaleX];
					var scaleY = _matrixValues[Matrix.MscaleY];
					var transX = _matrixValues[Matrix.MtransX];
					var transY = _matrixValues[Matrix.MtransY];

					if (ImageOrientation == Orientation.Rotate90)
					{
						_childView.Rotation = 90f;
						// A 90 degree turn about the top-left pivot swings the child to the left
						// of the origin, so it is shifted right by its scaled height: height 1000,
						// scale 2 and transX -100 give TranslationX 1900.
						_childView.TranslationX = _childView.Height * scaleX + transX;
						_childView.TranslationY = transY;
						_childView.ScaleX = scaleX;
						_childView.ScaleY = scaleY;
					}
					else if (ImageOrientation == Orientation.Rotate270)
					{
						_childView.Rotation = 270f;
						_childView.TranslationX = transX;
						// A 270 degree turn swings the child above the origin, so it is shifted
						// down by its scaled width.
						_childView.TranslationY = _childView.Width * scaleY + transY;
						_childView.ScaleX = scaleX;
						_childView.ScaleY = scaleY;
					}
					else
					{
						_childView.ScaleX = scaleX;
						_childView.ScaleY = scaleY;
						_childView.TranslationX = transX;
						_childView.TranslationY = transY;
					}
				}
			}
			else
			{
				// Without clickable children the child's properties stay untouched and only a
				// redraw is requested.
				Invalidate();
			}

			// Raised after every update that is not skipped, in either branch.
			OnEngineChangedEvent?.Invoke(this, EventArgs.Empty);
		}

		public void OnIdle(ZoomEngine engine)
		{
		}

		public bool HasClickableChildren
		{
			get => _hasClickableChildren;
			set
			{
				// The child's transform is reset only on a change from true to false while a child
				// exists.
				if (_hasClickableChildren && (!value && ChildCount > 0))
				{
					// reset properties when no clickable childs required anymore (e.g. close button)
					var child = GetChildAt(0);
					child.ScaleX = 1.0f;
					child.ScaleY = 1.0f;
					child.TranslationX = 0f;
					child.TranslationY = 0f;
					child.Rotation = 0f;
				}

				_hasClickableChildren = value;
				// Nothing is reapplied before layout has given the frame a size; switching to true
				// forces the stored matrix back onto the child.
				if (Width > 0 && Height > 0)
				{
					if (_hasClickableChildren)
					{
						_forceUpdate = true;
						OnUpdate(Engine, _matrix);
					}
					else
						Invalidate();
				}
			}
		}

		protected ZoomEngine Engine { get; private set; }

		protected override void Dispose(bool disposing)
		{
			if (_isDisposed)
				return;
			if (disposing)
			{
				// Engine becomes null, which both touch handlers check before using it.
				Engine.Dispose();
				Engine = null;

				_matrix?.Dispose();
				_childRect?.Dispose();
				_childView?.Dispose();
				_childView = null;
			}

			_isDisposed = true;

			base.Dispose(disposing);
		}
	}
}
