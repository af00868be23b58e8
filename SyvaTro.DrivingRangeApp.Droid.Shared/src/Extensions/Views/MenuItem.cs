/*
 * A menu button made of a circle view with an icon and an optional caption, which switches between
 * closed, open and unselectable looks. One constructor inflates its own layout and adds it as a
 * child, while the other adopts a circle, caption and root supplied by the caller without adding
 * them. The Show…State methods record the state and return early when it is unchanged. UpdateState
 * and UpdateColor decide whether a switch also swaps the text and icon or recolors the circle.
 * Alpha, Enabled and Visibility are copied onto the children.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using SyvaTro.AppCore.UiComponents;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
	public class MenuItem : LinearLayout
	{
		private int _iconResource;
		private string _iconPath;
		private string _text;
		private MenuItemState _state;
		private bool _isDisposed;

		[Weak]
		private readonly ViewGroup _viewGroup;
		[Weak]
		private readonly QuavitoCircleView _cvMenuItem;
		[Weak]
		private readonly TextView _tvMenuItem;
		private readonly int _menuClosedIconResource;
		/// <summary>
		/// Icon for the open state; the closed-state icon comes from the constructor argument.
		/// </summary>
		private readonly int _menuOpenIconResource = Resource.Drawable.ic_close2;

		public string OpenText { get; } = Strings.MenuCloseText;

		public string MenuClosedText { get; set; }

		public MenuType MenuType { get; }

		/// <summary>
		/// Color that ShowClosedState gives the circle when UpdateColor is set.
		/// </summary>
		private Color _defaultColor = Color.Transparent;

		public bool UpdateColor { get; set; }

		public bool UpdateState { get; set; } = true;

		public int IconResource
		{
			get => _iconResource;
			set
			{
				_iconResource = value;
				_cvMenuItem.ImageResource = _iconResource;
			}
		}

		public string IconPath
		{
			get => _iconPath;
			set
			{
				_iconPath = value;
				// A path containing ".jpg" switches the circle out of icon mode; other paths leave
				// IsImageAnIcon as it was, and both constructors set it to true.
				if (value.Contains(".jpg"))
				{
					_cvMenuItem.IsImageAnIcon = false;
				}
				_cvMenuItem.ImagePath = _iconPath;
			}
		}

		public string Text
		{
			get => _text;
			set
			{
				_text = value;
				if (_tvMenuItem != null)
				{
					_tvMenuItem.Text = _text;
				}
			}
		}

		public override bool Enabled
		{
			get => base.Enabled;
			set
			{
				// The circle's clickability follows Enabled, and a disabled item is dimmed to 30%
				// opacity.
				base.Enabled = _cvMenuItem.Clickable = value;
				Alpha = value ? 1 : 0.3f;
			}
		}

		public override ViewStates Visibility
		{
			get => base.Visibility;
			// The circle and the caption, when present, are given the same visibility.
			set
			{
				base.Visibility = _cvMenuItem.Visibility = value;
				if (_tvMenuItem != null) _tvMenuItem.Visibility = value;
			}
		}

		public TextView CaptionText => _tvMenuItem;

		protected MenuItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{

		}

		public MenuItem(Context context, MenuType type, string text, int resourceid) : base(context)
		{
			MenuType = type;
			MenuClosedText = text;
			_menuClosedIconResource = resourceid;
			var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			// Inflated with attachToRoot false, so AddView below attaches the layout explicitly.
			_viewGroup = (ViewGroup)inflater.Inflate(Resource.Layout.MenuItem, this, false);

			_cvMenuItem = _viewGroup.FindViewById<QuavitoCircleView>(Resource.Id.cvMenuItem);
			_cvMenuItem.ImageResource = resourceid;
			_cvMenuItem.IsImageAnIcon = true;

			_tvMenuItem = _viewGroup.FindViewById<TextView>(Resource.Id.tvMenuItem);
			_tvMenuItem.SetTextColor(Colors.MenuButtonTextColor.ToAndroidColor());
			_tvMenuItem.Text = text;

			AddView(_viewGroup);

			SetGravity(GravityFlags.Center);
		}

		/// <summary>
		/// The supplied views are not added to this layout. When backgroundColor keeps its default
		/// value, the circle's color is left unchanged, because SetCircleColor ignores that value.
		/// textView may be null, which leaves the item without a caption.
		/// </summary>
		public MenuItem(Context context, MenuType type, QuavitoCircleView circleView, ViewGroup blurRoot, TextView textView, string text, int resourceId, Color backgroundColor = new Color()) : base(context)
		{
			MenuType = type;
			MenuClosedText = text;
			_menuClosedIconResource = resourceId;

			_cvMenuItem = circleView;
			_cvMenuItem.ImageResource = resourceId;
			_cvMenuItem.IsImageAnIcon = true;
			SetCircleColor(backgroundColor);
			if (textView != null)
			{
				_tvMenuItem = textView;
				_tvMenuItem.Text = text;
				_tvMenuItem.SetTextColor(Colors.MenuButtonTextColor.ToAndroidColor());
			}

			_viewGroup = blurRoot;
		}

		public void ShowOpenState()
		{
			// _state starts as Initial, so the first call to any Show…State method always runs.
			if (_state == MenuItemState.Open)
				return;
			_state = MenuItemState.Open;
			if (UpdateState)
			{
				Text = OpenText;
				IconResource = _menuOpenIconResource;
				// The white tint goes on the circle's inner image. If that view is not found, the
				// method returns here and skips the color change and the alpha reset below.
				var cvImage = _cvMenuItem.FindViewById<ImageView>(Resource.Id.circle_image_view);
				if(cvImage == null)
					return;
				cvImage.ImageTintList = ColorStateList.ValueOf(Color.White);
			}
			
			if (UpdateColor)
			{
				SetCircleColor(Color.Transparent);
			}
			Alpha = 1f;
		}

		public void ShowClosedState()
		{
			if (_state == MenuItemState.Closed)
				return;
			_state = MenuItemState.Closed;
			if (UpdateState)
			{
				Text = MenuClosedText;
				IconResource = _menuClosedIconResource;
			}

			if (UpdateColor)
			{
				SetCircleColor(_defaultColor);
			}

			Alpha = 1f;
		}

		public void ShowUnselectableState()
		{
			if (_state == MenuItemState.Unselectable)
				return;
			_state = MenuItemState.Unselectable;
			if (UpdateState)
			{
				Text = MenuClosedText;
				IconResource = _menuClosedIconResource;
			}
			// The item is dimmed to 35% opacity, but Enabled and the circle color are left as they
			// were.
			Alpha = 0.35f;
		}

		public void SetCircleColor(Color color)
		{
			// The default Color value counts as "no color given" and is ignored.
			if (color == new Color())
				return;

			_cvMenuItem.ImageBackgroundColor = color;
		}

		public override float Alpha
		{
			get => base.Alpha;
			set
			{
				base.Alpha = value;
				// Each child is updated only when present, because the caption is optional.
				if (_cvMenuItem != null) _cvMenuItem.Alpha = value;
				if (_tvMenuItem != null) _tvMenuItem.Alpha = value;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// This guard makes repeated Dispose calls do nothing.
			if (_isDisposed)
				return;

			if (disposing)
			{
				// The caption can be null when the second constructor was given no text view, so
				// it is disposed only when present.
				_tvMenuItem?.Dispose();
				// The circle and the root are disposed even when the caller supplied them, so the
				// caller must not use those views after disposing this item.
				_cvMenuItem.Dispose();
				_viewGroup.Dispose();
			}

			_isDisposed = true;
			base.Dispose(disposing);
		}

		private enum MenuItemState
		{
			/// <summary>
			/// Initial is listed first, so it is the value of _state before any Show…State call.
			/// </summary>
			Initial,
			Closed,
			Open,
			Unselectable
		}
	}
}
