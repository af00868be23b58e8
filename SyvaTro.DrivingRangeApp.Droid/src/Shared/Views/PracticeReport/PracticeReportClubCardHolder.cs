/*
 * Binds one club card in a practice report to a RecyclerView row. The constructor finds the header
 * and arrow views and creates a shot distribution chart in code, then sets up deferred MvvmCross
 * bindings from a ClubModel. The bound IsExpanded value shows or hides the expanded container and
 * turns the arrow. For expandable holders the chart sits in that container, and each data context
 * change resizes it: short when every shot count is zero, tall otherwise.
 */
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System;
using System.Linq;
using SyvaTro.DrivingRangeApp.Droid.Shared.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Activity.PracticeReportCard;
using SyvaTro.DrivingRangeApp.Skia.Charts;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport
{
    /// <summary>
    /// T is the header view type, looked up by the clubCardHeader id; the bindings reach into its
    /// title, shot count and stat text views.
    /// </summary>
    public class PracticeReportClubCardHolder<T> : MvxRecyclerViewHolder where T : BaseClubCardHeader
    {
        bool _isExpanded;
        ImageView _ivDownArrow;
        LinearLayout _expandedView;

        protected ShotDistributionChartView _shotDistributionChartView;

        protected T _clubCardHeader;

        public PracticeReportClubCardHolder(View itemView, IMvxAndroidBindingContext bindingContext) : base(itemView, bindingContext)
        {
            // InitializeUi assigns the header and chart fields that the binding lambda
            // dereferences, so it has to run first.
            InitializeUi(itemView);
            InitializeBindings();
        }

        protected virtual void InitializeBindings()
        {
            // DelayBind holds the binding set back until the holder has a data context.
            this.DelayBind(() =>
            {
                using var set = this.CreateBindingSet<PracticeReportClubCardHolder<T>, ClubModel>();
                // Binds the holder's own IsExpanded property, so the setter below runs whenever
                // the view model value changes.
                set.Bind().For(v => v.IsExpanded).To(vm => vm.IsExpanded);

                set.Bind(_shotDistributionChartView).For(v => v.ShotDistributionChart).To(vm => vm.ShotDistributionChart);
                set.Bind(_clubCardHeader.ClubTitleView.TvClubName).To(vm => vm.ClubName);
                set.Bind(_clubCardHeader.ClubTitleView.CircleViewFill).For("BackgroundColor").To(vm => vm.Color).WithConversion(new SystemColorToAndroidColorConverter());
                set.Bind(_clubCardHeader.ShotsNumberTextView).BindText().To(vm => vm.ShotCountText);
                set.Bind(_clubCardHeader.LeftTitleTextView).BindText().To(vm => vm.AverageCarryTitle);
                set.Bind(_clubCardHeader.LeftValueTextView).BindText().To(vm => vm.AverageCarryValue);
                set.Bind(_clubCardHeader.LeftUnitTextView).BindText().To(vm => vm.AverageCarryUnit);
                set.Bind(_clubCardHeader.RightTitleTextView).BindText().To(vm => vm.ConsistencyTitle);
                set.Bind(_clubCardHeader.RightValueTextView).BindText().To(vm => vm.ConsistencyValue);
                set.Bind(_clubCardHeader.RightUnitTextView).BindText().To(vm => vm.ConsistencyUnit);
            });
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                // Gone removes the container from layout instead of leaving blank space.
                _expandedView.Visibility = _isExpanded ? ViewStates.Visible : ViewStates.Gone;
                // A 180 degree turn makes the down arrow point up while expanded.
                _ivDownArrow.Rotation = _isExpanded ? 180 : 0;
            }
        }

        void InitializeUi(View itemView)
        {
            _ivDownArrow = itemView.FindViewById<ImageView>(Resource.Id.ivDownArrow);
            _clubCardHeader = itemView.FindViewById<T>(Resource.Id.clubCardHeader);
            // The chart is built in code rather than inflated, so it gets a generated id.
            _shotDistributionChartView = new ShotDistributionChartView(itemView.Context)
            {
                Id = View.GenerateViewId()
            };

            if (IsExpandable)
            {
                _expandedView = itemView.FindViewById<LinearLayout>(Resource.Id.expandedView);
                // If the layout has no expandedView, the chart is never attached, and OnChartSet
                // then returns early.
                _expandedView?.AddView(_shotDistributionChartView);
                BindingContext.DataContextChanged += OnContextChanged;
            }
        }

        /// <summary>
        /// Runs on every data context change, so a recycled holder sizes the chart for the club it
        /// is bound to now; other context types leave the chart size unchanged.
        /// </summary>
        void OnContextChanged(object sender, EventArgs e)
        {
            if (BindingContext.DataContext is BaseClubModel clubModel)
            {
                // Shot counts of 0, 0, 0 give true and the short chart; any nonzero count gives
                // the tall one. Empty data also gives true.
                OnChartSet(clubModel.ShotDistributionChart.Data.All(s => s.ShotCount == 0));
            }
        }

        void OnChartSet(bool isNoTargetUseCase)
        {
            if (_shotDistributionChartView is null || _expandedView is null)
            {
                return;
            }

            if (isNoTargetUseCase)
            {
                // Converts 69 dp to pixels with the system display metrics, so density 2.0 gives
                // 138 px; the int cast truncates.
                var noTargetHeightPx = TypedValue.ApplyDimension(ComplexUnitType.Dip, 69, Android.Content.Res.Resources.System?.DisplayMetrics);
                _shotDistributionChartView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, (int)noTargetHeightPx);
            }
            else
            {
                // At density 3.0, 275 dp becomes 825 px.
                var withTargetHeightPx = TypedValue.ApplyDimension(ComplexUnitType.Dip, 275, Android.Content.Res.Resources.System?.DisplayMetrics);
                _shotDistributionChartView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, (int)withTargetHeightPx);
            }
        }

        /// <summary>
        /// Overriding this with false skips the expanded container lookup, chart attachment and
        /// resizing.
        /// </summary>
        public virtual bool IsExpandable => true;
    }
}
