/*
 * Club card header used in the practice report. Each constructor that takes a Context inflates the
 * layout named by the virtual LayoutResourceId into this ConstraintLayout. InitializeUi then finds
 * the club title view, the shot count and three title/value/unit text view triples (left, center,
 * right), and exposes them as properties for callers to fill. Subclasses change the layout or the
 * lookups by overriding those two members. Because both run from the base constructor, overrides
 * execute before a derived constructor body.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using Resource = SyvaTro.DrivingRangeApp.Droid.Shared.Resource;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport
{
    /// <summary>
    /// Registers the type under this Java name so layout XML can refer to it.
    /// </summary>
    [Register("syvatro.drivingrangeapp.droid.views.reports.BaseClubCardHeader")]
    public class BaseClubCardHeader : ConstraintLayout
    {
        /// <summary>
        /// Constructor used by the runtime to wrap an existing Java instance; it does not inflate,
        /// so the view properties stay unset.
        /// </summary>
        protected BaseClubCardHeader(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public BaseClubCardHeader(Context context) : base(context) => InitializeView(context);

        public BaseClubCardHeader(Context context, IAttributeSet attrs) : base(context, attrs) => InitializeView(context);

        public BaseClubCardHeader(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) =>
            InitializeView(context);

        public BaseClubCardHeader(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) =>
            InitializeView(context);

        public PracticeReportClubTitleView ClubTitleView { get; private set; }
        public TextView ShotsNumberTextView { get; private set; }


        public TextView LeftTitleTextView { get; private set; }
        public TextView LeftValueTextView { get; private set; }
        public TextView LeftUnitTextView { get; private set; }

        public TextView CenterTitleTextView { get; private set; }
        public TextView CenterValueTextView { get; private set; }
        public TextView CenterUnitTextView { get; private set; }

        public TextView RightTitleTextView { get; private set; }
        public TextView RightValueTextView { get; private set; }
        public TextView RightUnitTextView { get; private set; }

        protected virtual int LayoutResourceId => Resource.Layout.base_club_cell_header;

        /// <summary>
        /// Fails fast with Java.IO.InvalidObjectException if no inflater is available or inflation
        /// returns null, instead of leaving a header without children.
        /// </summary>
        private void InitializeView(Context context)
        {
            var inflater = LayoutInflater.FromContext(context);

            if (inflater is null)
            {
                throw new Java.IO.InvalidObjectException("LayoutInflater is null, cannot inflate view.");
            }

            // With attachToRoot true the layout's children are added to this view and the returned
            // root is this view, so the lookups in InitializeUi search its own children.
            var view = inflater.Inflate(LayoutResourceId, this, true);

            if (view is null)
            {
                throw new Java.IO.InvalidObjectException("view is null, cannot use it.");
            }

            InitializeUi(view);
        }

        /// <summary>
        /// FindViewById returns null for an id missing from the inflated layout, so an overriding
        /// layout without these ids leaves the matching properties null.
        /// </summary>
        protected virtual void InitializeUi(View view)
        {
            ClubTitleView = view.FindViewById<PracticeReportClubTitleView>(Resource.Id.titleView);

            ShotsNumberTextView = view.FindViewById<TextView>(Resource.Id.tvShots);

            LeftTitleTextView = view.FindViewById<TextView>(Resource.Id.tvLeftTitle);
            LeftValueTextView = view.FindViewById<TextView>(Resource.Id.tvLeftValue);
            LeftUnitTextView = view.FindViewById<TextView>(Resource.Id.tvLeftMetric);

            CenterTitleTextView = view.FindViewById<TextView>(Resource.Id.tvCenterTitle);
            CenterValueTextView = view.FindViewById<TextView>(Resource.Id.tvCenterValue);
            CenterUnitTextView = view.FindViewById<TextView>(Resource.Id.tvCenterMetric);

            RightTitleTextView = view.FindViewById<TextView>(Resource.Id.tvRightTitle);
            RightValueTextView = view.FindViewById<TextView>(Resource.Id.tvRightValue);
            RightUnitTextView = view.FindViewById<TextView>(Resource.Id.tvRightMetric);
        }
    }
}
