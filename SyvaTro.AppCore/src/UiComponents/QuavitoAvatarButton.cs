/*
 * Inflates a layout that holds a background view, a text label and a QuavitoCircleView, and
 * presents them as one avatar button. The constructors that build a new view call Init. Init finds
 * the child views, clips the background to 8dp rounded corners and reads the optional flip
 * attribute from XML. The image properties forward to the circle view; when it was not found they
 * fall back to empty, int.MinValue or the default cache type. Flip mirrors the whole button by
 * switching its layout direction.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.IO;

namespace SyvaTro.AppCore.UiComponents
{
    [Register("syvatro.appcore.uicomponents.QuavitoAvatarButton")]
    public class QuavitoAvatarButton : FrameLayout
    {
        #region Private Fields
        private string? _text;
        private TextView? _buttonLabel;
        private View? _buttonBackground;
        private Boolean _flip;
        private QuavitoCircleView? _circleView;
        #endregion

        #region Public Properties
        /// <summary>
        /// The value is stored in _text only when the label exists, so the getter returns null if
        /// inflation found no label.
        /// </summary>
        public String Text { get => _text; set { if (_buttonLabel != null) _buttonLabel.Text = _text = value; } }
        public String ImagePath { get => _circleView?.ImagePath ?? string.Empty; set { if (_circleView != null) _circleView.ImagePath = value; } }
        public int ImageResource { get => _circleView?.ImageResource ?? int.MinValue; set { if (_circleView != null) _circleView.ImageResource = value; } }
        public SyvaTro.AppCore.ImageLoading.GlideExtensions.CacheType CacheType { get => _circleView?.CacheType ?? default; set { if (_circleView != null) _circleView.CacheType = value; } }
        /// <summary>
        /// Assigning runs SetDirection at once, so setting Flip in code or from the XML attribute
        /// applies the mirrored layout straight away.
        /// </summary>
        public Boolean Flip { get => _flip; set => SetDirection(_flip = value); }
        #endregion
        #region Contructors
        /// <summary>
        /// The runtime uses this when it wraps an existing Java object. It skips Init, so the child
        /// view fields stay null and the forwarding properties return their fallbacks.
        /// </summary>
        [Preserve(Conditional = true)]
        protected QuavitoAvatarButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        public QuavitoAvatarButton(Context context) : base(context)
        {
            Init(context, null);
        }

        public QuavitoAvatarButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        public QuavitoAvatarButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context, attrs);
        }

        #endregion

        #region Private Methods
        private void Init(Context context, IAttributeSet? attrs)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            var layoutInflater = LayoutInflater.FromContext(context);
            if (layoutInflater == null)
                throw new InvalidObjectException("LayoutInflater is null, cannot inflate view.");

            // Inflating with attachToRoot true returns the button itself, so the lookups below
            // search its newly inflated children.
            var view = layoutInflater.Inflate(Resource.Layout.quavito_avatar_button, this, true);

            if (view == null)
                throw new InvalidObjectException("LayoutInflater is null, cannot inflate view.");

            _buttonBackground = view.FindViewById(Resource.Id.buttonBackground);
            _buttonLabel = view.FindViewById<TextView>(Resource.Id.buttonLabel);
            _circleView = view.FindViewById<QuavitoCircleView>(Resource.Id.quavito_circle_view);

            // Apply rounded outline to the background view
            AttachRoundedCornerOutline(_buttonBackground);

            if (attrs != null)
            {
                using (var attributes = context.ObtainStyledAttributes(attrs, SyvaTro.AppCore.Resource.Styleable.QuavitoAvatarButton))
                {
                    var flip = attributes.GetBoolean(SyvaTro.AppCore.Resource.Styleable.QuavitoAvatarButton_flip, false);
                    // Only a true value goes through the setter; false leaves the layout direction
                    // as the view inherited it.
                    if (flip)
                        Flip = flip;

                    attributes.Recycle();
                }
            }
        }

        private void AttachRoundedCornerOutline(View? view)
        {
            if (view == null)
            {
                return;
            }

            // Use 8dp radius
            var cornerRadiusPx = TypedValue.ApplyDimension(
                ComplexUnitType.Dip,
                8,
                Context.Resources.DisplayMetrics);

            view.OutlineProvider = new SyvaTro.AppCore.UiHelpers.OutlineProviders.RoundedCornersOutlineProvider(cornerRadiusPx);
            view.ClipToOutline = true;
        }

        private void SetDirection(Boolean flip)
        {
            // In Rtl, start and end positions and margins in the inflated layout are measured from
            // the right edge.
            LayoutDirection = flip ? LayoutDirection.Rtl : LayoutDirection.Ltr;
        }
        #endregion
    }
}
