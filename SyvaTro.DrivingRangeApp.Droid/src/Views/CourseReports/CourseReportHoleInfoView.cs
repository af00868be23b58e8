/*
 * Shows a course name, course information, hole information and hole distance in four text views
 * of an inflated layout, and exposes each as a string property. Every public constructor calls
 * Init, which inflates the layout into this constraint layout and throws if the inflater or the
 * inflated result is null. It then calls InitializeUi to look up the four text views. The property
 * accessors read and write those views directly, so they depend on that setup having run.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Views.CourseReports
{
    /// <summary>
    /// Gives the Java class name used when layouts or the runtime refer to this view.
    /// </summary>
    [Register("syvatro.drivingrangeapp.droid.views.coursereports.CourseReportHoleInfoView")]
    public class CourseReportHoleInfoView : ConstraintLayout
    {
        private TextView _courseNameTextView;
        private TextView _courseInfoTextView;
        private TextView _holeInfoTextView;
        private TextView _holeDistanceInfoTextView;

        /// <summary>
        /// Reading returns whatever the text view currently shows; no separate copy of the value is
        /// kept.
        /// </summary>
        public string CourseName
        {
            get
            {
                return _courseNameTextView.Text;
            }
            set
            {
                _courseNameTextView.Text = value;
            }
        }

        public string CourseInfo
        {
            get
            {
                return _courseInfoTextView.Text;
            }
            set
            {
                _courseInfoTextView.Text = value;
            }
        }

        public string HoleInfo
        {
            get
            {
                return _holeInfoTextView.Text;
            }
            set
            {
                _holeInfoTextView.Text = value;
            }
        }

        public string HoleDistanceInfo
        {
            get
            {
                return _holeDistanceInfoTextView.Text;
            }
            set
            {
                _holeDistanceInfoTextView.Text = value;
            }
        }

        /// <summary>
        /// This runtime wrapper constructor inflates nothing, so the text view fields are left
        /// unset.
        /// </summary>
        protected CourseReportHoleInfoView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CourseReportHoleInfoView(Context context) : base(context)
        {
            Init(context);
        }

        public CourseReportHoleInfoView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public CourseReportHoleInfoView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context);
        }

        public CourseReportHoleInfoView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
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

            // With attachToRoot set to true, the layout's children are added to this view and this
            // view is returned as the root that InitializeUi searches.
            var view = layoutInflater.Inflate(Resource.Layout.view_course_report_hole_info, this, true);
            if (view is null)
            {
                throw new Java.IO.InvalidObjectException("view is null, cannot use it.");
            }

            InitializeUi(view);
        }

        private void InitializeUi(View view)
        {
            // Each lookup searches the hierarchy just inflated, and each view found backs one of
            // the four properties.
            _courseNameTextView = view.FindViewById<TextView>(Resource.Id.courseNameTextView);
            _courseInfoTextView = view.FindViewById<TextView>(Resource.Id.courseInfoTextView);
            _holeInfoTextView = view.FindViewById<TextView>(Resource.Id.holeInfoTextView);
            _holeDistanceInfoTextView = view.FindViewById<TextView>(Resource.Id.holeDistanceInfoTextView);
        }
    }
}
