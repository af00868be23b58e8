/*
 * Recycler view holder for a practice-report overview card that shows up to two key/value score
 * pairs from an OverviewValuesModel. The constructor first finds the four text views, then builds
 * bindings that map OverviewItems[0] to the left pair and OverviewItems[1] to the right pair. The
 * right pair's visibility is set outside the binding set, from the item count, and is recomputed
 * each time the data context changes.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Models.Activity.PracticeReportCard;
using Resource = SyvaTro.DrivingRangeApp.Droid.Shared.Resource;
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport
{
    public class TestCenterCombineOverviewCardHolder : MvxRecyclerViewHolder
    {
        private TextView _leftScoreTitle = default!;
        private TextView _leftScoreValue = default!;
        private TextView _rightScoreTitle = default!;
        private TextView _rightScoreValue = default!;

        public TestCenterCombineOverviewCardHolder(View itemView, IMvxAndroidBindingContext bindingContext) : base(itemView, bindingContext)
        {
            InitializeUi(itemView);
            InitializeBindings();
        }

        private void InitializeUi(View itemView)
        {
            _leftScoreTitle = itemView.FindViewById<TextView>(Resource.Id.leftScoreTitle);
            // Only the two value views get the padding adjustment; the title views are used as
            // found.
            _leftScoreValue = itemView.FindViewById<TextView>(Resource.Id.leftScoreValue).FixFontRelatedPaddings();
            _rightScoreTitle = itemView.FindViewById<TextView>(Resource.Id.rightScoreTitle);
            _rightScoreValue = itemView.FindViewById<TextView>(Resource.Id.rightScoreValue).FixFontRelatedPaddings();
        }

        private void InitializeBindings()
        {
            this.DelayBind(() =>
            {
                using var bindingSet = this.CreateBindingSet<TestCenterCombineOverviewCardHolder, OverviewValuesModel>();

                // The left/right layout follows the item count of each data context the holder is given.
                UpdateRightPairVisibility();
                // The call just above covers the data context present now, and this handler covers
                // each later one, as when the recycler reuses the holder for another item.
                BindingContext.DataContextChanged += (s, e) => UpdateRightPairVisibility();

                bindingSet.Bind<TextView>(_leftScoreTitle).For(v => v.BindText()).To(vm => vm.OverviewItems[0].Key);
                bindingSet.Bind<TextView>(_leftScoreValue).For(v => v.BindText()).To(vm => vm.OverviewItems[0].Value);

                // Only a count of exactly 2 shows the right pair; every other count hides it and
                // leaves any entries past index 1 undisplayed.
                bindingSet.Bind<TextView>(_rightScoreTitle).For(v => v.BindText()).To(vm => vm.OverviewItems[1].Key);
                bindingSet.Bind<TextView>(_rightScoreValue).For(v => v.BindText()).To(vm => vm.OverviewItems[1].Value);
            });
        }

        private void UpdateRightPairVisibility()
        {
            // A missing data context, or one of another type, gives null here.
            var model = BindingContext.DataContext as OverviewValuesModel;

            // Traced: 2 items gives Visible; 1 or 3 items, or a null model (null == 2 is false),
            // gives Gone.
            var visibility = model?.OverviewItems.Count == 2 ? ViewStates.Visible : ViewStates.Gone;
            _rightScoreTitle.Visibility = visibility;
            _rightScoreValue.Visibility = visibility;
        }
    }
}
