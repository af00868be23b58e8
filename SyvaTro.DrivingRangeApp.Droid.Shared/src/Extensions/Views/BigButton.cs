/*
 * A button whose look is rebuilt by SetProperties each time BackgroundColor, IsTransparent,
 * CanShowProcessSpinner, ProcessStatus or CornerRadiusDp is set. Enable switches between
 * EnabledColor and DisabledColor by writing BackgroundColor, so enabling or disabling also
 * rebuilds the look. The constructor used for XML inflation reads BackgroundColor and TextColor
 * from styled attributes before the first rebuild. The other properties, such as TextColor,
 * FontSize and the drawables, are plain storage and trigger no rebuild when set.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
    using AndroidX.AppCompat.Widget;
    using static Constants.ProcessingStatus;

    [Register("syvatro.drivingrangeapp.views.BigButton")]
    public partial class BigButton : AppCompatButton
    {
        private int _cornerRadiusDp = Helpers.Common.ButtonRadiusDp;
        /// <summary>
        /// EnabledColor and DisabledColor are only sources; Enable copies one of them into the
        /// background color that is drawn.
        /// </summary>
        private Android.Graphics.Color _enabledColor = Colors.BigButtonBackground.ToAndroidColor();
        private Android.Graphics.Color _disabledColor = Colors.SecondaryButtonBackgroundColor.ToAndroidColor();
        private Android.Graphics.Color _backgroundColor = UIHelpers.SystemColorToAndroidColor(Colors.SyvaTroOrange);
        private bool _isTransparent;
        private bool _canShowProcessSpinner;
        private ProcessingStatus _processStatus;

        public Android.Graphics.Color EnabledColor
        {
            get => _enabledColor;
            set
            {
                _enabledColor = value;
                // Reapplying the current state makes a new color take effect at once if the button
                // is already enabled.
                Enable(Enabled);
            }
        }

        public Android.Graphics.Color DisabledColor
        {
            get => _disabledColor;
            set
            {
                _disabledColor = value;
                // Reapplying the current state makes the new color show at once if the button is
                // already disabled.
                Enable(Enabled);
            }
        }

        public Android.Graphics.Color BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                _backgroundColor = value;
                // Every rebuilding setter stores its value first, so SetProperties sees the new
                // value.
                SetProperties(Context);
            }
        }

        /// <summary>
        /// Setting this does not call SetProperties, unlike the setters around it.
        /// </summary>
        public Android.Graphics.Color TextColor { get; set; }

        public float FontSize { get; set; }
        public int CompletedOKDrawable { get; set; } = Resource.Drawable.ic_checkmark_48dp;
        /// <summary>
        /// -1 means no error drawable has been chosen.
        /// </summary>
        public int CompletedErrorDrawable { get; set; } = -1;

        public bool IsTransparent
        {
            get => _isTransparent;
            set
            {
                _isTransparent = value;
                SetProperties(Context);
            }
        }

        public bool CanShowProcessSpinner
        {
            get => _canShowProcessSpinner;
            set
            {
                _canShowProcessSpinner = value;
                SetProperties(Context);
            }
        }

        public int SpinnerDrawable { get; set; } = Resource.Drawable.shape_progress_circular;

        public ProcessingStatus ProcessStatus
        {
            get => _processStatus;
            set
            {
                _processStatus = value;
                SetProperties(Context);
            }
        }

        public int CornerRadiusDp
        {
            get => _cornerRadiusDp;
            set
            {
                _cornerRadiusDp = value;
                SetProperties(Context);
            }
        }

        /// <summary>
        /// With no attribute set, the field defaults stand when the look is first built.
        /// </summary>
        public BigButton(Context context)
            : base(context)
        {
            SetProperties(context);
        }

        public BigButton(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        public BigButton(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            // Attributes are read before SetProperties so the XML colors are in place when the
            // look is first built. The BackgroundColor setter also calls SetProperties, so it runs
            // twice.
            SetAttributes(context, attrs);
            SetProperties(context);
        }

        /// <summary>
        /// This constructor only wraps an existing Java object and runs no setup, so SetProperties
        /// is not called here.
        /// </summary>
        protected BigButton(nint javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        private void SetAttributes(Context context, IAttributeSet attrs)
        {
            // Passing 0 for the default style attribute and style resource means only values given
            // in attrs are read; any other attribute falls back to the defaults below.
            TypedArray typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.BigButton, 0, 0);

            // Writing through the property setter rebuilds the look once here, before the
            // constructor's own SetProperties call.
            BackgroundColor = typedArray.GetColor(Resource.Styleable.BigButton_BackgroundColor, Colors.SyvaTroOrange.ToAndroidColor());
            TextColor = typedArray.GetColor(Resource.Styleable.BigButton_TextColor, Colors.BigButtonTextColor.ToAndroidColor());

            // The TypedArray must be recycled after use. The values read from it have already been
            // copied into properties.
            typedArray.Recycle();
        }

        /// <summary>
        /// Enabled uses the ripple from the theme's selectableItemBackground as the foreground.
        /// Disabled removes the foreground so a press shows no feedback.
        /// </summary>
        public void Enable(bool enable)
        {
            Enabled = enable;
            if (enable)
            {
                // The BackgroundColor setter runs SetProperties, so each call to Enable rebuilds
                // the look once.
                BackgroundColor = EnabledColor;

                TypedValue outValue = new TypedValue();
                // Passing true resolves references, so outValue.ResourceId names the ripple
                // drawable itself rather than an attribute.
                Context.Theme.ResolveAttribute(Resource.Attribute.selectableItemBackground, outValue, true);
                Foreground = Context.GetDrawable(outValue.ResourceId);
            }
            else
            {
                BackgroundColor = DisabledColor;
                Foreground = null;
            }
        }
    }
}
