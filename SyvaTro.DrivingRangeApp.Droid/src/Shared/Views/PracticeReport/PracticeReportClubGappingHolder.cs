/*
 * Fills one report card with club gapping data: four text views are bound to the GappingModel's
 * text properties, and the per-club rows are built by hand. When the binding context receives a
 * GappingModel, OnDataContextChanged passes its club list to SetupGappingRows. SetupGappingRows
 * adds or updates one PracticeReportClubGappingView per club inside llGappingRows.
 * IsGappingLayoutLoaded is shared with the adapter, which clears it so that the next call rebuilds
 * the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Models.Activity.PracticeReportCard;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport
{
    public class PracticeReportClubGappingHolder : MvxRecyclerViewHolder
    {
        TextView tvGappingDescription;
        TextView tvAverageGappingTitle;
        TextView averageGappingMetric;
        LinearLayout llGappingRows;
        TextView tvGappingLegend;
        Context context;
        /// <summary>
        /// Set once Dispose has run, so a second call neither unsubscribes again nor disposes the
        /// base twice.
        /// </summary>
        bool isDisposed;

        public PracticeReportClubGappingHolder(View itemView, IMvxAndroidBindingContext bindingContext, Context context) : base(itemView, bindingContext)
        {
            InitializeUi(itemView, context);
            InitializeBinding();
        }

        void InitializeBinding()
        {
            // MvvmCross runs this action once the holder has a data context, so the bindings
            // attach only when a GappingModel can be present.
            this.DelayBind(() =>
            {
                using var set = this.CreateBindingSet<PracticeReportClubGappingHolder, GappingModel>();
                set
                    .Bind(tvGappingDescription)
                    .For(v => v.BindText())
                    .To(vm => vm.GappingDescription);
                set
                    .Bind(tvAverageGappingTitle)
                    .For(v => v.BindText())
                    .To(vm => vm.GappingAverageTitle);
                set
                    .Bind(averageGappingMetric)
                    .For(v => v.BindText())
                    .To(vm => vm.GappingAverageMetric);
                set
                    .Bind(tvGappingLegend)
                    .For(v => v.BindText())
                    .To(vm => vm.GappingLegendText);
            });
        }
        
        /// <summary>
        /// While true, SetupGappingRows returns at once. It is set only after a non-empty list has
        /// been laid out. The adapter clears it in OnBindViewHolder and RedrawGappings.
        /// </summary>
        public bool IsGappingLayoutLoaded { get; set; }

        void InitializeUi(View itemView, Context context)
        {
            this.context = context;
            tvGappingDescription = itemView.FindViewById<TextView>(Resource.Id.tvGappingDescription);
            tvAverageGappingTitle = itemView.FindViewById<TextView>(Resource.Id.tvAverageGappingTitle);
            averageGappingMetric = itemView.FindViewById<TextView>(Resource.Id.averageGappingMetric);
            llGappingRows = itemView.FindViewById<LinearLayout>(Resource.Id.llGappingRows);
            tvGappingLegend = itemView.FindViewById<TextView>(Resource.Id.tvGappingLegend);
            // This subscription is how new GappingModel data reaches the row layout. It is removed
            // in Dispose.
            BindingContext.DataContextChanged += OnDataContextChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                BindingContext.DataContextChanged -= OnDataContextChanged;
            }

            isDisposed = true;
            base.Dispose(disposing);
        }

        void OnDataContextChanged(object sender, EventArgs e)
        {
            // A data context of any other type is ignored, and the rows stay as they were.
            if (BindingContext.DataContext is GappingModel gapping)
            {
                SetupGappingRows(gapping.ClubsGappings);
            }
        }
        
        public void SetupGappingRows(List<GappingModel.ClubGapping> clubsGappings)
        {
            if(IsGappingLayoutLoaded)
                return;
            
            // A null or empty list returns before the flag is set, so a later call that has data
            // can still build the rows.
            if (clubsGappings == null || !clubsGappings.Any())
            {
                return;
            }

            IsGappingLayoutLoaded = true;
            
            // The largest club average is the full scale for every bar. With averages 150 and 200,
            // maxAverage is 200, and the 150 club's bar is three quarters of the full width.
            var maxAverage = clubsGappings.Max(ca => ca.ClubAverage);
            
            foreach (var clubGapping in clubsGappings)
            {
                // Rows are keyed by club name, which each row stores in its Tag. A match is
                // updated in place rather than added again, so repeated setups don't duplicate
                // rows.
                var existingView = llGappingRows.FindViewWithTag(clubGapping.ClubName);
                if (existingView == null)
                {
                    var clubGappingView = new PracticeReportClubGappingView(context);
                    clubGappingView.SetupGappingView(clubGapping, maxAverage);
                    llGappingRows.AddView(clubGappingView);
                }
                else if (existingView is PracticeReportClubGappingView clubGappingView)
                {
                    clubGappingView.SetupGappingView(clubGapping, maxAverage);
                }
            }
        }
    }
}
