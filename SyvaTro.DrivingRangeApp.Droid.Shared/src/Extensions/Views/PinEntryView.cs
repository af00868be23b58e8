/*
 * A six-digit PIN input built from six single-character numeric boxes that act as one field. This
 * view listens to the text, focus and key events of every box. Focus is redirected to the first
 * empty box, typing a digit posts a move to the next box, and Delete steps back. _delPressed tells
 * the focus handler not to redirect, and _finalNumberPin tells the key handler to clear the last
 * box in place. Only boxes up to _currentFocus stay enabled. When all six hold a digit, PinEntered
 * receives them concatenated and the boxes are cleared.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Content.Resources;
using global::SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Tools;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
	[Register("syvatro.drivingrangeapp.droid.views.PinEntryView")]
	public class PinEntryView : ConstraintLayout, View.IOnFocusChangeListener, ITextWatcher, View.IOnKeyListener
	{
		/// <summary>
		/// The loops bounded by this constant and the hard-coded index 5 assume the list holds
		/// exactly the six boxes Init adds.
		/// </summary>
		private const int _pinLength = 6;

		private readonly IInputFilter[] _inputFilter = new IInputFilter[1];
		private readonly List<EditText> _editTextList = new List<EditText>();
		private int _textSize = 30;
		private int _pinBackground = Resource.Drawable.background_pin_entry;
		private Typeface _editTextTypeface;
		private bool _delPressed;
		private bool _finalNumberPin;
		private View _currentFocus;
		private bool _shouldShowKeyboard;

		public event EventHandler<string> PinEntered;

		public int TextSize
		{
			get => _textSize;
			set
			{
				_textSize = value;
				foreach (var et in _editTextList)
					et.TextSize = value;
			}
		}

		public int PinBackground
		{
			get => _pinBackground;
			set
			{
				_pinBackground = value;
				foreach (var et in _editTextList)
					et.SetBackgroundResource(value);
			}
		}

		/// <summary>
		/// Setting true focuses the first box and shows the keyboard; setting false hides the
		/// keyboard and clears any digits entered.
		/// </summary>
		public bool ShouldShowKeyboard
		{
			get => _shouldShowKeyboard;
			set
			{
				_shouldShowKeyboard = value;
				UpdateKeyboardState(value);
			}
		}

		protected PinEntryView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public PinEntryView(Context context)
			: base(context)
		{
			Init(context);
		}

		public PinEntryView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Init(context);
		}

		public PinEntryView(Context context, IAttributeSet attrs, int defStyleAttr)
			: base(context, attrs, defStyleAttr)
		{
			Init(context);
		}

		public PinEntryView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
			: base(context, attrs, defStyleAttr, defStyleRes)
		{
			Init(context);
		}

		private void Init(Context context)
		{
			var layoutInflater = LayoutInflater.FromContext(context);
			if (layoutInflater == null)
				throw new Java.IO.InvalidObjectException("LayoutInflater is null, cannot inflate view.");
			var inflatedView = layoutInflater.Inflate(Resource.Layout.view_pin_entry, this, true);

			var firstPin = inflatedView?.FindViewById<EditText>(Resource.Id.firstPin);
			var secondPin = inflatedView?.FindViewById<EditText>(Resource.Id.secondPin);
			var thirdPin = inflatedView?.FindViewById<EditText>(Resource.Id.thirdPin);
			var fourthPin = inflatedView?.FindViewById<EditText>(Resource.Id.fourthPin);
			var fifthPin = inflatedView?.FindViewById<EditText>(Resource.Id.fifthPin);
			var sixthPin = inflatedView?.FindViewById<EditText>(Resource.Id.sixthPin);

			if (firstPin == null || secondPin == null || thirdPin == null || fourthPin == null || fifthPin == null || sixthPin == null)
			{
				throw new Java.IO.InvalidObjectException("Child views are null, cannot use them.");
			}

			// The list order sets the digit order in the result and the indexes used throughout;
			// index 5 is the sixth box.
			_editTextList.Add(firstPin);
			_editTextList.Add(secondPin);
			_editTextList.Add(thirdPin);
			_editTextList.Add(fourthPin);
			_editTextList.Add(fifthPin);
			_editTextList.Add(sixthPin);

			SetupCustomView(context);
			UpdatePinsStyle();
			// No box has focus yet, so only the first box is left enabled.
			UpdateEditTextState();
		}

		private void SetupCustomView(Context context)
		{
			_editTextTypeface = ResourcesCompat.GetFont(context, Resource.Font.oswald_medium);
		}

		private void UpdatePinsStyle()
		{
			for (var i = 0; i < _pinLength; i++)
			{
				var editText = _editTextList[i];
				StyleEditText(editText, i.ToString());
			}
		}

		private void StyleEditText(EditText editText, string tag)
		{
			// Limits each box to one character.
			_inputFilter[0] = new InputFilterLengthFilter(1);
			editText.SetFilters(_inputFilter);
			editText.SetCursorVisible(false);
			editText.TextSize = _textSize;
			editText.Gravity = GravityFlags.Center;
			editText.Typeface = _editTextTypeface;
			editText.InputType = InputTypes.ClassNumber;
			editText.ImeOptions = ImeAction.Done;
			editText.SetBackgroundResource(_pinBackground);
			editText.SetPadding(0, 0, 0, 0);
			editText.Tag = tag;

			// This view is the listener for all six boxes, so the handlers find the active box
			// through _currentFocus rather than from the sender.
			editText.AddTextChangedListener(this);
			editText.OnFocusChangeListener = this;
			editText.SetOnKeyListener(this);
		}

		private void UpdateEditTextState()
		{
			// IndexOf returns -1 when nothing is focused, and Math.Max turns that into 0. Example:
			// with focus on index 2, boxes 0–2 are enabled and boxes 3–5 are disabled.
			var currentIndex = Math.Max(0, GetIndexOfCurrentFocus());
			for (var i = 0; i < _editTextList.Count; i++)
			{
				_editTextList[i].Enabled = i <= currentIndex;
			}
		}

		private int GetIndexOfCurrentFocus() => _editTextList.IndexOf((EditText)_currentFocus);

		private string GetValue()
		{
			var sb = new Java.Lang.StringBuilder();
			foreach (var et in _editTextList)
				sb.Append(et.Text);
			return sb.ToString();
		}

		public void OnFocusChange(View v, bool hasFocus)
		{
			if (hasFocus)
			{
				// A focus change caused by Delete is accepted as it is, so focus can move back to
				// a filled box.
				if (_delPressed)
				{
					_currentFocus = v;
					_delPressed = false;
					return;
				}

				// Otherwise focus goes to the first empty box. Example: boxes 0 and 1 are filled
				// and the user taps box 4; box 2 requests focus, and its own focus event then
				// finds itself first empty and becomes _currentFocus.
				foreach (var et in _editTextList)
				{
					if (et.Length() != 0) continue;

					ChangeCurrentFocus(et, v);
					return;
				}

				var lastEditText = _editTextList[_editTextList.Count - 1];
				ChangeCurrentFocus(lastEditText, v);
				return;
			}

			v?.ClearFocus();
		}

		private void ChangeCurrentFocus(EditText editText, View view)
		{
			if (editText != view)
				editText.RequestFocus();
			else
				_currentFocus = view;
		}

		public void AfterTextChanged(IEditable s)
		{
		}

		public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
		{
		}

		public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
		{
			// s is the text of the box that changed. One character means a digit was typed into
			// the active box, so focus advances, and at index 5 the last box is marked as filled.
			if (s != null && s.Length() == 1 && _currentFocus != null)
			{
				var index = GetIndexOfCurrentFocus();
				SetFocus(index);
				if (index == 5)
					_finalNumberPin = true;
			}
			else if (s != null && s.Length() == 0 && _currentFocus != null)
			{
				// Empty text means a digit was deleted; _delPressed stops the next focus change
				// from being redirected.
				var index = GetIndexOfCurrentFocus();
				_delPressed = true;
				if (_editTextList[index].Text?.Length > 0)
					_editTextList[index].Text = string.Empty;
			}

			// Reaching index 5 without a break means all boxes are filled. Example: the boxes hold
			// 1 to 6, so PinEntered gets "123456" and the boxes are cleared, and each of those
			// text changes passes through this method again.
			for (var i = 0; i < _pinLength; i++)
			{
				if (_editTextList[i].Text?.Length < 1)
					break;

				if (i + 1 == _pinLength) EnteredLastDigit();
			}
			UpdateEditTextState();
		}

		private void EnteredLastDigit()
		{
			Context.HideKeyboard(this);
			var value = GetValue();
			if (!value.IsNullOrEmpty())
			{
				// The boxes are cleared only after the handlers have run.
				PinEntered?.Invoke(this, value);
				ClearValue();
			}
		}

		private void SetFocus(int currentIndex)
		{
			// The sixth box has no next box, so index 5 moves nothing. The move is posted so that
			// it runs after the current text callback. The next box is enabled first because
			// UpdateEditTextState had disabled it.
			if (currentIndex < 5)
			{
				PostDelayed(() =>
				{
					var nextView = _editTextList[currentIndex + 1];
					nextView.Enabled = true;
					nextView.RequestFocus();
				}, 1);
			}
		}

		public bool OnKey(View v, Keycode keyCode, KeyEvent e)
		{
			// Only the release of the Delete key is handled; other keys return false and keep
			// their normal behavior.
			if (e?.Action != KeyEventActions.Up || keyCode != Keycode.Del)
				return false;

			var index = GetIndexOfCurrentFocus();
			// When the last box was just filled, Delete clears it and focus stays there.
			if (index == 5 && _finalNumberPin)
			{
				if (_editTextList[index].Length() > 0)
					_editTextList[index].Text = string.Empty;

				_finalNumberPin = false;
				return true;
			}

			if (index > 0)
			{
				// In an empty box, Delete moves focus back without clearing the previous digit; in
				// a filled box, it clears only the current digit.
				_delPressed = true;
				if (_editTextList[index].Length() == 0)
				{
					_editTextList[index - 1].RequestFocus();
					_editTextList[index].Text = string.Empty;
				}
				else
				{
					_editTextList[index].Text = string.Empty;
				}
			}
			else if (_editTextList[index].Text?.Length > 0)
				_editTextList[index].Text = string.Empty;

			return true;
		}

		/// <summary>
		/// Fills the boxes from the start of value, clears the rest and focuses the box after the
		/// last filled one. For example, "123" focuses index 3, and "" leaves focusIndex at -1 and
		/// focuses index 0. Six or more characters fill every box, focus index 5 and mark the last
		/// box as filled.
		/// </summary>
		private void SetValue(string value)
		{
			var numerMatches = new System.Text.RegularExpressions.Regex("[0-9]*").Matches(value);
			if (numerMatches.Count == 0)
				return;
			
			var focusIndex = -1;
			for (var i = 0; i < _editTextList.Count; i++)
			{
				if (value.Length > i)
				{
					focusIndex = i;
					_editTextList[i].Text = value[i].ToString();
				}
				else
					_editTextList[i].Text = string.Empty;
			}

			if (focusIndex < 5)
			{
				_currentFocus = _editTextList[focusIndex + 1];
			}
			else
			{
				_currentFocus = _editTextList[5];
				_finalNumberPin = true;
			}
			_currentFocus.RequestFocus();
			UpdateEditTextState();
		}

		private void ClearValue()
		{
			SetValue(string.Empty);
		}

		private void UpdateKeyboardState(bool shouldShowKeyboard)
		{
			var firstPin = _editTextList[0];

			if (shouldShowKeyboard)
			{
				firstPin.RequestFocus();

				// Delayed to adapt with any animation when this instance is made visible
				firstPin.PostDelayed(() =>
				{
					Context.ShowKeyboard(firstPin);
				}, 300);
			}
			else
			{
				firstPin.ClearFocus();
				Context.HideKeyboard(firstPin);
				// Hiding the keyboard this way also throws away the digits entered.
				ClearValue();
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Removes this view from every box, because StyleEditText registered it as their
			// listener.
			if (disposing)
				foreach (var et in _editTextList)
				{
					et.RemoveTextChangedListener(this);
					et.SetOnKeyListener(null);
					et.OnFocusChangeListener = null;
				}

			base.Dispose(disposing);
		}
	}
}
