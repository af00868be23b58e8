/*
 * Shows a colored text banner that slides in from the top of a parent view and hides again on a
 * tap, a fling or after a timeout. Animate toggles visibility inside a delayed transition on the
 * given parent and remembers that parent. The timer callback Run and the gesture handlers later
 * hide the banner through that same path. Touches on the banner container go to a GestureDetector,
 * which calls back into this view as its listener. _isStopped and removing the posted runnable
 * keep a scheduled hide from acting on a banner that is already hidden.
 */
using System;
using AndroidX.Core.Content;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.Transitions;
using Android.Widget;
using MvvmCross.Commands;
using SyvaTro.AppCore.UiHelpers;
using static Android.Views.GestureDetector;
using static Android.Views.View;

namespace SyvaTro.AppCore.UiComponents
{
    public class QuavitoBannerView : FrameLayout, Java.Lang.IRunnable, View.IOnTouchListener, IOnGestureListener
    {
        #region Private Properties   
        private FrameLayout? _bannerContainer;
        private TextView? _bannerText;
        private BannerTransition? _bannerTransition;
        private ViewGroup? _bannerParent;
        private GestureDetector? _gestureDetector;
        private Boolean _isStopped;
        private string? _text;
        private int _textColor;
        private int _backgroundColor;
        private long _duration;
        private int _bannerWidth;
        private int _bannerHeight;
        #endregion

        #region Public Properties
        public string? Text
        {
            get => _text;
            set
            {
                _text = value;
                SetBannerText(value);
            }
        }
        public int TextColor
        {
            get => _textColor;
            set
            {
                _textColor = value;
                SetBannerTextColor(value);
            }
        }
        public int BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                _backgroundColor = value;
                SetBannerBackgroundColor(value);
            }
        }
        /// <summary>
        /// Milliseconds before a shown banner hides itself; zero keeps it visible until it is
        /// tapped or flung.
        /// </summary>
        public long Duration { get => _duration; set => _duration = value; }
        public int BannerWidth
        {
            get => _bannerWidth;
            set
            {
                _bannerWidth = value;
                SetBannerWidth(value);
            }
        }
        public int BannerHeight
        {
            get => _bannerHeight;
            set
            {
                _bannerHeight = value;
                SetBannerHeight(value);
            }
        }
        #endregion

        #region Constructors
        protected QuavitoBannerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public QuavitoBannerView(Context context) : base(context)
        {
            Init(context);
        }

        public QuavitoBannerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public QuavitoBannerView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context);
        }

        public QuavitoBannerView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context);
        }
        #endregion
        #region Protected Override Methods
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _bannerContainer?.SetOnTouchListener(null);
                _gestureDetector?.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Implemented Interface Methods
        public void Run()
        {
            // The delayed run is removed from the queue when the banner is hidden, and this flag
            // also stops a stale timer from toggling a banner that was already hidden by hand.
            if (_isStopped == false)
            {
                Animate(_bannerParent);
            }
        }
        #endregion
        #region IOnTouchListener Methods
        public bool OnTouch(View? v, MotionEvent? e)
        {
            // Forwards raw touches on the container to the detector, which turns them into the
            // OnDown, OnFling and OnSingleTapUp callbacks below.
            return _gestureDetector.OnTouchEvent(e);
        }
        #endregion
        #region Gesture Listener Methods
        public bool OnDown(MotionEvent e)
        {
            // Returning true makes OnTouch report the down event as handled, so the container
            // receives the rest of the gesture and taps and flings can be detected.
            return true;
        }

        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            // A fling in any direction hides the shown banner, because Animate toggles visibility.
            Animate(_bannerParent);
            return true;
        }
        public void OnLongPress(MotionEvent e)
        {

        }
        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            // Scrolling does nothing; only a tap or a fling toggles the banner.
            return false;
        }
        public void OnShowPress(MotionEvent e)
        {

        }
        public bool OnSingleTapUp(MotionEvent e)
        {
            Animate(_bannerParent);
            return true;
        }
        #endregion
        #region Public Actions
        /// <summary>
        /// When the banner is gone, it is shown, raised above its siblings and Run is scheduled
        /// after Duration. When it is visible, the pending Run is removed and the banner is hidden.
        /// The parent passed here is kept; Run and the gesture handlers pass _bannerParent back in.
        /// </summary>
        public void Animate(ViewGroup? parent)
        {
            _bannerParent = parent;
            // Starting the transition before the visibility change lets the set animate it within
            // the parent, combining a bounds change with a slide from the top.
            TransitionManager.BeginDelayedTransition(_bannerParent, _bannerTransition);
            if (Visibility == ViewStates.Gone)
            {
                _isStopped = false;
                Visibility = ViewStates.Visible;
                BringToFront();
                // E.g. Duration 3000 posts this runnable so Run fires 3000 ms later, calls Animate
                // again and hides the banner.
                if (_duration != 0)
                    this.PostDelayed(this, _duration);
            }
            else
            {
                // A timer from an earlier showing could otherwise fire during the next showing and
                // hide the banner early, because showing clears _isStopped.
                this.RemoveCallbacks(this);
                Visibility = ViewStates.Gone;
                _isStopped = true;
            }
        }
        #endregion
        #region Private Methods
        private void Init(Context context)
        {
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.view_quavito_banner, this, true);
            _bannerContainer = view.FindViewById<FrameLayout>(Resource.Id.bannerContainer);
            _bannerText = view.FindViewById<TextView>(Resource.Id.bannerText);
            // The banner starts hidden, so the first Animate call shows it.
            Visibility = ViewStates.Gone;
            _bannerContainer.SetOnTouchListener(this);
            // This view is the gesture listener, so detector callbacks land in the methods above.
            _gestureDetector = new GestureDetector(Context, this);
            _bannerTransition = new BannerTransition();
        }
        private void SetBannerText(string? text)
        {
            // Null or empty text is ignored, and the previous text stays.
            if (string.IsNullOrEmpty(text) == false)
                _bannerText.Text = text;
        }
        private void SetBannerWidth(int bannerWidth)
        {
            // Writes the container's layout params directly, so LayoutParams.MatchParent (-1) is
            // accepted as well as a pixel size.
            _bannerContainer.LayoutParameters.Width = bannerWidth;
        }
        private void SetBannerHeight(int bannerHeight)
        {
            _bannerContainer.LayoutParameters.Height = bannerHeight;
        }
        private void SetBannerTextColor(int textColor)
        {
            // textColor is a color resource id, resolved to a color through ContextCompat before
            // it is applied.
            _bannerText.SetTextColor(new Color(ContextCompat.GetColor(Context, textColor)));
        }
        private void SetBannerBackgroundColor(int backgroundColor)
        {
            // Like the text color, this expects a color resource id, not an ARGB value.
            _bannerContainer.SetBackgroundColor(new Color(ContextCompat.GetColor(Context, backgroundColor)));
        }
        #endregion
    }
}
