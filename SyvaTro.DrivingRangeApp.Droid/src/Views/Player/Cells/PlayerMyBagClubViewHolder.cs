/*
 * Displays one club of the player's bag as a list row, binding a BagClubModel's short name,
 * average distance, fill percentage, secondary info and active state onto views looked up in the
 * inflated row. The constructor resolves the views first and only then builds the bindings,
 * because every binding targets one of those fields.
 */
using Android.Views;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;

using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Converters;
using SyvaTro.DrivingRangeApp.Models.Clubs;

using Android.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Player.Cells
{
    public class PlayerMyBagClubViewHolder : MvxRecyclerViewHolder
    {
        private TextView _clubName;
        private TextView _clubAverage;
        private TextView _notes;
        private ProgressBar _distanceBar;
        private View _arrow;

        public PlayerMyBagClubViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            InitializeView(itemView);
            InitializeBindings();
        }

        private void InitializeBindings()
        {
            // Disposing the MvvmCross binding set at the end of the using block applies the
            // bindings, so no explicit Apply call is needed.
            using (var bindingSet = this.CreateBindingSet<PlayerMyBagClubViewHolder, BagClubModel>())
            {
                bindingSet.Bind(_clubName).To(vm => vm.ShortName);
                bindingSet.Bind(_clubAverage).To(vm => vm.AverageDistanceInCurrentUnit);
                bindingSet.Bind(_distanceBar).For(v => v.Progress).To(vm => vm.FillPercentageValue);
                // The notes view gets two bindings: its visibility follows HasSecondaryInfo
                // through the converter, while its text follows SecondaryInfoText.
                bindingSet.Bind(_notes).For(v => v.Visibility).To(vm => vm.HasSecondaryInfo)
                        .WithConversion<VisibilityConverter>();
                bindingSet.Bind(_notes).To(vm => vm.SecondaryInfoText);
                bindingSet.Bind(ItemView).For(v => v.Alpha).To(vm => vm.IsActive)
                    .WithConversion<MyBagActiveClubAlphaConverter>();
            }
        }

        private void InitializeView(View itemView)
        {
            _clubName = itemView.FindViewById<TextView>(Resource.Id.club_stats_club_value);
            // Setting CircleOutlineProvider and enabling ClipToOutline clips the club name's
            // drawing to the outline that provider supplies.
            _clubName.OutlineProvider = new CircleOutlineProvider();
            _clubName.ClipToOutline = true;
            _clubAverage = itemView.FindViewById<TextView>(Resource.Id.club_stats_club_average);
            _distanceBar = itemView.FindViewById<ProgressBar>(Resource.Id.club_stats_distance_bar);
            _notes = itemView.FindViewById<TextView>(Resource.Id.club_stats_notes);
            _arrow = itemView.FindViewById(Resource.Id.club_stats_arrow);

            // Invisible rather than Gone, so the arrow stays hidden but keeps its layout space in
            // this row.
            _arrow.Visibility = ViewStates.Invisible;
        }
    }
}
