/*
 * Target summary row: the constructor inflates the TargetOverviewView layout, and Create writes a
 * GameTargetOverviewItem's target name, title and three point labels into it. Calling Create with
 * no item, or on a view built through the Java-handle constructor, leaves the labels unchanged.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using Resource = SyvaTro.DrivingRangeApp.Droid.Shared.Resource;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
	[Register("syvatro.drivingrangeapp.views.TargetOverviewView")]
	public class TargetOverviewView : LinearLayout
	{
		private Android.Views.View _view;

		protected TargetOverviewView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public TargetOverviewView(Context context) : base(context)
		{
			RefreshLayout(context);
		}

		public void Create(GameTargetOverviewItem targetOverviewItem = null)
		{
			SetProperties(targetOverviewItem);
		}

		private void SetProperties(GameTargetOverviewItem targetOverviewItem = null)
		{
			if (_view != null) {
				var typeface = TypefaceHelper.TitleFont(Context.Assets);
				if (targetOverviewItem != null) {
					var tvTargetNumber = _view.FindViewById<TextView>(Resource.Id.tvTargetNumber);
					tvTargetNumber.Typeface = typeface;
					tvTargetNumber.Text = targetOverviewItem.TargetName;

					var tvTitle = _view.FindViewById<TextView>(Resource.Id.tvTitle);
					tvTitle.Typeface = typeface;
					tvTitle.Text = targetOverviewItem.Title;

					// Split on every "-" with empty parts kept, then reversed so the last part
					// goes to the first label: "10-20-30" shows 30, 20, 10.
					var splittedPointString = targetOverviewItem.PointString.Split(new [] {"-"}, StringSplitOptions.None).ToList();
					splittedPointString.Reverse();

					var tvPointString1 = _view.FindViewById<TextView>(Resource.Id.tvPointString1);
					tvPointString1.Typeface = typeface;
					// A missing or empty part shows "-": "5--" reverses to "", "", "5" and shows
					// "-", "-", "5".
					tvPointString1.Text = splittedPointString.Count > 0 && !string.IsNullOrEmpty(splittedPointString[0]) ? splittedPointString[0] : "-";

					var tvPointString2 = _view.FindViewById<TextView>(Resource.Id.tvPointString2);
					tvPointString2.Typeface = typeface;
					tvPointString2.Text = splittedPointString.Count > 1 && !string.IsNullOrEmpty(splittedPointString[1]) ? splittedPointString[1] : "-";

					var tvPointString3 = _view.FindViewById<TextView>(Resource.Id.tvPointString3);
					tvPointString3.Typeface = typeface;
					tvPointString3.Text = splittedPointString.Count > 2 && !string.IsNullOrEmpty(splittedPointString[2]) ? splittedPointString[2] : "-";
				}
			}
		}

		private void RefreshLayout(Context context)
		{
			var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			// Inflated without attaching, then swapped in as the only child.
			_view = inflater.Inflate(Resource.Layout.TargetOverviewView, this, false);

			RemoveAllViews();
			AddView(_view);
		}
	}
}
