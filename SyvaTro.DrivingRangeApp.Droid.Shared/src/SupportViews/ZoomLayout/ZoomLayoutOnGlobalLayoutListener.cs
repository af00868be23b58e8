/*
 * Keeps a ZoomEngine's content size equal to a view's size by copying the view's width and height
 * into a reused rect on every global layout pass. Add and Remove register and unregister this
 * listener with the view's tree observer, with IsAdded preventing a double add or a second remove.
 */
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Java.Lang;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.ZoomLayout
{
	public class ZoomLayoutOnGlobalLayoutListener : Object, ViewTreeObserver.IOnGlobalLayoutListener
	{
		private readonly View _view;
		private readonly ZoomEngine _zoomEngine;
		private readonly RectF _childRect;
		private readonly object _addlock = new object();
		private readonly object _removelock = new object();
		public bool IsAdded { get; private set; }

		public ZoomLayoutOnGlobalLayoutListener(ZoomEngine zoomEngine, View view)
		{
			_zoomEngine = zoomEngine;
			_view = view;
			_childRect = new RectF();
		}

		public void OnGlobalLayout()
		{
			// The same RectF instance is handed to the engine on every pass.
			_childRect.Set(0, 0, _view.Width, _view.Height);
			_zoomEngine.ContentSize = _childRect;
		}

		public void Add()
		{
			lock (_addlock)
			{
				if (!IsAdded)
				{
					IsAdded = true;
					_view.ViewTreeObserver.AddOnGlobalLayoutListener(this);
				}
			}
		}

		public void Remove()
		{
			lock (_removelock)
			{
				if (IsAdded)
				{
					_view.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
					IsAdded = false;
				}
			}
		}
	}
}
