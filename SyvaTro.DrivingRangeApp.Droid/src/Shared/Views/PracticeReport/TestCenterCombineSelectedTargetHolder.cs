/*
 * Shows the selected target's card in a test center combine report list. It finds the card header
 * in the item view and hides the header's right unit text. Once the holder gets a data context, it
 * binds the shot table and the header's text and colour fields to
 * TestCenterCombineActivityViewModel. The header lookup runs first because the deferred bindings
 * read the header field.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Plugin.Color.Platforms.Android.Binding;
using SyvaTro.DrivingRangeApp.Droid.Shared.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Table;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport
{
    public class TestCenterCombineSelectedTargetHolder : BaseSelectedClubHolder
    {
        /// <summary>
        /// Stays null when the item view has no clubCardHeader of this type, and then every header
        /// binding is skipped.
        /// </summary>
        private CombineTestTargetCardHeader _targetCardHeader;

        public TestCenterCombineSelectedTargetHolder(View itemView, MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext bindingContext, DrawerRecyclerView recyclerView, System.EventHandler<float> onChildTransitionChanged)
            : base(itemView, bindingContext, recyclerView, onChildTransitionChanged)
        {
            InitializeUi(itemView);
            InitializeBindings();
        }

        private void InitializeUi(View view)
        {
            _targetCardHeader = view.FindViewById<CombineTestTargetCardHeader>(Resource.Id.clubCardHeader);

            // The right column binds only a title and a value, with no unit, so its unit slot is
            // hidden.
            if (_targetCardHeader?.RightUnitTextView != null)
            {
                _targetCardHeader.RightUnitTextView.Visibility = ViewStates.Gone;
            }
        }

        private void InitializeBindings()
        {
            // DelayBind runs this block only when a data context arrives, so the header field is
            // read then, after the constructor has finished.
            this.DelayBind(() =>
            {
                using (var set = this.CreateBindingSet<TestCenterCombineSelectedTargetHolder, TestCenterCombineActivityViewModel>())
                {
                    set.Bind(_practiceTable).For(v => v.ContentItems).To(vm => vm.SelectedShotGroupCollection);

                    // Returning inside the using still disposes the set, and MvvmCross applies the
                    // bindings described so far on dispose, so the table binding stays live.
                    if (_targetCardHeader == null)
                        return;

                    // The converter turns the view model's system colour into an Android colour
                    // for the circle's background.
                    set.Bind(_targetCardHeader.ClubTitleView.CircleViewFill).For(v => v.BindBackgroundColor()).To(vm => vm.Color)
                        .WithConversion<SystemColorToAndroidColorConverter>();

                    set.Bind(_targetCardHeader.ShotsNumberTextView).For(v => v.Text).To(vm => vm.ShotCountText);

                    set.Bind(_targetCardHeader.LeftTitleTextView).For(v => v.Text).To(vm => vm.TargetTitle);

                    set.Bind(_targetCardHeader.LeftValueTextView).For(v => v.Text).To(vm => vm.TargetValue);

                    set.Bind(_targetCardHeader.LeftUnitTextView).For(v => v.Text).To(vm => vm.TargetUnit);

                    set.Bind(_targetCardHeader.CenterTitleTextView).For(v => v.Text).To(vm => vm.ScoreTitle);

                    set.Bind(_targetCardHeader.CenterValueTextView).For(v => v.Text).To(vm => vm.ScoreValue);

                    set.Bind(_targetCardHeader.CenterUnitTextView).For(v => v.Text).To(vm => vm.ScoreUnit);

                    set.Bind(_targetCardHeader.RightTitleTextView).For(v => v.Text).To(vm => vm.ConsistencyTitle);

                    set.Bind(_targetCardHeader.RightValueTextView).For(v => v.Text).To(vm => vm.ConsistencyValue);
                }
            });
        }
    }
}
