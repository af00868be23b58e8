/*
 * Header for combine test target cards: all constructors defer to BaseClubCardHeader, which
 * inflates and wires the views, and the override of LayoutResourceId returns the same
 * base_club_cell_header layout as the base class.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Resource = SyvaTro.DrivingRangeApp.Droid.Shared.Resource;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport
{
    /// <summary>
    /// Registers the type under this Java name so layout XML can refer to it.
    /// </summary>
    [Register("syvatro.drivingrangeapp.droid.views.reports.CombineTestTargetCardHeader")]
    public class CombineTestTargetCardHeader : BaseClubCardHeader
    {
        protected CombineTestTargetCardHeader(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public CombineTestTargetCardHeader(Context context) : base(context) { }

        public CombineTestTargetCardHeader(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public CombineTestTargetCardHeader(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public CombineTestTargetCardHeader(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr,
            defStyleRes) { }

        /// <summary>
        /// Returns the same layout as the base, so this header shows the same views and ids as
        /// BaseClubCardHeader.
        /// </summary>
        protected override int LayoutResourceId => Resource.Layout.base_club_cell_header;
    }
}
