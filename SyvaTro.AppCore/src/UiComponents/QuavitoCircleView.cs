/*
 * A circular image view built from a border view, a background view and an ImageView in an
 * inflated layout. Init finds these children and applies the XML attributes for border width and
 * color, background color and placeholder. It then clips the background, the image and the root to
 * a circle outline. A border width insets the background and image views by equal margins, which
 * leaves room around them for the border view. Images come either from a resource id or from a
 * path loaded through the Glide helper with the stored placeholder and cache type.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using SyvaTro.AppCore.UiHelpers.OutlineProviders;

namespace SyvaTro.AppCore.UiComponents
{
    [Register("syvatro.appcore.uicomponents.QuavitoCircleView")]
    public class QuavitoCircleView : FrameLayout
    {
        #region Private Properties
        private string? _imagePath;
        private string? _placeholder;
        private ImageView? _imageView;
        private int _imageResource;
        private Color _borderColor;
        private Color _imageBackgroundColor;
        private View? _borderView;
        private View? _imageBackgroundView;
        private bool _isImageAnIcon;
        #endregion
        #region Public Properties
        public string ImagePath
        {
            // Returns empty rather than null before any path is set.
            get => _imagePath ?? string.Empty;
            set
            {
                _imagePath = value;
                // The path is kept even when the image view is missing, so the getter still
                // returns it.
                if (_imageView == null)
                    return;
                // The placeholder is passed as both the loading image and the error image.
                // CacheType is read at call time, so it must be set before the path.
                SyvaTro.AppCore.ImageLoading.GlideExtensions.LoadImage(_imageView,
                    _imagePath,
                    Placeholder,
                    Placeholder,
                    cacheType: CacheType);
            }
        }
        public string Placeholder { get => _placeholder ?? string.Empty; set => _placeholder = value; }
        /// <summary>
        /// Read only when a path is loaded; changing it later does not reload the current image.
        /// </summary>
        public SyvaTro.AppCore.ImageLoading.GlideExtensions.CacheType CacheType { get; set; }
        public int ImageResource
        {
            get => _imageResource;
            set
            {
                _imageResource = value;
                _imageView?.SetImageResource(_imageResource);
            }
        }
        public Color BorderColor
        {
            get => _borderColor;
            set
            {
                _borderColor = value;
                _borderView?.SetBackgroundColor(_borderColor);
            }
        }
        public Color ImageBackgroundColor
        {
            get => _imageBackgroundColor;
            set
            {
                _imageBackgroundColor = value;
                _imageBackgroundView?.SetBackgroundColor(_imageBackgroundColor);
            }
        }
        /// <summary>
        /// Indicates whether the image is an icon, requiring different scaling.
        /// If true, the image will be scaled to fit inside the view.
        /// If false, the image will be cropped to fill the view.
        /// </summary>
        public bool IsImageAnIcon
        {
            get => _isImageAnIcon;
            set
            {
                _isImageAnIcon = value;
                // CenterInside shrinks a large icon to fit entirely inside the circle, while
                // CenterCrop scales the image to cover the circle and crops the overflow.
                _imageView?.SetScaleType(_isImageAnIcon
                    ? ImageView.ScaleType.CenterInside
                    : ImageView.ScaleType.CenterCrop);
            }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// The runtime uses this when it wraps an existing Java object. Init is skipped and the
        /// child fields stay null, which the null checks in the setters allow for.
        /// </summary>
        [Preserve(Conditional = true)]
        protected QuavitoCircleView(nint javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public QuavitoCircleView(Context context) : base(context)
        {
            Init(context, null);
        }

        public QuavitoCircleView(Context context, IAttributeSet? attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        public QuavitoCircleView(Context context, IAttributeSet? attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context, attrs);
        }

        public QuavitoCircleView(Context context, IAttributeSet? attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context, attrs);
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Works like setting ImagePath but lets the caller pass the context that the Glide helper
        /// loads with.
        /// </summary>
        public void LoadImage(string imagePath, Context context)
        {
            _imagePath = imagePath;
            if (_imageView == null)
                return;
            SyvaTro.AppCore.ImageLoading.GlideExtensions.LoadImage(
                _imageView,
                imagePath,
                Placeholder,
                Placeholder,
                cacheType: CacheType,
                context: context);
        }
        #endregion
        #region Private Methods
        private void Init(Context context, IAttributeSet? attrs)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            var layoutInflater = LayoutInflater.FromContext(context);
            if (layoutInflater == null)
                throw new System.InvalidOperationException("LayoutInflater is null, cannot inflate view.");

            var view = layoutInflater.Inflate(Resource.Layout.view_quavito_circle_view, this, true);

            if (view == null)
                throw new System.InvalidOperationException("LayoutInflater is null, cannot inflate view.");

            _borderView = view.FindViewById(Resource.Id.circle_border);
            _imageBackgroundView = view.FindViewById(Resource.Id.image_background);
            _imageView = view.FindViewById<ImageView>(Resource.Id.circle_image_view);

            ApplyAttributes(context, attrs);
            // All three views get a circle outline, so the image, its background and the outer
            // view are clipped to the same shape.
            ApplyOutlineProvider(_imageBackgroundView);
            ApplyOutlineProvider(_imageView);
            ApplyOutlineProvider(view);
        }
        private static void ApplyOutlineProvider(View? view)
        {
            if (view == null)
                return;

            view.OutlineProvider = new CircleOutlineProvider();
            view.ClipToOutline = true;
        }
        private void ApplyAttributes(Context context, IAttributeSet? attrs)
        {
            // Without XML attributes, as with the Context-only constructor, nothing is applied and
            // every property keeps its default.
            if (attrs == null)
                return;

            using (var attributes = context.ObtainStyledAttributes(attrs, SyvaTro.AppCore.Resource.Styleable.QuavitoCircleView))
            {
                // -1 marks an unset width; only a positive width leads to margins.
                var borderWidth = attributes.GetDimension(SyvaTro.AppCore.Resource.Styleable.QuavitoCircleView_border_width, -1);
                var borderColor = attributes.GetColor(SyvaTro.AppCore.Resource.Styleable.QuavitoCircleView_border_color, Color.Transparent);
                var imageBackgroundColor = attributes.GetColor(SyvaTro.AppCore.Resource.Styleable.QuavitoCircleView_image_background_color, Color.Transparent);
                var placeholderId = attributes.GetResourceId(SyvaTro.AppCore.Resource.Styleable.QuavitoCircleView_placeholder, -1);

                // The dimension is truncated to whole pixels, e.g. 2.75 px gives 2 px margins on
                // every side.
                if (borderWidth > 0)
                {
                    AdjustMargins((int)borderWidth);
                }
                // Color.Transparent equals default(Color), so a missing or transparent border
                // color leaves the border view as the layout set it.
                if (borderColor != default)
                {
                    BorderColor = borderColor;
                }
                if (imageBackgroundColor != default)
                {
                    ImageBackgroundColor = imageBackgroundColor;
                }
                // The placeholder is stored as the full resource name of the id, in
                // package:type/entry form, because Placeholder is a string passed to the Glide
                // helper.
                if (placeholderId != -1)
                {
                    Placeholder = Context?.Resources?.GetResourceName(placeholderId) ?? string.Empty;
                }
                attributes.Recycle();
            }
        }
        private void AdjustMargins(in int borderWidth)
        {
            // Margins are applied only when the view uses FrameLayout params; other layout params
            // are left as they are.
            if (_imageBackgroundView?.LayoutParameters is FrameLayout.LayoutParams backgroundLayoutParams)
            {
                backgroundLayoutParams.SetMargins(borderWidth, borderWidth, borderWidth, borderWidth);
            }
            if (_imageView?.LayoutParameters is FrameLayout.LayoutParams imageLayoutParams)
            {
                imageLayoutParams.SetMargins(borderWidth, borderWidth, borderWidth, borderWidth);
            }
        }
        #endregion
    }
}
