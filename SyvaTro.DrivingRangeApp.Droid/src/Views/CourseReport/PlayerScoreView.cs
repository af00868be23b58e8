/*
 * Hosts an inflated player layout that shows a player's name and a colour swatch, and exposes both
 * as properties. Each public constructor runs Init, which inflates the layout into this frame and
 * then calls InitializeUi to find the child views, throwing if any is missing. The JNI constructor
 * skips that path, which is why the property accessors allow for absent child views.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;

namespace SyvaTro.DrivingRangeApp.Droid.Views.CourseReport
{
    /// <summary>
    /// The Register name is the Java class name that Android layouts and the runtime use to refer
    /// to this view.
    /// </summary>
    [Register("syvatro.drivingrangeapp.droid.views.coursereport.PlayerScoreView")]
    public class PlayerScoreView : FrameLayout
    {
        private TextView _playerNameTextView;
        private View _playerColorView;
        /// <summary>
        /// Kept in its own field so that PlayerColor returns the last assigned colour even when the
        /// swatch view is absent.
        /// </summary>
        private Color _playerColor;

        public string PlayerName
        {
            get
            {
                return _playerNameTextView?.Text;
            }
            set
            {
                if (_playerNameTextView != null)
                {
                    _playerNameTextView.Text = value;
                }
            }
        }

        public Color PlayerColor
        {
            get
            {
                return _playerColor;
            }

            set
            {
                _playerColor = value;
                _playerColorView?.SetBackgroundColor(value);
            }
        }

        /// <summary>
        /// Used when the runtime wraps an existing Java instance; nothing is inflated here, so the
        /// child view fields stay null.
        /// </summary>
        protected PlayerScoreView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PlayerScoreView(Context context) : base(context)
        {
            Init(context);
        }

        public PlayerScoreView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public PlayerScoreView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context);
        }

        public PlayerScoreView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context);
        }

        private void Init(Context context)
        {
            var layoutInflater = LayoutInflater.FromContext(context);
            if (layoutInflater is null)
            {
                throw new Java.IO.InvalidObjectException("LayoutInflater is null, cannot inflate view.");
            }

            // With attachToRoot set to true, Inflate returns this view as the root, so the lookups
            // in InitializeUi search the children just added to this frame.
            var view = layoutInflater.Inflate(Resource.Layout.view_player_score_layout, this, true);
            if (view is null)
            {
                throw new Java.IO.InvalidObjectException("view is null, cannot use it.");
            }

            InitializeUi(view);
        }

        private void InitializeUi(View view)
        {
            _playerNameTextView = view.FindViewById<TextView>(Resource.Id.playerNameTextView);
            _playerColorView = view.FindViewById<View>(Resource.Id.playerColorView);
            var bottomView = view.FindViewById<View>(Resource.Id.bottomGradientBackground);

            // The bottom view is needed only for its outline, but it is checked together with the
            // two fields so that a layout missing any of them fails here.
            if (_playerNameTextView is null || bottomView is null || _playerColorView is null)
            {
                throw new Java.IO.InvalidObjectException("child views are null, cannot use them.");
            }

            // Both outlines use the same provider type with different arguments: 8 for the bottom
            // background and 4 for the colour swatch.
            bottomView.AddOutlineProvider(new RoundedCornersOutlineProvider(Context, 8));
            _playerColorView.AddOutlineProvider(new RoundedCornersOutlineProvider(Context, 4));
        }
    }
}
