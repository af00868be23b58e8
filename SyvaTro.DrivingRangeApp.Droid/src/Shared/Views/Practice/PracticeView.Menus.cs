/*
 * Builds the practice screen's three-page pager, keeps its page dots and the view model's selected
 * view in step with the scroll position, and builds the target-selection and view-selection menus.
 * Menu item clicks toggle SelectedMenuType between one menu and MenuType.None. OnMenuTypeSelected
 * then shows the matching panel and restyles every menu item. SetupViewPager must run before any
 * scroll event, because PageSelected reads _viewPagerAdapter and the dot fields.
 * CreateViewSelectionMenu needs the ViewModel and at least one available view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Adapters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Models.ContextualHelp;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Dispersion;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.FindMyDistance;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Numbers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Trajectory;
using SyvaTro.DrivingRangeApp.ViewModels.Practice;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice
{
    public partial class PracticeView : BaseActivityFlowFragment<PracticeViewModel>, IViewWithMenuItems
    {
        private void SetupViewPager(View view, ConstraintLayout container, ConstraintSet set)
        {
            // Passed to the adapter so it can lay out pages differently on tablets.
            var isTablet = Resources.GetBoolean(Resource.Boolean.isTablet);

            _viewPager = new EdgeToEdgeViewPager(Context) { Id = View.GenerateViewId() };
            // A limit of 2 pages on each side of the current one keeps all three page views alive
            // while the pager rests on the middle page.
            _viewPager.OffscreenPageLimit = 2;
            // The 20dp gap also enters the scroll thresholds in OnViewPagerScrollChange, so
            // changing it shifts where a page counts as reached.
            _viewPager.PageMargin = (int) Conversions.DpToPx(20, view);

            container.AddView(_viewPager);
            // Pins the pager to all four parent edges so it fills the container once the
            // constraint set is applied.
            set.Connect(_viewPager.Id, ConstraintSet.Top, ConstraintSet.ParentId, ConstraintSet.Top, 0);
            set.Connect(_viewPager.Id, ConstraintSet.Right, ConstraintSet.ParentId, ConstraintSet.Right, 0);
            set.Connect(_viewPager.Id, ConstraintSet.Bottom, ConstraintSet.ParentId, ConstraintSet.Bottom, 0);
            set.Connect(_viewPager.Id, ConstraintSet.Left, ConstraintSet.ParentId, ConstraintSet.Left, 0);

            // Each page view is created once and shared by the field, the adapter and
            // _practiceViews, so all three refer to the same instance.
            var trajectoryView = new TrajectoryView(Context) { Id = View.GenerateViewId() };
            TrajectoryView = trajectoryView;
            var dispersionView = new DispersionView(Context) { Id = View.GenerateViewId() };
            DispersionView = dispersionView;

            _viewPagerAdapter = new PracticeView.PracticePagerAdapter
            {
                IsTablet = isTablet,
                TrajectoryView = TrajectoryView,
                DispersionView = DispersionView,
            };

            var numbersView = new NumbersView(Context)
            {
                Id = View.GenerateViewId()
            };

            NumbersView = numbersView;
            _viewPagerAdapter.NumbersView = NumbersView;

            _practiceViews.Add(numbersView);
            _practiceViews.Add(trajectoryView);
            _practiceViews.Add(dispersionView);

            _pagerDots = view.FindViewById(Resource.Id.pager_dots);
            _pagerDot0 = view.FindViewById(Resource.Id.pager_dot_0);
            _pagerDot1 = view.FindViewById(Resource.Id.pager_dot_1);
            _pagerDot2 = view.FindViewById(Resource.Id.pager_dot_2);
            // Only dots 0 and 1 are assumed to exist. Dot 2 may be missing from the layout, so it
            // is null-checked below and reuses dot 1's outline provider.
            _pagerDot0.OutlineProvider = _pagerDot1.OutlineProvider = new CircleOutlineProvider();
            _pagerDot0.ClipToOutline = _pagerDot1.ClipToOutline = true;

            if (null != _pagerDot2)
            {
                _pagerDot2.OutlineProvider = _pagerDot1.OutlineProvider;
                _pagerDot2.ClipToOutline = true;
            }

            _viewPager.Adapter = _viewPagerAdapter;
            // Opens on the middle page without animation. PageSelected(1, true) then colours the
            // dots and tells the view model which view is showing.
            _viewPager.SetCurrentItem(1, false);

            _viewPager.ScrollChange += OnViewPagerScrollChange;

            PageSelected(1, true);
        }

        /// <summary>
        /// Works out the page from the raw horizontal offset, measured from the middle page. For
        /// example, a root width of 1080 px and a 60 px margin give marginStep 1139. ScrollX ≤
        /// -1139 selects page 0, ≥ 1139 selects page 2, and exactly 0 selects page 1. Offsets in
        /// between, such as during a drag, are ignored, so the dots change only when the scroll
        /// settles.
        /// </summary>
        private void OnViewPagerScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            // The fragment's root view width plus the page gap is one full page step. Subtracting
            // 1 still counts an offset one pixel short of that step as arriving on the page.
            var marginStep = View.Width + _viewPager.PageMargin - 1;

            var scrollX = e.ScrollX;

            if (scrollX <= -marginStep)
            {
                PageSelected(0);
                return;
            }

            if (scrollX >= marginStep)
            {
                PageSelected(2);
                return;
            }

            if (scrollX == 0)
            {
                PageSelected(1);
                return;
            }
        }

        /// <summary>
        /// position indexes the three dots directly, so it must be 0, 1 or 2. Any other value
        /// throws before anything changes.
        /// </summary>
        private void PageSelected(int position, bool selectInViewModel = true)
        {
            var dots = new View[]
            {
                _pagerDot0,
                _pagerDot1,
                _pagerDot2
            };

            var selectedDot = dots[position];
            foreach (var dot in dots)
            {
                // Dots missing from the layout are null and are skipped.
                if (null != dot && dot != selectedDot)
                {
                    dot.SetBackgroundColor(Color.LightGray);
                }
            }

            if (null != selectedDot)
            {
                selectedDot.SetBackgroundColor(Color.White);
            }

            // When selectInViewModel is true, asks the adapter for the page at this position. Only
            // pages that implement IPracticeView update the view model and the background. The
            // index is recorded in either case.
            if (selectInViewModel)
            {
                var practiceView = _viewPagerAdapter.GetItem(position) as IPracticeView;
                if (null != practiceView)
                {
                    var type = practiceView.PracticeViewType;
                    ViewModel?.SelectView(type);
                    UpdateBackgroundVisibility();
                }
            }

            _pageSelectedIndex = position;
        }

        /// <summary>
        /// Tapping the ball conversion banner cancels its running animation and hides it at once.
        /// </summary>
        private void BallConversionContainer_Click(object sender, EventArgs e)
        {
            _clBallConversionContainer.ClearAnimation();
            _clBallConversionContainer.Visibility = ViewStates.Gone;
        }
        
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // dp margins are converted to pixels once, here, using the created view's display
            // metrics.
            debugLeftMargin = (int)Conversions.DpToPx(10, view);
            debugBottomMargin = (int)Conversions.DpToPx(76, view);
        }

        /// <summary>
        /// Returns a handler bound to one button, whose Tag decides the direction. Each press moves
        /// zoom by one sixth of the range and clamps it at the limits. With min 1 and max 4 the
        /// step is 0.5, so zooming in from 3.8 gives 4.3, which clamps to 4. Any other tag does
        /// nothing.
        /// </summary>
        private EventHandler ZoomButton_Click(View item)
        {
            return (o, e) =>
            {
                var maxZoom = _targetSelectionSkiaScrollView.MaximumZoomScale;
                var minZoom = _targetSelectionSkiaScrollView.MinimumZoomScale;
            
                var zoomStep = (maxZoom - minZoom) / 6f;
            
                if (item.Tag.ToString() == "zoom_in")
                {
                    var newZoom = _targetSelectionSkiaScrollView.ZoomScale + zoomStep;
                    if (newZoom >= maxZoom)
                    {
                        _targetSelectionSkiaScrollView.ZoomScale = maxZoom;
                    }
                    else
                    {
                        _targetSelectionSkiaScrollView.ZoomScale = newZoom;
                    }
                
                    return;
                }
            
                if (item.Tag.ToString() == "zoom_out")
                {
                    var newZoom = _targetSelectionSkiaScrollView.ZoomScale - zoomStep;
                    if (newZoom <= minZoom)
                    {
                        _targetSelectionSkiaScrollView.ZoomScale = minZoom;
                    }
                    else
                    {
                        _targetSelectionSkiaScrollView.ZoomScale = newZoom;
                    }
                }
            };
        }
        
        /// <summary>
        /// Clicking the menu that is already open closes it (None). Clicking another menu switches
        /// straight to it. A null item does nothing.
        /// </summary>
        private EventHandler MenuItem_Click(MenuItem menuItem)
        {
            return (o, e) =>
            {
                if (null == menuItem) return;
                SelectedMenuType = (SelectedMenuType == menuItem.MenuType) ? MenuType.None : menuItem.MenuType;
            };
        }

        /// <summary>
        /// Stacks the Skia scroll view, its overlay and an OverlayMediatorLayout in the same
        /// container. Add order sets z-order, so the mediator sits on top. The scroll view keeps
        /// zoom enabled but scrolling off. The zoom buttons are looked up in view, not vg. The menu
        /// starts hidden.
        /// </summary>
        private void CreateTargetSelectionMenu(View view, ViewGroup vg)
        {
            if (null == vg) return;

            var font = TypefaceHelper.TitleFont(Activity.Assets);
                        
            var targetSelectionContainer = vg.FindViewById<FrameLayout>(Resource.Id.cvSelectTargetContainer);
            _tvSelectTargetTitle = vg.FindViewById<TextView>(Resource.Id.tvSelectTargetTitle);
            _tvSelectTargetTitle.Typeface = font;
        
            _targetSelectionSkiaScrollView = new SkiaScrollView(Activity, Android.Media.Orientation.Vertical) { Enabled = true, ScrollEnabled = false, HasClickableChildren = true, DisableZoomAndScroll = false};
        
            _targetSelectionZoomInButton = view.FindViewById<ImageView>(Resource.Id.target_selection_zoom_in_button);
            _targetSelectionZoomInButton.OutlineProvider = new CircleOutlineProvider();
            _targetSelectionZoomInButton.ClipToOutline = true;
            _targetSelectionZoomInButton.Tag = "zoom_in";
            _targetSelectionZoomInButton.Click += ZoomButton_Click(_targetSelectionZoomInButton);
                
            _targetSelectionZoomOutButton = view.FindViewById<ImageView>(Resource.Id.target_selection_zoom_out_button);
            _targetSelectionZoomOutButton.OutlineProvider = new CircleOutlineProvider();
            _targetSelectionZoomOutButton.ClipToOutline = true;
            _targetSelectionZoomOutButton.Tag = "zoom_out";
            _targetSelectionZoomOutButton.Click += ZoomButton_Click(_targetSelectionZoomOutButton);
        
            _targetSelectionSkiaOverlayView = new SkiaOverlayView(Activity, _targetSelectionSkiaScrollView, "PracticeMenu - TargetSelection");
                
            var layoutParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            targetSelectionContainer.AddView(_targetSelectionSkiaScrollView, layoutParams);
            targetSelectionContainer.AddView(_targetSelectionSkiaOverlayView, layoutParams);
            
            _flTargetSelectionOverlay = new OverlayMediatorLayout(Context, _targetSelectionSkiaScrollView, _targetSelectionSkiaOverlayView); 
            _flTargetSelectionOverlay.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            targetSelectionContainer.AddView(_flTargetSelectionOverlay);  

            vg.Visibility = ViewStates.Gone;
        }
        
        /// <summary>
        /// Adds one selection item per available view. Only the item with the longest title is
        /// shrunk to fit. Its resulting pixel size is then copied to every caption so they all
        /// match. With 1080 px width at density 3, maxWidth is 360 − 24 = 336 px.
        /// </summary>
        private void CreateViewSelectionMenu(ViewGroup vg)
        {
            if (null == vg) return;
            
            var font = TypefaceHelper.TitleFont(Activity.Assets);
            
            _tvChangeViewSelectionTitle = vg.FindViewById<TextView>(Resource.Id.tvChangeView);
            _tvChangeViewSelectionTitle.Typeface = font;
            _llChangeViewContainer = vg.FindViewById<LinearLayout>(Resource.Id.llChangeViewContainer);

            _viewSelectionItems = new List<PracticeViewSelectionMenuItem>();

            // Throws if AvailableViews is empty. When titles tie for length, the stable sort keeps
            // the first in list order.
            var viewWithLongestTitle = ViewModel.AvailableViews.OrderByDescending(v => v.Title.Length).First();
            
            var displayMetrics = new DisplayMetrics();
            Activity.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
            var maxWidth = displayMetrics.WidthPixels / 3 - (int)Conversions.DpToPx(8, vg);

            foreach (var viewHelper in ViewModel.AvailableViews)
            {
                var viewSelectionItem = new PracticeViewSelectionMenuItem(Context, viewHelper.PracticeViewType, viewHelper.AssociatedViewMenu, viewHelper.Title);
                viewSelectionItem.Click += SelectableViewClick;
                _llChangeViewContainer.AddView(viewSelectionItem);

                _viewSelectionItems.Add(viewSelectionItem);
            }
                        
            // Finds the created item whose closed-state text equals the longest title. First
            // throws if none matches.
            var practiceViewWithLongestTitle = _viewSelectionItems.Where(i => i.MenuClosedText == viewWithLongestTitle.Title).First();
            practiceViewWithLongestTitle.CaptionText.AdjustTextSize(maxWidth, 0, Conversions.SpToPx(13, vg), 1);
            
            foreach (var viewSelectionItem in _viewSelectionItems)
            {
                viewSelectionItem.CaptionText.SetTextSize(ComplexUnitType.Px, practiceViewWithLongestTitle.CaptionText.TextSize);
            }

            vg.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Picking a view tells the view model to select it and closes the menu.
        /// </summary>
        private void SelectableViewClick(object sender, EventArgs args)
        {
            if(sender is PracticeViewSelectionMenuItem item)
            {
                ViewModel.SelectView(item.AssociatedViewType);
       
                SelectedMenuType = MenuType.None;
            }
        }
        
        /// <summary>
        /// Shows the panel for the current menu, then restyles every menu item so they agree with
        /// SelectedMenuType.
        /// </summary>
        private void OnMenuTypeSelected()
        {
            UpdateViewVisibility();
            
            foreach (var menuItem in MenuItems)
            {
                UpdateMenuItemState(menuItem);
                UpdateMenuItemColor(menuItem);
            }
        }
        
        /// <summary>
        /// With no menu open, every item shows its closed state. Otherwise the open menu's item
        /// shows open and all others show as unselectable.
        /// </summary>
        private void UpdateMenuItemState(MenuItem menuItem)
        {
            Action updateMenuItemState;
            if (SelectedMenuType == MenuType.None)
            {
                updateMenuItemState = () => { menuItem.ShowClosedState(); };
            }
            else if (menuItem.MenuType == SelectedMenuType)
            {
                updateMenuItemState = () => { menuItem.ShowOpenState(); };
            }
            else
            {
                updateMenuItemState = () => { menuItem.ShowUnselectableState(); };
            }
            
            updateMenuItemState();
        }
        
        /// <summary>
        /// Dispersion items are white. Ball type items use the premium colour only while the view
        /// model is normalized. Everything else is the default gray.
        /// </summary>
        private void UpdateMenuItemColor(MenuItem menuItem)
        {
            var circleColor = menuItem.MenuType switch
            {
                MenuType.Dispersion => Color.White,
                MenuType.BallType when ViewModel.Normalized => Colors.PremiumBallColor.ToAndroidColor(),
                _ => _defaultGrayColor
            };
            menuItem.SetCircleColor(circleColor);
        }

        /// <summary>
        /// At most one menu panel is visible at a time. Opening any menu hides the hit-shot hint
        /// and the optional parameter overlay.
        /// </summary>
        private void UpdateViewVisibility()
        {
            switch (SelectedMenuType)
            {
                case MenuType.Target:
                    _vTargetSelectionMenu.Visibility = ViewStates.Visible;
                    _vViewSelectionMenu.Visibility = ViewStates.Gone;
                    _clubSelectionView.Visibility = ViewStates.Gone;
                    _clHitShotView.Visibility = ViewStates.Gone;
                    if (_parameterOverlayCellsView != null)
                    {
                        _parameterOverlayCellsView.Visibility = ViewStates.Gone;
                    }
                    // The target map's scroll view is resumed each time its menu opens.
                    _targetSelectionSkiaScrollView.OnResume();
                    break;
                case MenuType.ClubSelection:
                    _clubSelectionView.Visibility = ViewStates.Visible;
                    _vViewSelectionMenu.Visibility = ViewStates.Gone;
                    _vTargetSelectionMenu.Visibility = ViewStates.Gone;
                    _clHitShotView.Visibility = ViewStates.Gone;
                    if (_parameterOverlayCellsView != null)
                    {
                        _parameterOverlayCellsView.Visibility = ViewStates.Gone;
                    }
                    break;
                case MenuType.View:
                    UpdateViewSelectionViews();
                    _vViewSelectionMenu.Visibility = ViewStates.Visible;
                    _clubSelectionView.Visibility = ViewStates.Gone;
                    _vTargetSelectionMenu.Visibility = ViewStates.Gone;
                    _clHitShotView.Visibility = ViewStates.Gone;
                    if (_parameterOverlayCellsView != null)
                    {
                        _parameterOverlayCellsView.Visibility = ViewStates.Gone;
                    }
                    break;
                default:
                    _vViewSelectionMenu.Visibility = ViewStates.Gone;
                    _clubSelectionView.Visibility = ViewStates.Gone;
                    _vTargetSelectionMenu.Visibility = ViewStates.Gone;
                    // With no menu open, the hit-shot hint is updated only on the Numbers and
                    // Trajectory views. It shows only before the first shot. On other views its
                    // visibility is left unchanged.
                    if (ViewModel.SelectedViewType == PracticeViewTypes.Numbers || ViewModel.SelectedViewType == PracticeViewTypes.Trajectory)
                    {
                        _clHitShotView.Visibility = ViewModel.IsFirstShot ? ViewStates.Visible : ViewStates.Gone;
                    }
                    break;
            }
        }

        /// <summary>
        /// Hides the item for the view already showing, since selecting it again would do nothing.
        /// </summary>
        private void UpdateViewSelectionViews()
        {
            foreach (var selectableView in _viewSelectionItems)
            {
                selectableView.Visibility = (selectableView.AssociatedViewType == SelectedViewType) ? ViewStates.Gone : ViewStates.Visible;
            }

            // Only phones resize the remaining items. Other devices keep the widths from layout.
            if (!IsPhone) return;

            // Splits the screen width, less 8dp, equally among the visible items. At 1080 px and
            // density 3 that leaves 1056 px, so two visible items get 528 px each. With none
            // visible it returns before dividing by zero.
            var maxWidth = Context.Resources.DisplayMetrics.WidthPixels - (int)Conversions.DpToPx(8, _llChangeViewContainer);

            var selectedViews = _viewSelectionItems.Where(i => i.Visibility == ViewStates.Visible);
            var selectedViewsCount = selectedViews.Count();
            if (selectedViewsCount == 0) return;

            maxWidth = maxWidth / selectedViewsCount;

            foreach (var selectableView in selectedViews)
            {
                var layoutParams = selectableView.LayoutParameters;
                layoutParams.Width = maxWidth;
                selectableView.LayoutParameters = layoutParams;
            }
        }
    }
}
