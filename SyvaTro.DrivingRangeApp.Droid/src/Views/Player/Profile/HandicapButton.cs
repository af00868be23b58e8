/*
 * Provides a compound view for a profile handicap tile, with a title, a handicap value, a change
 * line coloured by its sign, and a loading spinner. Every constructor that takes a Context
 * inflates the layout into the view through Initialize, while the JNI handle constructor does not.
 * Each property setter stores its value and pushes it to the matching child view. The getters
 * return the stored value, or a fallback when nothing was set. Loading switches between showing
 * the spinner alone and showing the value and change lines. The Register attribute gives the class
 * a fixed Java name, so XML layouts can refer to it.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using SyvaTro.AppCore;
using SyvaTro.AppCore.Extensions;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Player.Profile
{
    [Register("syvatro.drivingrangeapp.droid.views.player.HandicapButton")]
    public class HandicapButton : FrameLayout
    {
        public string Title
        { 
            // Returns an empty string when unset, and the setter tolerates a missing title view by
            // only storing the value.
            get => _title ?? string.Empty;
            set
            {
                _title = value;
                if (_titleTextView != null)
                {
                    _titleTextView.Text = value;
                }
            }
        }

        public string HandicapString
        {
            // Returns "-" when the value was never set or was set to null. The text view, though,
            // receives the raw value given to the setter.
            get => _handicapString ?? "-";
            set
            {
                _handicapString = value;
                _content.Text = _handicapString; 
            } 
        }

        public string HandicapChangeString
        {
            get => _handicapChangeString ?? "-";
            set
            {
                _handicapChangeString = value;
                // Only the text is set here; the footer colour comes from HandicapChange, so
                // callers set both properties.
                _footer.Text = _handicapChangeString;
            } 
        }

        public double HandicapChange
        {
            get => _handicapChange;
            set
            {
                _handicapChange = value;
                // Recolours on every set: for example, -0.3 gives green, 1.2 gives red, and 0 or
                // NaN gives AlmostBlack.
                SetFooterColor(_footer, _handicapChange);
            } 
        }

        public bool Loading
        { 
            // The state is read from the spinner's visibility rather than stored in a separate
            // flag.
            get => _loading.Visibility == ViewStates.Visible;
            set
            {
                if(value)
                {
                    _loading.Visibility = ViewStates.Visible;
                    // The value and change lines are Gone, not invisible, so the spinner takes
                    // their space while loading.
                    _content.Visibility = ViewStates.Gone;
                    _footer.Visibility = ViewStates.Gone;
                }
                else
                {
                    _loading.Visibility = ViewStates.Gone;
                    _content.Visibility = ViewStates.Visible;
                    _footer.Visibility = ViewStates.Visible;
                }
            }
        }

        private TextView _titleTextView;
        private TextView _content;
        private TextView _footer;
        private string _title;
        private string _handicapString;
        private string _handicapChangeString;
        private double _handicapChange;
        private ProgressBar _loading;

        /// <summary>
        /// The runtime uses this constructor to wrap an existing Java object, so no layout is
        /// inflated here.
        /// </summary>
        protected HandicapButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public HandicapButton(Context context) : base(context)
        {
            Initialize();
        }

        public HandicapButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public HandicapButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public HandicapButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        private void Initialize()
        {
            if (Context == null)
            {
                throw new InvalidOperationException("Cannot inflate layout when context is null");
            }

            var inflater = LayoutInflater.From(Context);
            if (inflater == null)
            {
                throw new InvalidOperationException("Cannot inflate layout when context is null");
            }
        
            // With attachToRoot set to true, the layout's children are added under this
            // FrameLayout, so the lookups below search the view's own children.
            var view = inflater.Inflate(Resource.Layout.player_profile_handicap_button, this, true);
            if (view == null)
            {
                throw new InvalidOperationException("Inflated view is null");
            }

            _titleTextView = view.FindViewById<TextView>(Resource.Id.title_text);
            _content = view.FindViewById<TextView>(Resource.Id.content);
            _footer = view.FindViewById<TextView>(Resource.Id.footer);
            _loading = view.FindViewById<ProgressBar>(Resource.Id.loading);
            if (_loading != null)
            {
                _loading.Indeterminate = true;
                // The spinner starts hidden, so Loading reads false until it is set.
                _loading.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Static, taking the footer as a parameter; a null footer makes the call a no-op.
        /// </summary>
        private static void SetFooterColor(TextView? footer, double handicapChange)
        {
            if (footer == null)
            {
                return;
            }

            // NaN must be checked on its own, because every comparison with NaN is false; without
            // this check NaN would skip every branch and leave the previous colour in place.
            if (double.IsNaN(handicapChange) || handicapChange == 0)
            {
                footer.SetTextColor(QuavitoColors.AlmostBlack.ToNativeColor());
                return;
            }

            if (handicapChange < 0)
            {
                footer.SetTextColor(QuavitoColors.AcceptGreen.ToNativeColor());
                return;
            }

            if (handicapChange > 0)
            {
                footer.SetTextColor(QuavitoColors.WarningRed.ToNativeColor());
            }
        }
    }
}
