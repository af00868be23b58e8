/*
 * Draws one activity as a card: a layout is inflated into the card itself, styled, and its child
 * views are cached in fields. Each property reads or writes one of those children, and the view
 * holder drives the card through data binding. Init runs from the three public constructors but
 * not from the JNI one. Day, Month, BackgroundImageUrl and the IsScreenCast setter tolerate a
 * missing child view; the other properties access their views directly. OverUnderPar and
 * IsTournament do more than set text: they collapse a view (Gone) instead of leaving it empty.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using SyvaTro.AppCore;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Extensions;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity
{
    /// <summary>
    /// Registered under a fixed Java class name so XML layouts and the Android runtime can refer to
    /// this type by that name.
    /// </summary>
    [Android.Runtime.Register("syvatro.drivingrangeapp.droid.views.activity.ActivityCardView")]
    public class ActivityCardView : ConstraintLayout
    {
        #region Private Fields

        private TextView _totalScoreDescriptionTextView;
        private TextView _overUnderParTextView;
        private TextView _totalScoreTextView;
        private TextView _dateMonthTextView;
        private TextView _dateDayTextView;
        private TextView _sessionTypeTextView;
        private TextView _rangeNameTextView;
        private ImageView _backgroundImageView;
        private ImageView _playImageView;
        private Android.Views.View _trophyView;
        /// <summary>
        /// Keeps the last assigned URL, including null, so the getter returns what was set and not
        /// what was loaded.
        /// </summary>
        private string _backgroundImageUrl;

        #endregion

        #region Properties

        /// <summary>
        /// The getter returns an empty string when the day view was not found or its text is null,
        /// and the setter does nothing in that case.
        /// </summary>
        public string Day
        {
            get => _dateDayTextView?.Text ?? string.Empty;

            set
            {
                if (_dateDayTextView != null)
                {
                    _dateDayTextView.Text = value;
                }
            }
        }

        public string Month
        {
            get => _dateMonthTextView?.Text ?? string.Empty;

            set
            {
                if (_dateMonthTextView != null)
                {
                    _dateMonthTextView.Text = value;
                }
            }
        }

        public string SessionType
        {
            get => _sessionTypeTextView.Text;
            set => _sessionTypeTextView.Text = value;
        }

        public string TotalScoreDescription
        {
            get => _totalScoreDescriptionTextView.Text;
            set => _totalScoreDescriptionTextView.Text = value;
        }

        public string RangeName
        {
            get => _rangeNameTextView.Text;
            set => _rangeNameTextView.Text = value;
        }

        public string TotalScore
        {
            get => _totalScoreTextView.Text;
            set => _totalScoreTextView.Text = value;
        }

        /// <summary>
        /// Null or empty values only hide the view and return early, so the old text is kept and
        /// the getter still returns the previous value.
        /// </summary>
        public string OverUnderPar
        {
            get => _overUnderParTextView.Text;
            set
            {
                if (value.IsNullOrEmpty())
                {
                    _overUnderParTextView.Visibility = Android.Views.ViewStates.Gone;
                    return;
                }

                _overUnderParTextView.Visibility = Android.Views.ViewStates.Visible;
                _overUnderParTextView.Text = value;
            }
        }

        public string BackgroundImageUrl
        {
            get => _backgroundImageUrl;
            set
            {
                _backgroundImageUrl = value;
                // The null-conditional call skips loading for a null URL, so nothing here clears
                // an image loaded earlier.
                value?.Let(url =>
                {
                    _backgroundImageView?.LoadImage(url, "shape_activity_card");
                });
            }
        }

        public bool IsTournament
        {
            get => _trophyView.Visibility == Android.Views.ViewStates.Visible;
            // False uses Gone rather than Invisible, so the trophy takes no space in the layout.
            set => _trophyView.Visibility =
                value ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
        }

        public bool IsScreenCast
        {
            get => _playImageView.Visibility == Android.Views.ViewStates.Visible;
            set => _playImageView?.IsVisible(value);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The runtime uses this constructor to wrap an existing Java object; it skips Init, so the
        /// cached child fields stay null on this path.
        /// </summary>
        protected ActivityCardView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        public ActivityCardView(Context context) : base(context)
        {
            Init();
        }

        public ActivityCardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public ActivityCardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
            Init();
        }

        #endregion

        #region Private Methods

        private void Init()
        {
            // Inflating with attachToRoot true adds the layout's views as children of this card
            // and returns the card, so the lookups below search this view's own tree.
            var view = Android.Views.LayoutInflater.From(Context)?.Inflate(Resource.Layout.view_activity_card, this, true);

            view?.Let(it =>
            {
                it.AddRipple();
                // The background colour, rounded outline and elevation are set here rather than in
                // XML; the elevation is 5 dp converted to pixels and truncated to an int.
                SetBackgroundColor(QuavitoColors.White.ToAndroidColor());
                it.AddOutlineProvider(new RoundedCornersOutlineProvider(Context, 8));
                Elevation = (int) Conversions.DpToPx(5, Context);
                _totalScoreDescriptionTextView = it.FindViewById<TextView>(Resource.Id.activityCard_totalScoreDescription);
                // FixFontRelatedPaddings returns the TextView, so the result can be stored
                // straight into the field.
                _overUnderParTextView = it.FindViewById<TextView>(Resource.Id.activityCard_overUnderPar).FixFontRelatedPaddings();
                _totalScoreTextView = it.FindViewById<TextView>(Resource.Id.activityCard_totalScore).FixFontRelatedPaddings();
                _dateMonthTextView = it.FindViewById<TextView>(Resource.Id.activityCard_dateMonth);
                _dateDayTextView = it.FindViewById<TextView>(Resource.Id.activityCard_dateDay).FixFontRelatedPaddings();
                _sessionTypeTextView = it.FindViewById<TextView>(Resource.Id.activityCard_sessionType);
                _rangeNameTextView = it.FindViewById<TextView>(Resource.Id.activityCard_rangeName).FixFontRelatedPaddings();
                _backgroundImageView = it.FindViewById<ImageView>(Resource.Id.activityCard_backgroundImage);
                _playImageView = it.FindViewById<ImageView>(Resource.Id.playImageView);
                _trophyView = it.FindViewById<Android.Views.View>(Resource.Id.activityCard_trophy);
            });
        }
        #endregion
    }
}
