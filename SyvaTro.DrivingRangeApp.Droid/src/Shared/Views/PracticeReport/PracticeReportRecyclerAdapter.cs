/*
 * Supplies the report's RecyclerView. OnCreateViewHolder maps each layout resource used as a view
 * type to its holder class and gives every holder its own binding context. View types it does not
 * list fall back to the MvvmCross default. The gapping holder and its binding context are kept in
 * fields so RedrawGappings can rebuild the gapping rows from the current GappingModel. Both the
 * expand-or-collapse interaction and item clicks end any running transitions on the recycler view.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using AndroidX.Transitions;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Activity.PracticeReportCard;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport
{
    public class PracticeReportRecyclerAdapter : MvxRecyclerAdapter
    {
        readonly MvxRecyclerView recyclerView;
        IMvxInteraction expandOrCollapseInteraction;
        MvxAndroidBindingContext itemBindingContext;
        PracticeReportClubGappingHolder gappingHolder;
        MvxAndroidBindingContext gappingBindingContext;

        public PracticeReportRecyclerAdapter(IMvxAndroidBindingContext bindingContext, MvxRecyclerView recyclerView, IMvxInteraction expandOrCollapseInteraction) : base(bindingContext)
        {
            this.recyclerView = recyclerView;
            this.expandOrCollapseInteraction = expandOrCollapseInteraction;
            // Each Requested raised by the interaction reaches OnAllItemExpanded, which ends the
            // recycler view's transitions.
            this.expandOrCollapseInteraction.Requested += OnAllItemExpanded;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // A fresh binding context is created for each holder, but the field keeps only the
            // latest one. RedrawGappings reads the one kept with the gapping holder.
            itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            if (viewType == Resource.Layout.view_practice_report_overview_header)
            {
                return new PracticeReportCardHeaderHolder(InflateViewForHolder(parent, viewType, itemBindingContext), itemBindingContext);
            }
            
            if (viewType == Resource.Layout.view_practice_report_overview_club)
            {
                return new PracticeReportClubCardHolder<BaseClubCardHeader>(InflateViewForHolder(parent, viewType, itemBindingContext), itemBindingContext);
            }

            if (viewType == Resource.Layout.shot_analysis_report_club_cell)
            {
                return new ShotAnalysisReportClubCardHolder(InflateViewForHolder(parent, viewType, itemBindingContext), itemBindingContext);
            }
            
            if (viewType == Resource.Layout.view_practice_report_overview_gapping_container)
            {
                var itemView = InflateViewForHolder(parent, viewType, itemBindingContext);
                // Only the most recently created gapping holder is tracked. The holder and its
                // context are stored together so that RedrawGappings reads a matching pair.
                gappingHolder = new PracticeReportClubGappingHolder(itemView, itemBindingContext, parent.Context);
                gappingBindingContext = itemBindingContext;
                return gappingHolder;
            }       

            if (viewType == Resource.Layout.view_combine_test_report_target)
            {
                return new TestCenterCombineTargetCardHolder(InflateViewForHolder(parent, viewType, itemBindingContext), itemBindingContext);
            }

            if (viewType == Resource.Layout.view_combine_test_report_overview)
            {
                return new TestCenterCombineOverviewCardHolder(InflateViewForHolder(parent, viewType, itemBindingContext), itemBindingContext);
            }

            if (viewType == Resource.Layout.view_combine_test_report_chart)
            {
                return new TestCenterCombineChartCardHolder(InflateViewForHolder(parent, viewType, itemBindingContext), itemBindingContext);
            }
            
            // Any view type not listed here is inflated and bound by the base MvvmCross adapter.
            return base.OnCreateViewHolder(parent, viewType);
        }
        
        public override long GetItemId(int position)
        {
            // Report cards return their own Id. Every other item gets 0, so such items share one
            // id.
            if (GetItem(position) is IPracticeReportCardModel reportCard)
            {
                return reportCard.Id;
            }

            return 0;
        }

        public void RedrawGappings()
        {
            // Nothing happens until a gapping holder exists and its context holds a GappingModel.
            // The flag is cleared first because SetupGappingRows otherwise returns at once.
            if (gappingBindingContext?.DataContext is GappingModel gapping)
            {
                gappingHolder.IsGappingLayoutLoaded = false;
                gappingHolder.SetupGappingRows(gapping.ClubsGappings);
            }
        }
        
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if(holder is PracticeReportClubGappingHolder gapHolder)
            {
                // Clearing the flag before the base bind lets a data context change from that bind
                // rebuild the rows for the item now at this position.
                gapHolder.IsGappingLayoutLoaded = false;   
            }            
            base.OnBindViewHolder(holder, position);
        }

        public void OnAllItemExpanded(object sender, EventArgs e)
        {
            // Running transitions on the recycler view jump to their end state whenever an expand
            // or collapse is requested.
            TransitionManager.EndTransitions(recyclerView);
        }
        
        protected override void OnItemViewClick(object sender, EventArgs e)
        {
            // Transitions are ended before the base click handling runs.
            TransitionManager.EndTransitions(recyclerView);
            base.OnItemViewClick(sender, e);
        }
    }
}
