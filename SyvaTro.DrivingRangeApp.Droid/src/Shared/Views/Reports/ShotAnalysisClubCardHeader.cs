/*
 * A club card header for shot analysis that adds a chip group to the base header. LayoutResourceId
 * supplies the layout, and InitializeUi runs the base setup before finding the chip group. The
 * chip group is exposed through ChipGroup for other code to fill. The constructors pass straight
 * through to the base, and the Register attribute fixes the Java class name that layouts can refer
 * to.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Reports
{
    [Register("syvatro.drivingrangeapp.droid.views.reports.ShotAnalysisClubCardHeader")]
    public class ShotAnalysisClubCardHeader : BaseClubCardHeader
    {
        #region Properties

        protected override int LayoutResourceId => Resource.Layout.shot_analysis_club_cell_header;
        public QuavitoChipGroup ChipGroup { get; private set; }

        #endregion

        #region Initializer

        /// <summary>
        /// This constructor is for the runtime when it wraps an existing Java instance.
        /// </summary>
        protected ShotAnalysisClubCardHeader(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ShotAnalysisClubCardHeader(Context context) : base(context)
        {
        }

        public ShotAnalysisClubCardHeader(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ShotAnalysisClubCardHeader(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public ShotAnalysisClubCardHeader(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }


        #endregion

        #region Methods

        protected override void InitializeUi(View view)
        {
            base.InitializeUi(view);
            // ChipGroup stays null until this runs and can only be set here.
            ChipGroup = view.FindViewById<QuavitoChipGroup>(Resource.Id.stackedChipGroup);
        }

        #endregion
    }
}
