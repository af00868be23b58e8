/*
 * Switches the practice screen between its trajectory, shape, dispersion and ball-flight layouts,
 * fades a ball conversion notice in and out, reapplies state on resume, and supplies the pager
 * adapter for the chart pages. OnViewTypeSelected reads ViewModel.SelectedViewType and does three
 * things: it shows or hides the pager, numbers, table and overlay views, it pauses or resumes the
 * Skia scroll views that draw each chart, and it moves the view pager to the matching page. The
 * page indices it targets (0 dispersion, 1 trajectory, 2 numbers) must stay in step with
 * PracticePagerAdapter.GetItem. Pager jumps are made without animation, and PageSelected is called
 * directly so page-dependent state updates at once.
 */
using System;
using System.Linq;
using System.Threading;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Transitions;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Content.Res;
using AndroidX.Core.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using SyvaTro.DrivingRangeApp.Analytics;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Listeners;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.BallConversion;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Dispersion;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Numbers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Table;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Trajectory;
using SyvaTro.DrivingRangeApp.Models.Enums;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Translations;
using SyvaTro.DrivingRangeApp.ViewModels.Practice;
using MenuItem = SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views.MenuItem;
using Resource = SyvaTro.DrivingRangeApp.Droid.Shared.Resource;
using AndroidX.Core.View;
using MvvmCross.Binding;
using Serilog;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Columns;
using SyvaTro.DrivingRangeApp.Models.Drill;
using SyvaTro.DrivingRangeApp.Shared.ViewModels;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice
{
    public partial class PracticeView : BaseActivityFlowFragment<PracticeViewModel>, IViewWithMenuItems
    {
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1);

        private void OnViewTypeSelected()
        {
            // The demo buttons default to an 80 dp bottom margin, converted to pixels; only the
            // ball-flight case raises it to 116 dp before it is applied at the end.
            var demoButtonsMargin = (int) Conversions.DpToPx(80, View)!;

            switch (ViewModel.SelectedViewType)
            {
                case PracticeViewTypes.Trajectory:
                    // In the trajectory layout all three Skia scroll views are paused, and the
                    // pager is then moved to the numbers page.
                    TrajectoryView.SkiaScrollView.OnPause();
                    DispersionView.SkiaScrollView.OnPause();
                    _targetSelectionSkiaScrollView.OnPause();

                    var trajectoryViewsToShow = new View[] {_viewPager, NumbersView, _pagerDots};
                    var trajectoryViewsToHide = new View[] {TableView, _clHitShotView, _parameterOverlayCellsView};

                    // Null entries are filtered out, so a view that is absent from the inflated
                    // layout is skipped instead of throwing.
                    foreach (var itemToShow in trajectoryViewsToShow.Where(v => v != null))
                        itemToShow.Visibility = ViewStates.Visible;

                    foreach (var itemToHide in trajectoryViewsToHide.Where(v => v != null))
                        itemToHide.Visibility = ViewStates.Gone;

                    // Resets the selectable parameters column index to -1 whenever this layout is
                    // chosen.
                    ViewModel.SelectableParametersColumnIndex = -1;

                    // The pager moves only if it is not already on page 2, the numbers page. For
                    // example, with _pageSelectedIndex at 0 it jumps straight to 2 and
                    // PageSelected(2, false) runs; if it is already 2, nothing is reselected.
                    if (2 != _pageSelectedIndex)
                    {
                        _viewPager.SetCurrentItem(2, false);
                        PageSelected(2, false);
                    }
                    break;
                case PracticeViewTypes.Shape:
                case PracticeViewTypes.Dispersion:

                    var shapeAndDispersionViewsToShow = new View[] {TrajectoryView, NumbersView, DispersionView, _viewPager, _pagerDots};

                    foreach (var viewToShow in shapeAndDispersionViewsToShow.Where(v => v != null))
                        viewToShow.Visibility = ViewStates.Visible;

                    TableView.Visibility = ViewStates.Gone;

                    // The hit-shot container is hidden whenever a non-default menu type is
                    // selected; otherwise it is shown only while ViewModel.IsFirstShot is true.
                    if (SelectedMenuType != default)
                        _clHitShotView.Visibility = ViewStates.Gone;
                    else
                        _clHitShotView.Visibility = ViewModel.IsFirstShot ? ViewStates.Visible : ViewStates.Gone;

                    // Shape targets page 1 (trajectory) and resumes only the trajectory chart,
                    // while dispersion targets page 0 and resumes only the dispersion chart.
                    // Either way one chart renders and the other is paused.
                    var targetIndex = 1;

                    if (ViewModel.SelectedViewType == PracticeViewTypes.Shape)
                    {
                        TrajectoryView.SkiaScrollView.OnResume();
                        DispersionView.SkiaScrollView.OnPause();
                    }
                    else
                    {
                        TrajectoryView.SkiaScrollView.OnPause();
                        DispersionView.SkiaScrollView.OnResume();
                        targetIndex = 0;
                    }

                    _targetSelectionSkiaScrollView.OnPause();

                    // As in the trajectory case, the pager jumps without smooth scrolling and
                    // PageSelected is invoked explicitly for the new index.
                    if (targetIndex != _pageSelectedIndex)
                    {
                        _viewPager.SetCurrentItem(targetIndex, false);
                        PageSelected(targetIndex, false);
                    }
                    break;
                case PracticeViewTypes.BallFlight:
                    TrajectoryView.SkiaScrollView.OnPause();
                    DispersionView.SkiaScrollView.OnPause();
                    _targetSelectionSkiaScrollView.OnPause();

                    // Ball flight replaces the pager, its pages and the overlays with the table
                    // view, and the demo buttons sit higher to clear it.
                    var ballFlightViewsToHide = new View[] {NumbersView, _viewPager, _pagerDots, _clHitShotView, _parameterOverlayCellsView};

                    foreach (var viewToHide in ballFlightViewsToHide.Where(v => v != null))
                        viewToHide.Visibility = ViewStates.Gone;

                    TableView.Visibility = ViewStates.Visible;

                    demoButtonsMargin = (int) Conversions.DpToPx(116, View)!;
                    break;
                // Any other view type only pauses the two chart views. It leaves visibility and
                // the target selection view as they were, and the 80 dp margin still gets applied
                // below.
                default:
                    TrajectoryView.SkiaScrollView.OnPause();
                    DispersionView.SkiaScrollView.OnPause();
                    break;
            }

            // Every case reaches this point; the margin is written only when the layout parameters
            // support margins.
            if (DemoButtonsLinearLayout is not null)
                if (DemoButtonsLinearLayout.LayoutParameters is ViewGroup.MarginLayoutParams lp)
                    lp.BottomMargin = demoButtonsMargin;
        }

        /// <summary>
        /// Sets alpha to 0 before making the container visible, so it never flashes at full
        /// opacity. It fades in over 1.5 s after a 1 s delay. The second animation is chained in
        /// the end action: after holding for 4 s it fades out over 1.5 s and is set to Gone, about
        /// 8 s after the call in total.
        /// </summary>
        private void MakeConversionViewVisibleAndHide()
        {
            _clBallConversionContainer.Alpha = 0.0f;
            _clBallConversionContainer.Visibility = ViewStates.Visible;

            _clBallConversionContainer.Animate()
                                      .WithEndAction(new Java.Lang.Runnable(() =>
                                      {
                                          _clBallConversionContainer.Animate()
                                                                    .WithEndAction(new Java.Lang.Runnable(() =>
                                                                    {
                                                                        _clBallConversionContainer.ClearAnimation();
                                                                        _clBallConversionContainer.Visibility = ViewStates.Gone;
                                                                    }))
                                                                    .Alpha(0f)
                                                                    .SetStartDelay(4000L)
                                                                    .SetDuration(1500L)
                                                                    .Start();
                                      }))
                                      .Alpha(1f)
                                      .SetStartDelay(1000L)
                                      .SetDuration(1500L)
                                      .Start();
        }

        /// <summary>
        /// async void override: when the practice has ended, the activity flow is force-closed, but
        /// the method still goes on to run the remaining steps.
        /// </summary>
        public override async void OnResume()
        {
            base.OnResume();
            if (ViewModel != null && ViewModel.PracticeEnded)
            {
                await ViewModel.ForceCloseActivityFlowCommand.ExecuteAsync();
            }

            // SelectedViewType is read and written back with the same value, so its setter runs
            // again for the current type.
            var type = SelectedViewType;
            SelectedViewType = type;
            StopService();
            await FitMenuItems();
        }

        /// <summary>
        /// Serves the chart views themselves as pager pages. On a tablet Count is 2, which leaves
        /// only dispersion (0) and trajectory (1) reachable.
        /// </summary>
        private class PracticePagerAdapter : PagerAdapter
        {
            public NumbersView? NumbersView { get; set; }
            public TrajectoryView? TrajectoryView { get; set; }
            public DispersionView? DispersionView { get; set; }
            public bool IsTablet { get; set; }

            public override int Count => IsTablet ? 2 : 3;
            /// <summary>
            /// The page key returned by InstantiateItem is the view itself, so identity comparison
            /// is enough to match a view to its page.
            /// </summary>
            public override bool IsViewFromObject(View view, Java.Lang.Object @object) => view == @object;

            /// <summary>
            /// Maps fixed positions to the preassigned views; any other position yields null.
            /// </summary>
            public View? GetItem(int position) =>
                position switch
                {
                    0 => DispersionView,
                    1 => TrajectoryView,
                    2 => NumbersView,
                    _ => null
                };

            /// <summary>
            /// Adds the page's view to the pager so it fills the container in both dimensions, and
            /// returns that view as the page key.
            /// </summary>
            public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
            {
                var item = GetItem(position);
                container.AddView(item, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
                return item;
            }

            /// <summary>
            /// Removes the page's own view, since a child's index in the container need not
            /// match its page position.
            /// </summary>
            public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => container.RemoveView((View) @object);
        }
    }
}
