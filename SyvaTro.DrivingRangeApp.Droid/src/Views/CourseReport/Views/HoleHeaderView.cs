/*
 * Custom header cell for a hole column of a score card. It inflates its own layout, shows a title
 * and subtitle, and switches borders and backgrounds when selected. Selection styling reads
 * ScoreCardCellParams, so those params must be set before IsSelected for the change to show. With
 * no params, setting IsSelected only stores the flag.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport.ScoreCard;

namespace SyvaTro.DrivingRangeApp.Droid.Views.CourseReport.Views
{
    public class HoleHeaderView : ConstraintLayout
    {
        #region fields

        private View _headerBackground;
        private View _leftShortBorder;
        private View _rightShortBorder;
        private TextView _titleTextView;
        private TextView _subtitleTextView;
        private bool _isSelected;
        private View _headerSelectedBackground;

        #endregion

        /// <summary>
        /// Reading before Init returns null. Writing needs the text view that Init finds.
        /// </summary>
        public string Title
        {
            get => _titleTextView?.Text;
            set => _titleTextView.Text = value;
        }

        public string Subtitle
        {
            get => _subtitleTextView?.Text;
            set => _subtitleTextView.Text = value;
        }

        public ScoreCardCellParams? ScoreCardCellParams { get; set; }

        /// <summary>
        /// Stores the flag, then restyles at once from the current params, even if the value did
        /// not change.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                ToggleIsSelectedState(_isSelected);
            }
        }

        /// <summary>
        /// Used when the runtime wraps an existing Java object. It skips Init, so every subview
        /// field stays null.
        /// </summary>
        protected HoleHeaderView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public HoleHeaderView(Context context) : base(context)
        {
            Init(context);
        }

        public HoleHeaderView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public HoleHeaderView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context);
        }

        public HoleHeaderView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context);
        }

        /// <summary>
        /// Shared by every public constructor. It fails fast instead of leaving a subview field
        /// null, because the setters and selection code use those fields without checks.
        /// </summary>
        private void Init(Context context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var inflater = LayoutInflater.FromContext(context);
            if (inflater == null)
            {
                throw new Java.IO.InvalidObjectException("LayoutInflater is null, cannot inflate view.");
            }

            // Attaching to this view makes the returned view this view itself, so the lookups
            // below search the inflated children.
            var view = inflater.Inflate(Resource.Layout.layout_hole_header_view, this, true);
            if (view == null)
            {
                throw new Java.IO.InvalidObjectException("LayoutInflater is null, cannot inflate view.");
            }

            _titleTextView = view.FindViewById<TextView>(Resource.Id.TitleTextView);
            _subtitleTextView = view.FindViewById<TextView>(Resource.Id.SubtitleTextView);
            _headerBackground = view.FindViewById(Resource.Id.HeaderBackground);
            _headerSelectedBackground = view.FindViewById<View>(Resource.Id.HeaderSelectedBackground);
            _leftShortBorder = view.FindViewById(Resource.Id.LeftShortBorder);
            _rightShortBorder = view.FindViewById(Resource.Id.RightShortBorder);

            if (_titleTextView == null || _subtitleTextView == null || _headerBackground == null || _leftShortBorder == null || _rightShortBorder == null || _headerSelectedBackground == null)
            {
                throw new Java.IO.InvalidObjectException("Any subview of HoleHeaderView is null, cannot init the view.");
            }

            // Clips the header background to rounded top corners with a corner size of 4.
            _headerBackground.AddOutlineProvider(new RoundedTopCornersOutlineProvider(4));
        }

        /// <summary>
        /// When selected, the short borders hide and the selected background shows, while
        /// _headerBackground is left as it was. When deselected, everything is rebuilt from the
        /// params.
        /// </summary>
        private void ToggleIsSelectedState(bool isSelected)
        {
            if (ScoreCardCellParams is null)
            {
                return;
            }

            if (isSelected)
            {
                _leftShortBorder.Visibility = ViewStates.Gone;
                _rightShortBorder.Visibility = ViewStates.Gone;
                _headerSelectedBackground.Visibility = ViewStates.Visible;
            }
            else
            {
                UpdateSubviewsVisibility();
            }
        }

        /// <summary>
        /// Runs only after the null check in ToggleIsSelectedState, so .Value cannot throw here.
        /// Selectable cells hide the left border and the plain background. The last cell in a set
        /// hides the right border.
        /// </summary>
        private void UpdateSubviewsVisibility()
        {
            _leftShortBorder.Visibility = ScoreCardCellParams.Value.IsSelectable ? ViewStates.Gone : ViewStates.Visible;
            _rightShortBorder.Visibility = ScoreCardCellParams.Value.IsLastInSet ? ViewStates.Gone : ViewStates.Visible;
            _headerBackground.Visibility = ScoreCardCellParams.Value.IsSelectable ? ViewStates.Gone : ViewStates.Visible;
            _headerSelectedBackground.Visibility = ViewStates.Gone;
        }
    }
}
