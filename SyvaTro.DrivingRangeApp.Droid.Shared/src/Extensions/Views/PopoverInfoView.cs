/*
 * Popover panel with a message label and an action label, built in code from the PopoverInfoView
 * layout and clipped to the outline of its container. Text and ActionText store their values and
 * copy them into the labels when those exist; the Java-handle constructor inflates nothing, so
 * there values are only stored.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Base;
using MvvmCross.WeakSubscription;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using Resource = SyvaTro.DrivingRangeApp.Droid.Shared.Resource;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
	[Register("syvatro.drivingrangeapp.views.PopoverInfoView")]
	public class PopoverInfoView : FrameLayout
	{
		private TextView _textView;
		private MvxWeakEventSubscription<TextView> _subscription;
		private string _text;
		private string _actionText;
		private bool _disposed;

		/// <summary>
		/// Settable, so a caller can swap in another label; later ActionText writes go to it, but
		/// earlier text is not copied over.
		/// </summary>
		public TextView ActionTextView { get; set; }

		public string Text {
			get => _text;
			set {
				_text = value;
				if (_textView != null) {
					_textView.Text = _text;
				}
			}
		}

		public string ActionText {
			get => _actionText;
			set {
				_actionText = value;
				if (ActionTextView != null) {
					ActionTextView.Text = _actionText;
				}
			}
		}

		public PopoverInfoView(Context context) : base(context)
		{
			var view = (ViewGroup)LayoutInflater.FromContext(context).Inflate(Resource.Layout.PopoverInfoView, this, false);
			var container = view.FindViewById<FrameLayout>(Resource.Id.popoverinfoviewcontainer);
			// The container is clipped to the outline from RoundedCornersOutlineProvider, built
			// with the value 5.
			container.OutlineProvider = new RoundedCornersOutlineProvider(context, 5);
			container.ClipToOutline = true;
			_textView = view.FindViewById<TextView>(Resource.Id.popoverinfoviewText);
			ActionTextView = view.FindViewById<TextView>(Resource.Id.popoverinfoviewActionText);
			AddView(view);
		}

		/// <summary>
		/// The attribute set is ignored; XML inflation gets the same content as the code
		/// constructor.
		/// </summary>
		public PopoverInfoView(Context context, IAttributeSet attrs) : this(context)
		{
		}

		protected override void Dispose(bool disposing)
		{
			// Repeated Dispose calls return early; the subscription is released only on an
			// explicit dispose, not during finalization.
			if (_disposed)
				return;
			if (disposing)
			{
				_subscription?.Dispose();
				_subscription = null;
			}
			_disposed = true;
			base.Dispose(disposing);
		}

		protected PopoverInfoView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}
}
