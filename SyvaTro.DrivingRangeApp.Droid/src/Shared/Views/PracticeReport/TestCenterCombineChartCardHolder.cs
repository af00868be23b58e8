/*
 * Recycler view holder for a practice-report chart card: it finds the movable chart view in the
 * item layout once, then binds that view's data context to the Data of the ChartScoresModel the
 * holder receives.
 */
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.AppCore.UiComponents;
using SyvaTro.DrivingRangeApp.Models.Activity.PracticeReportCard;
using Resource = SyvaTro.DrivingRangeApp.Droid.Shared.Resource;
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport
{
    public class TestCenterCombineChartCardHolder : MvxRecyclerViewHolder
    {
        private QuavitoSkiaMovableChartView _chartView = default!;

        public TestCenterCombineChartCardHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            // The chart view must be found before the bindings are built, since the binding set
            // targets _chartView.
            InitializeUi(itemView);
            InitializeBindings();
        }

        private void InitializeUi(View itemView)
        {
            _chartView = itemView.FindViewById<QuavitoSkiaMovableChartView>(Resource.Id.testCombineMovableChartView);
        }

        private void InitializeBindings()
        {
            this.DelayBind(() =>
            {
                using var bindingSet = this.CreateBindingSet<TestCenterCombineChartCardHolder, ChartScoresModel>();
                // The chart gets ChartScoresModel.Data as its own DataContext, not the whole
                // model, so it follows each new model that a recycled holder is given.
                bindingSet.Bind<QuavitoSkiaMovableChartView>(_chartView).For(v => v.DataContext).To(vm => vm.Data);
            });
        }
    }
}
