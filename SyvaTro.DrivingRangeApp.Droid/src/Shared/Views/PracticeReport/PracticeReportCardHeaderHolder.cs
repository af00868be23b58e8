/*
 * Binds a header row in a practice report card list to a HeaderModel, showing a title label and
 * one button whose text, visibility and click all come from the model. The constructor finds both
 * views in the inflated row, then registers bindings that MvvmCross applies once the holder
 * receives its data context.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Converters;
using SyvaTro.DrivingRangeApp.Definitions.Models.Activity;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Reports;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Activity.PracticeReportCard;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport
{
    public class PracticeReportCardHeaderHolder : MvxRecyclerViewHolder
    {
        private TextView _titleText;
        private Button _expandCollapseButton;
        
        
        public PracticeReportCardHeaderHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            InitializeUi(itemView);
            InitializeBindings();
        }

        /// <summary>
        /// Both ids must exist in the inflated row layout; otherwise FindViewById returns null for
        /// that field.
        /// </summary>
        private void InitializeUi(View itemView)
        {
            _titleText = itemView.FindViewById<TextView>(Resource.Id.titleText);
            _expandCollapseButton = itemView.FindViewById<Button>(Resource.Id.expandCollapseButton);
        }
        
        private void InitializeBindings()
        {
            // DelayBind waits until a data context is set, so the bindings target a HeaderModel
            // instead of running at construction, when there is none.
            this.DelayBind(() =>
            {
                // Disposing the set at the end of this lambda applies all four bindings.
                using var bindingSet = this.CreateBindingSet<PracticeReportCardHeaderHolder, HeaderModel>();
                bindingSet.Bind(_titleText)
                    .For(v => v.BindText())
                    .To(vm => vm.TitleText);
                
                bindingSet.Bind(_expandCollapseButton)
                    .For(v => v.BindText())
                    .To(vm => vm.ExpandCollapseAllText);

                bindingSet.Bind(_expandCollapseButton)
                    .For(v => v.BindVisible())
                    .To(vm => vm.IsExpandCollapseAllTextVisible);
                
                bindingSet.Bind(_expandCollapseButton)
                    .For(v => v.BindClick())
                    .To(vm => vm.ExpandOrCollapseAllCommand);
            });
        }
    }
}
