/*
 * Binds one selected-club card of a practice report to an ActivityClubViewModel. The constructor
 * first looks up the card's views and clips the color view to its outline. It then builds one
 * binding set that carries club name, average carry, consistency, title colors and the shot-group
 * table from the view model into those views. The recycler view and transition handler go to the
 * base holder unchanged.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Droid.Shared.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Table;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using static Android.Views.ViewGroup.LayoutParams;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport
{
    public class PracticeReportSelectedClubHolder : BaseSelectedClubHolder
    {
        #region Views

        private View _circleViewFill;
        private TextView _tvClubName;
        private TextView _tvAverageCarryTitle;
        private TextView _tvAverageCarryValue;
        private TextView _tvConsistencyTitle;
        private TextView _tvConsistencyValue;

        #endregion

        #region Initializer

        public PracticeReportSelectedClubHolder(
            View itemView,
            IMvxAndroidBindingContext bindingContext,
            DrawerRecyclerView recyclerView,
            System.EventHandler<float> onChildTransitionChanged) : base
        (
            itemView,
            bindingContext,
            recyclerView, 
            onChildTransitionChanged)
        {
            // The order matters: InitializeBindings targets the fields assigned in InitializeUi,
            // so calling it first would hand null views to the binding set.
            InitializeUi(itemView);
            InitializeBindings();
        }

        private void InitializeUi(View view)
        {
            _circleViewFill = view.FindViewById<View>(Resource.Id.circleViewFill);
            // The outline provider together with ClipToOutline limits drawing to the provided
            // outline, which shapes the background color bound later.
            _circleViewFill.OutlineProvider = new CircleOutlineProvider();
            _circleViewFill.ClipToOutline = true;

            _tvClubName = view.FindViewById<TextView>(Resource.Id.tvClubName);
            _tvAverageCarryTitle = view.FindViewById<TextView>(Resource.Id.tvAverageCarryTitle);
            _tvAverageCarryValue = view.FindViewById<TextView>(Resource.Id.tvAverageCarryValue);
            // These ids are spelled "Concistency" and must match the layout exactly as written.
            _tvConsistencyTitle = view.FindViewById<TextView>(Resource.Id.tvConcistencyTitle);
            _tvConsistencyValue = view.FindViewById<TextView>(Resource.Id.tvConcistencyValue);
        }

        private void InitializeBindings()
        {
            // The binding set's source type expects the holder's DataContext to be an
            // ActivityClubViewModel. Disposing the set at the end of the using block applies every
            // binding declared inside it.
            using (var set = this.CreateBindingSet<PracticeReportSelectedClubHolder, ActivityClubViewModel>())
            {
                set.Bind(_tvAverageCarryTitle).BindText().To(vm => vm.ClubAverageTitle);
                set.Bind(_tvClubName).BindText().To(vm => vm.Club.ShortName);

                // The "BackgroundColor" target is named by string, and the converter turns the
                // view model's system color into an Android color.
                set.Bind(_circleViewFill).For("BackgroundColor").To(vm => vm.Color).WithConversion<SystemColorToAndroidColorConverter>();
                // Both titles and the table take their normalized state from IsNormalized, so a
                // single change updates all three together.
                set.Bind(_tvAverageCarryTitle).For("TextColor").To(vm => vm.IsNormalized).WithConversion<PracticeNormalizedToTextColorConverter>();
                set.Bind(_tvAverageCarryValue).BindText().To(vm => vm.ClubAverage);

                set.Bind(_tvConsistencyTitle).BindText().To(vm => vm.ClubConsistencyTitle);
                set.Bind(_tvConsistencyTitle).For("TextColor").To(vm => vm.IsNormalized).WithConversion<PracticeNormalizedToTextColorConverter>();
                set.Bind(_tvConsistencyValue).BindText().To(vm => vm.ClubConsistency);

                // _practiceTable is inherited from the base holder. It receives the selected shot
                // groups and follows the same normalization flag.
                set.Bind(_practiceTable).For(v => v.ContentItems).To(vm => vm.SelectedShotGroupCollection);
                set.Bind(_practiceTable).For(v => v.IsNormalized).To(vm => vm.IsNormalized);
            }
        }

        #endregion
    }
}
