/*
 * A composite field that inflates a layout holding a Material TextInputLayout and exposes the
 * layout's and its EditText's settings as properties. Each setter stores the value and writes it
 * straight into the inner widget. Construction inflates the layout, applies the XML attributes
 * through those same setters, and then hooks the click handler. The command properties attach
 * EditText handlers when assigned, and these read the current command at event time; Dispose
 * detaches them.
 */
using System;
using System.Windows.Input;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Google.Android.Material.TextField;
using MvvmCross.Commands;

namespace SyvaTro.AppCore.UiComponents
{
    [Register("syvatro.appcore.uicomponents.QuavitoTextInputFieldView")]
    public class QuavitoTextInputFieldView : FrameLayout
    {
        /// <summary>
        /// Found in Init. Every setter dereferences it with !, so properties can only be set after
        /// Init has run.
        /// </summary>
        private TextInputLayout? _textInputLayout;
        private string? _hint;
        private string? _error;
        private string? _text;
        private string? _helperText;
        private InputTypes _inputType;
        /// <summary>
        /// Reaches the layout only when EndIconMode is set. Until then the getter returns this
        /// default, whatever mode the layout holds.
        /// </summary>
        private int _endIconMode = 2;
        private ImeAction _imeAction;
        private Drawable? _iconDrawable;
        private bool _isDropDownMenu;
        private IMvxCommand<string>? _enterClickCommand;
        private IMvxCommand? _editorClickCommand;
        private IMvxCommand<string>? _editingDidEnd;

        /// <inheritdoc />
        protected QuavitoTextInputFieldView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public EditText EditText => _textInputLayout!.EditText!;

        public string? Hint
        {
            get => _hint;
            set
            {
                _hint = value;
                _textInputLayout!.Hint = _hint;
            }
        }

        public string? Error
        {
            get => _error;
            set
            {
                _error = value;
                _textInputLayout!.Error = _error;
            }
        }

        public string? Text
        {
            // Reads the live EditText text so typing is reflected. The cached _text is used only
            // when the layout or its EditText is missing.
            get => _textInputLayout?.EditText?.Text ?? _text;
            set
            {
                _text = value;
                // This writes through to the EditText.
                _textInputLayout!.EditText!.Text = _text;
            }
        }

        public string? HelperText
        {
            get => _helperText;
            set
            {
                _helperText = value;
                _textInputLayout!.HelperText = _helperText;
            }
        }

        public InputTypes InputType
        {
            get => _inputType;
            set
            {
                _inputType = value;
                _textInputLayout!.EditText!.InputType = _inputType;
            }
        }

        public int EndIconMode
        {
            get => _endIconMode;
            set
            {
                _endIconMode = value;
                _textInputLayout!.EndIconMode = _endIconMode;
            }
        }

        public ImeAction ImeAction
        {
            get => _imeAction;
            set
            {
                _imeAction = value;
                _textInputLayout!.EditText!.ImeOptions = _imeAction;
            }
        }

        public Drawable? IconDrawable
        {
            get => _iconDrawable;
            set
            {
                _iconDrawable = value;
                // Places the drawable on the end side. The null arguments also clear any start,
                // top and bottom drawables, and a null value removes the end one.
                _textInputLayout!.EditText!.SetCompoundDrawablesWithIntrinsicBounds(null, null, _iconDrawable, null);
            }
        }

        public bool IsDropDownMenu
        {
            get => _isDropDownMenu;
            set
            {
                _isDropDownMenu = value;
                // An unfocusable EditText is not focused by taps, yet taps still raise Click and
                // reach ClickCommand. Setting false leaves focusability as it was.
                if (value)
                {
                    _textInputLayout!.EditText!.Focusable = false;
                    _textInputLayout!.EditText!.FocusableInTouchMode = false;
                }
            }
        }

        public IMvxCommand<string>? EnterClickCommand
        {
            get => _enterClickCommand;
            set
            {
                _enterClickCommand = value;
                // The handler is added on each assignment. It reads EnterClickCommand when a key
                // arrives, so assigning null leaves it running with no command to call.
                _textInputLayout!.EditText!.KeyPress += OnEnterClickEvent;
            }
        }

        public IMvxCommand? EditorClickCommand
        {
            get => _editorClickCommand;
            set
            {
                _editorClickCommand = value;
                _textInputLayout!.EditText!.EditorAction += OnEditorClickEvent;
            }
        }

        public IMvxCommand<string>? EditingDidEnd
        {
            get => _editingDidEnd;
            set
            {
                _editingDidEnd = value;
                // TextChanged fires on every edit, so the command receives the text after each
                // change, not only when editing ends.
                _textInputLayout!.EditText!.TextChanged += OnEditingDidEnd;
            }
        }

