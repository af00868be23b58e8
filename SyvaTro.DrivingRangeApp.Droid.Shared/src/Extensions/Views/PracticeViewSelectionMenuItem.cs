using Android.Content;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
	/// <summary>
	/// Menu entry that records which practice view it switches to.
	/// </summary>
	public class PracticeViewSelectionMenuItem : MenuItem
	{
		public PracticeViewTypes AssociatedViewType { get; }

		public PracticeViewSelectionMenuItem(Context context, PracticeViewTypes practiveViewType, MenuType type, string text, int imageresource) : base(context, type, text, imageresource)
		{
			AssociatedViewType = practiveViewType;
		}
	}
}
