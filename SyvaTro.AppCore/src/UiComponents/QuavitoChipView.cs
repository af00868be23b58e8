/*
 * A tappable chip made of a text label and an icon inside a root view group, configured from XML
 * attributes at construction. Init inflates the layout, hooks the view's own Click event and
 * passes each styled attribute through its property setter, so each value is both stored and
 * applied to a child view. A click runs ClickCommand when one is set and can execute, and Dispose
 * removes that handler. The chip is clipped to a rounded outline and can be mirrored with the
 * direction attribute.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using SyvaTro.AppCore.UiHelpers.OutlineProviders;

namespace SyvaTro.AppCore.UiComponents
{
    [Register("syvatro.appcore.uicomponents.QuavitoChipView")]
    public class QuavitoChipView : FrameLayout
    {
        #region Private Properties
        private TextView _chipText;
        private ImageView _chipIcon;
        private ViewGroup _chipRoot;
        private string? _text;
        private int _icon;
        private float _iconElevation;
        private (float, float) _iconSize;
        private float _cornerRadius;
        private string? _direction;
        private int _backgroundColor;
        private ColorStateList? _textColor;
        #endregion

        #region Public Properties
        public string? Text { get => _text; set { _text = value; SetChipText(value); } }
        public int Icon { get => _icon; set { _icon = value; SetChipIcon(value); } }
        public float IconElevation { get => _iconElevation; set { _iconElevation = value; SetChipIconElevation(value); } }
        public (float, float) IconSize { get => _iconSize; set { _iconSize = value; SetChipIconSize(value); } }
        public float CornerRadius { get => _cornerRadius; set { _cornerRadius = value; SetChipCornerRadius(value); } }
        public string? Direction { get => _direction; set { _direction = value; SetChipDirection(value); } }
        /// <summary>
        /// The value is a resource id passed to SetBackgroundResource, so it can name a color or a
        /// drawable resource.
        /// </summary>
        public int BackgroundColor { get => _backgroundColor; set { _backgroundColor = value; _chipRoot.SetBackgroundResource(value); } }
        /// <summary>
        /// A null value, e.g. from an unset textColor attribute, is ignored and the layout's own
        /// text color stays.
        /// </summary>
        public ColorStateList? TextColor { get => _textColor; set { if (value != null) { _textColor = value; _chipText.SetTextColor(value); } } }
        public IMvxCommand? ClickCommand { get; set; }
        #endregion
        #region Constructors
        /// <summary>
        /// The runtime uses this when it wraps an existing Java object; it skips Init, so the child
        /// view fields are not set.
        /// </summary>
        protected QuavitoChipView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public QuavitoChipView(Context context, IAttributeSet? attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        public QuavitoChipView(Context context, IAttributeSet? attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context, attrs);
        }

        public QuavitoChipView(Context context, IAttributeSet? attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context, attrs);
        }
        #endregion
        #region Protected Override Methods
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detach event handler
                Click -= OnChipClickedEvent;
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Public Actions
        public void ToggleIconState()
        {
            // Flipping Enabled changes the icon's view state, which a state list drawable can show
            // as a different image.
            _chipIcon.Enabled = !_chipIcon.Enabled;
        }
        #endregion
        #region Private Methods
        private void Init(Context context, IAttributeSet? attrs)
        {
            var view = LayoutInflater.From(context).Inflate(SyvaTro.AppCore.Resource.Layout.view_quavito_chip, this, true);
            _chipText = view.FindViewById<TextView>(SyvaTro.AppCore.Resource.Id.chipText);
            _chipIcon = view.FindViewById<ImageView>(SyvaTro.AppCore.Resource.Id.chipIcon);
            _chipRoot = view.FindViewById<ViewGroup>(SyvaTro.AppCore.Resource.Id.chipRoot);

            // Attach event handler
            Click += OnChipClickedEvent;

            // Each value read below goes through its property setter, which stores it and applies
            // it to a child view; the array is recycled at the end.
            TypedArray attr = Context.ObtainStyledAttributes(attrs, SyvaTro.AppCore.Resource.Styleable.QuavitoChipView);
            Text = attr.GetString(SyvaTro.AppCore.Resource.Styleable.QuavitoChipView_text);
            Direction = attr.GetString(SyvaTro.AppCore.Resource.Styleable.QuavitoChipView_direction);
            IconElevation = attr.GetDimension(SyvaTro.AppCore.Resource.Styleable.QuavitoChipView_iconElevation, 0);
            // GetDimension defaults are raw pixels: an unset radius gives 24 px, and an unset icon
            // size gives 24 × 24 px at any screen density.
            CornerRadius = attr.GetDimension(SyvaTro.AppCore.Resource.Styleable.QuavitoChipView_cornerRadius, 24);
            IconSize = (attr.GetDimension(SyvaTro.AppCore.Resource.Styleable.QuavitoChipView_iconWidth, 24), attr.GetDimension(SyvaTro.AppCore.Resource.Styleable.QuavitoChipView_iconHeight, 24));
            // Reads the resource id rather than the resolved color, defaulting to the tm_white
            // color resource, because BackgroundColor passes it to SetBackgroundResource.
            BackgroundColor = attr.GetResourceId(SyvaTro.AppCore.Resource.Styleable.QuavitoChipView_backgroundColor, SyvaTro.AppCore.Resource.Color.tm_white);
            TextColor = attr.GetColorStateList(SyvaTro.AppCore.Resource.Styleable.QuavitoChipView_textColor);

            // The icon is set only when the attribute is present, so an unset attribute leaves the
            // layout's own image rather than passing resource id 0.
            if (attr.HasValue(SyvaTro.AppCore.Resource.Styleable.QuavitoChipView_icon))
                Icon = attr.GetResourceId(SyvaTro.AppCore.Resource.Styleable.QuavitoChipView_icon, default);

            attr.Recycle();
        }
        private void SetChipText(string? text)
        {
            if (string.IsNullOrEmpty(text) == false)
                _chipText.Text = text;
        }
        private void SetChipIcon(int iconId)
        {
            _chipIcon.SetImageResource(iconId);
        }
        private void SetChipIconElevation(float elevation)
        {
            _chipIcon.Elevation = elevation;
        }
        private void SetChipIconSize((float, float) chipIconSize)
        {
            // The cast truncates, e.g. a 36.6 px dimension becomes 36 px.
            _chipIcon.LayoutParameters.Width = (int)chipIconSize.Item1;
            _chipIcon.LayoutParameters.Height = (int)chipIconSize.Item2;
        }
        private void SetChipCornerRadius(float cornerRadius)
        {
            // The whole chip, not only the root group, is clipped to a rounded outline with this
            // radius.
            OutlineProvider = new RoundedCornersOutlineProvider(cornerRadius);
            ClipToOutline = true;
        }
        private void SetChipDirection(string? direction)
        {
            if (string.IsNullOrEmpty(direction) == false)
                LayoutDirection = direction == "rtl" ? LayoutDirection.Rtl : LayoutDirection.Ltr;
        }
        /// <summary>
        /// Handles the view's Click event. Nothing runs when no command is bound or when CanExecute
        /// returns false.
        /// </summary>
        private void OnChipClickedEvent(object? obj, EventArgs? eventArgs)
        {
            // On Chip clicked
            if (ClickCommand != null && ClickCommand.CanExecute())
                ClickCommand.Execute();
        }
        #endregion
    }
}
