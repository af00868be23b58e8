/*
 * Declares a card header view that differs from its base only by using the base_club_cell_header
 * layout; each constructor just forwards to the matching base constructor.
 */
using Android.Content;
using Android.Util;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport
{
    /// <summary>
    /// The registered Java name lets XML layouts and the Android runtime refer to this class.
    /// </summary>
    [global::Android.Runtime.Register("syvatro.drivingrangeapp.droid.views.reports.TestCenterCombineTargetCardHeader")]
    public class TestCenterCombineTargetCardHeader : BaseClubCardHeader
    {
        protected override int LayoutResourceId { get; } = Resource.Layout.base_club_cell_header;

        /// <summary>
        /// Used by the Xamarin runtime when it wraps an existing Java object instead of creating
        /// one.
        /// </summary>
        protected TestCenterCombineTargetCardHeader(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public TestCenterCombineTargetCardHeader(Context context) : base(context)
        {
        }

        public TestCenterCombineTargetCardHeader(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TestCenterCombineTargetCardHeader(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public TestCenterCombineTargetCardHeader(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }
    }
}
