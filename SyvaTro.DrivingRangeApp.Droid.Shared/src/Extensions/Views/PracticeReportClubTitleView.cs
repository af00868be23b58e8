/*
 * Club title row: each public constructor inflates the view_practice_report_club_title layout into
 * this ConstraintLayout and exposes its name label and fill view through properties set during
 * construction.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using Android.Util;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using Resource = SyvaTro.DrivingRangeApp.Droid.Shared.Resource;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
	/// <summary>
	/// View that contains a textview and a view clipped to a circle.
	/// </summary>
	[Register("dk.syvatro.range.PracticeReportClubTitleView")]
	public class PracticeReportClubTitleView : ConstraintLayout {
		
		public TextView TvClubName { get; private set; }
		public View CircleViewFill { get; private set; }
		
		public PracticeReportClubTitleView(Context context) : base(context) {
			Initialize(context, null);
		}

		public PracticeReportClubTitleView(Context context, IAttributeSet attrs) : base(context, attrs) {
			Initialize(context, attrs);
		}

		public PracticeReportClubTitleView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) {
			Initialize(context, attrs);
		}

		/// <summary>
		/// The attribute set is passed in but not read, so XML and code construction give the same
		/// content.
		/// </summary>
		void Initialize(Context context, IAttributeSet attrs) {
			var view = LayoutInflater.From(context).Inflate(Resource.Layout.view_practice_report_club_title, this, false);
			InitializeUI(view);
			AddView(view);
		}

		void InitializeUI(View view) {
			var circleViewFill = view.FindViewById<View>(Resource.Id.circleViewFill);
			// With ClipToOutline, the view and its background are cut to the shape
			// CircleOutlineProvider supplies.
			circleViewFill.OutlineProvider = new CircleOutlineProvider();
			circleViewFill.ClipToOutline = true;
			
			// Assigned only here; the private setters keep callers from replacing the views.
			TvClubName = view.FindViewById<TextView>(Resource.Id.tvClubName);
			CircleViewFill = circleViewFill;
		}
	}
}
