/*
 * Creates selected-item holders for report lists and prepares each holder's practice table before
 * MvvmCross binds it. Every holder receives a fresh binding context built from the parent's
 * context and the adapter's layout inflater holder. It also receives the recycler view and
 * transition handler given to the constructor. OnCreateViewHolder chooses the holder by viewType,
 * and OnBindViewHolder treats every holder as a BaseSelectedClubHolder.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport
{
    public class PracticeReportSelectedClubRecyclerAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// Both fields are stored only so they can be passed on to each created holder.
        /// </summary>
        private readonly DrawerRecyclerView _recyclerView;
        private readonly System.EventHandler<float> _onChildTransitionChanged;

        public PracticeReportSelectedClubRecyclerAdapter(
            IMvxAndroidBindingContext bindingContext, 
            DrawerRecyclerView recyclerView,
            System.EventHandler<float> onChildTransitionChanged) : 
            base(bindingContext)
        {
            _recyclerView = recyclerView;
            _onChildTransitionChanged = onChildTransitionChanged;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // viewType is compared against layout resource ids, so the item template selection
            // must yield layout ids for these branches to match.
            if (viewType == Resource.Layout.shot_analysis_report_selected_club_view)
            {
                var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
                return new ShotAnalysisSelectedClubHolder(InflateViewForHolder(parent, viewType, bindingContext),
                    bindingContext, _recyclerView, _onChildTransitionChanged);
            }

            if (viewType == Resource.Layout.testcenter_combine_report_selected_target_view)
            {
                var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
                return new TestCenterCombineSelectedTargetHolder(InflateViewForHolder(parent, viewType, bindingContext),
                  bindingContext, _recyclerView, _onChildTransitionChanged);
            }

            {
                // This is the fallback: any viewType other than the two layouts checked above
                // produces a PracticeReportSelectedClubHolder.
                var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
                return new PracticeReportSelectedClubHolder(InflateViewForHolder(parent, viewType, bindingContext),
                    bindingContext, _recyclerView, _onChildTransitionChanged);
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The cast throws if a holder is not a BaseSelectedClubHolder.
            var viewHolder = (BaseSelectedClubHolder)holder;

            // Items that are not a BaseActivityViewModel skip table setup but are still bound. The
            // table is set up first so that it is configured before the holder's bindings see the
            // new item.
            if (GetItem(position) is BaseActivityViewModel vm)
                viewHolder.InitializePracticeReportTable(vm.Parameters, vm.PracticeTablePropertyInfoService);

            // The base call assigns the item as the holder's data context, which drives the
            // bindings created in the holder's constructor.
            base.OnBindViewHolder(viewHolder, position);
        }
    }
}