        public ICommand? ClickCommand { get; set; }

        public object? ClickCommandParameter { get; set; }

        public QuavitoTextInputFieldView(Context context) : base(context)
        {
            Init(context, null);
        }

        public QuavitoTextInputFieldView(Context context, IAttributeSet? attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        public QuavitoTextInputFieldView(Context context, IAttributeSet? attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context, attrs);
        }

        public QuavitoTextInputFieldView(Context context, IAttributeSet? attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context, attrs);
        }

        private void Init(Context context, IAttributeSet? attrs)
        {
            var inflater = LayoutInflater.FromContext(context);

            if (inflater == null)
            {
                throw new Java.IO.InvalidObjectException("LayoutInflater is null, cannot inflate view.");
            }

            // With attachToRoot true, the layout is added under this view and the call returns
            // this view, so the lookup below searches its children.
            var view = inflater?.Inflate(Resource.Layout.view_quavito_text_input_field, this, true);

            _textInputLayout = view?.FindViewById<TextInputLayout>(Resource.Id.textInputLayout);

            if (_textInputLayout == null)
            {
                throw new Java.IO.InvalidObjectException("_textInputLayout is null, cannot use it.");
            }

            // Must follow the assignment of _textInputLayout, because the attribute setters write
            // through to it.
            InitializeAttributes(context, attrs);

            _textInputLayout.EditText!.Click += OnTextInputClickedEvent;
        }

        private void InitializeAttributes(Context context, IAttributeSet? attrs)
        {
            var typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.QuavitoTextInputFieldView);

            // Missing attributes become empty strings, so these four properties are non-null after
            // construction. The Text setter also replaces whatever the EditText held.
            Text = typedArray.GetString(Resource.Styleable.QuavitoTextInputFieldView_text) ?? string.Empty;
            Error = typedArray.GetString(Resource.Styleable.QuavitoTextInputFieldView_error) ?? string.Empty;
            Hint = typedArray.GetString(Resource.Styleable.QuavitoTextInputFieldView_hint) ?? string.Empty;
            HelperText = typedArray.GetString(Resource.Styleable.QuavitoTextInputFieldView_helperText) ?? string.Empty;
            IconDrawable = typedArray.GetDrawable(Resource.Styleable.QuavitoTextInputFieldView_endIcon);

            // Returns the TypedArray to the system pool; it must not be read after this.
            typedArray.Recycle();
        }

        #region Dispose
        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Detaches the handlers added by Init and by the command setters.
            if (disposing && _textInputLayout != null)
            {
                _textInputLayout.EditText!.Click -= OnTextInputClickedEvent;
                _textInputLayout.EditText!.KeyPress -= OnEnterClickEvent;
                _textInputLayout.EditText!.EditorAction -= OnEditorClickEvent;
                _textInputLayout.EditText!.TextChanged -= OnEditingDidEnd;
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Events
        private void OnTextInputClickedEvent(object? obj, System.EventArgs eventArgs)
        {
            // CanExecute and Execute both receive ClickCommandParameter, which may be null.
            if (ClickCommand != null && ClickCommand.CanExecute(ClickCommandParameter))
            {
                ClickCommand.Execute(ClickCommandParameter);
            }
        }

        private void OnEditorClickEvent(object? sender, TextView.EditorActionEventArgs e)
        {
            // Other IME actions, such as Search or Send, are ignored.
            if (e.ActionId != ImeAction.Done && e.ActionId != ImeAction.Go && e.ActionId != ImeAction.Next)
            {
                return;
            }

            if (EditorClickCommand != null && EditorClickCommand.CanExecute())
            {
                EditorClickCommand.Execute();
            }
        }

        private void OnEnterClickEvent(object? sender, View.KeyEventArgs e)
        {
            // KeyPress fires for both key down and key up; the command runs on key down only.
            if (e.KeyCode != Keycode.Enter)
            {
                // Lets non-Enter keys go on to normal handling, so typing is not swallowed.
                e.Handled = false;
                return;
            }

            if (e.Event?.Action != KeyEventActions.Down)
            {
                return;
            }

            var text = _textInputLayout!.EditText!.Text;

            if (EnterClickCommand != null && EnterClickCommand.CanExecute(text))
            {
                EnterClickCommand.Execute(text);
            }
        }

        private void OnEditingDidEnd(object? sender, System.EventArgs e)
        {
            // Assumes the sender is a TextInputEditText. Any other sender makes editText null, and
            // the next line then throws.
            var editText = sender as TextInputEditText;

            var text = editText!.Text;

            if (EditingDidEnd != null && EditingDidEnd.CanExecute(text))
            {
                EditingDidEnd.Execute(text);
            }
        }
        #endregion
    }
}
