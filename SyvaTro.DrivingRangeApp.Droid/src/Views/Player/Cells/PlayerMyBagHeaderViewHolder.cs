/*
 * Fills the fixed header row of the bag list with the clubs title, the average title and the
 * distance unit, all taken from the PlayerMyBagOverViewModel. The texts are read once when the
 * holder is built, and no bindings are created, so nothing here refreshes them later.
 */
using Android.Views;

using AndroidX.RecyclerView.Widget;

using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.ViewModels.Player;

using Android.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Player.Cells
{
    public class PlayerMyBagHeaderViewHolder : MvxRecyclerViewHolder
    {
        public PlayerMyBagHeaderViewHolder(View itemView, IMvxAndroidBindingContext context, PlayerMyBagOverViewModel viewModel) : base(itemView, context)
        {
            InitializeView(itemView, viewModel);
        }

        private void InitializeView(View itemView, PlayerMyBagOverViewModel viewModel)
        {
            var clubs = itemView.FindViewById<TextView>(Resource.Id.my_bag_club_header_title);
            clubs.Text = viewModel.ClubOverviewClubsText;

            var average = itemView.FindViewById<TextView>(Resource.Id.club_stats_header_average);
            average.Text = viewModel.ClubOverviewAverageText;
            // PostInvalidate queues a redraw of the average label on the UI thread after its text
            // changes.
            average.PostInvalidate();

            var unit = itemView.FindViewById<TextView>(Resource.Id.club_stats_header_unit);
            unit.Text = viewModel.CurrentDistanceUnit;
        }
    }
}
