/*
 * Two-option toggle in which a card slides behind the selected text and that side's font turns
 * bold. IsSwitchedOn is the single source of truth: setting it raises IsSwitchedOnChanged and
 * moves the card. A tap on side two sets it to true, and a tap on side one sets it false.
 * AlignSelectedBackground changes the layout only when the state and the _isAlignedToLeft flag
 * disagree, so repeated sets cause no extra animation. BackgroundColor tints the outer card unless
 * it is left at -1.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Core.Content.Resources;
using AndroidX.Transitions;
using Java.Lang;

using Object = Java.Lang.Object;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
	[Register("syvatro.drivingrangeapp.views.SwitchButtonView")]
	public class SwitchButtonView : FrameLayout
	{
		private CardView _switchButtonContainer;
		private ConstraintLayout _switchButtonLayout;
		private Guideline _switchButtonDivider;
		private CardView _switchButtonBackground;
		private bool _isAlignedToLeft = true;
		private bool _isSwitchedOn;
		private bool _isDisposed;
		/// <summary>
		/// -1 marks that no color was set, so the layout's own background is kept.
		/// </summary>
		private int _backgroundColor = -1;

		public TextView SwitchButtonSideOne { get; private set; }
		public TextView SwitchButtonSideTwo { get; private set; }

		public event EventHandler IsSwitchedOnChanged;

		public int BackgroundColor
		{
			get => _backgroundColor;
			set
			{
				_backgroundColor = value;
				UpdateBackgroundColor();
			}
		}

		public bool IsSwitchedOn
		{
			get => _isSwitchedOn;
			set
			{
				// The event fires on every set, even when the value is unchanged.
				_isSwitchedOn = value;
				IsSwitchedOnChanged?.Invoke(this, EventArgs.Empty);
				AlignSelectedBackground(value ? SwitchButtonSideTwo : SwitchButtonSideOne);
			}
		}

		public SwitchButtonView(Context context) : this(context, null) { }

		public SwitchButtonView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			// Inflated without attaching, so InitializeUi can find children before AddView.
			var view = LayoutInflater.From(context).Inflate(Resource.Layout.SwitchButtonView, this, false);

			InitializeUi(view);

			AddView(view);
		}

		private void InitializeUi(View view)
		{
			_switchButtonContainer = view.FindViewById<CardView>(Resource.Id.switchButtonContainer);
			UpdateBackgroundColor();

			_switchButtonLayout = view.FindViewById<ConstraintLayout>(Resource.Id.switchButtonLayout);
			_switchButtonDivider = view.FindViewById<Guideline>(Resource.Id.switchButtonDivider);
			_switchButtonBackground = view.FindViewById<CardView>(Resource.Id.switchButtonBackground);

			SwitchButtonSideOne = view.FindViewById<TextView>(Resource.Id.switchButtonSideOne);
			SwitchButtonSideOne.Click += SwitchButtonSide_Click;

			SwitchButtonSideTwo = view.FindViewById<TextView>(Resource.Id.switchButtonSideTwo);
			SwitchButtonSideTwo.Click += SwitchButtonSide_Click;

			SwitchButtonSideOne.HapticFeedbackEnabled = true;
			SwitchButtonSideTwo.HapticFeedbackEnabled = true;
		}

		private void UpdateBackgroundColor()
		{
			// Skips the default -1.
			if (BackgroundColor != -1)
				_switchButtonContainer.SetCardBackgroundColor(BackgroundColor);
		}

		private void SwitchButtonSide_Click(object sender, EventArgs e)
		{
			// Side one means off, and any other sender means on. The setter has already moved the
			// card, so the second call below finds the flag in agreement and does nothing.
			IsSwitchedOn = sender != SwitchButtonSideOne;

			if (sender is TextView textView)
			{
				AlignSelectedBackground(textView);
			}
		}

		private void AlignSelectedBackground(TextView clickedTextView)
		{
			using (var startConstraintSet = new ConstraintSet())
			using (var endConstraintSet = new ConstraintSet())
			{
				startConstraintSet.Clone(_switchButtonLayout);
				endConstraintSet.Clone(_switchButtonLayout);

				var transition = new AutoTransition();
				transition.SetDuration(300);
				transition.SetInterpolator(new AccelerateDecelerateInterpolator());

				// Moves left only when switched off while still on the right, and right only in
				// the opposite case. Matching states skip both branches. The delayed transition
				// animates the constraint change over 300 ms.
				if (!IsSwitchedOn && !_isAlignedToLeft)
				{
					TransitionManager.BeginDelayedTransition(_switchButtonLayout, transition);

					SwitchButtonSideOne.Typeface = ResourcesCompat.GetFont(Context, Resource.Font.lato_bold);
					SwitchButtonSideTwo.Typeface = ResourcesCompat.GetFont(Context, Resource.Font.lato);

					// The card spans from the parent start to the divider.
					startConstraintSet.Connect(_switchButtonBackground.Id, ConstraintSet.Start, ConstraintSet.ParentId, ConstraintSet.Start);
					startConstraintSet.Connect(_switchButtonBackground.Id, ConstraintSet.End, _switchButtonDivider.Id, ConstraintSet.Start);
					startConstraintSet.ApplyTo(_switchButtonLayout);

					clickedTextView.PerformHapticFeedback(FeedbackConstants.VirtualKey);
					_isAlignedToLeft = true;
				}
				else if (IsSwitchedOn && _isAlignedToLeft)
				{
					TransitionManager.BeginDelayedTransition(_switchButtonLayout, transition);

					SwitchButtonSideOne.Typeface = ResourcesCompat.GetFont(Context, Resource.Font.lato);
					SwitchButtonSideTwo.Typeface = ResourcesCompat.GetFont(Context, Resource.Font.lato_bold);

					// The card spans from the divider to the parent's end.
					endConstraintSet.Connect(_switchButtonBackground.Id, ConstraintSet.End, ConstraintSet.ParentId, ConstraintSet.End);
					endConstraintSet.Connect(_switchButtonBackground.Id, ConstraintSet.Start, _switchButtonDivider.Id, ConstraintSet.End);
					endConstraintSet.ApplyTo(_switchButtonLayout);

					clickedTextView.PerformHapticFeedback(FeedbackConstants.VirtualKey);
					_isAlignedToLeft = false;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The flag makes a second Dispose a no-op, so handlers are unhooked and the children
			// released only once.
			if (_isDisposed)
				return;

			if (disposing)
			{
				if (SwitchButtonSideOne != null)
					SwitchButtonSideOne.Click -= SwitchButtonSide_Click;

				if (SwitchButtonSideTwo != null)
					SwitchButtonSideTwo.Click -= SwitchButtonSide_Click;

				SwitchButtonSideOne.Dispose();
				SwitchButtonSideTwo.Dispose();

				_switchButtonBackground.Dispose();
				_switchButtonDivider.Dispose();
				_switchButtonLayout.Dispose();
			}

			_isDisposed = true;
			base.Dispose(disposing);
		}
	}
}
