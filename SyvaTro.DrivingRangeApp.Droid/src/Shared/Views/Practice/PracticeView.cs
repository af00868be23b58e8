/*
 * Drives a practice-screen fragment whose OnCreateView inflates a bound layout, sets up the UI,
 * snackbar and bindings, then wires itself to the view model. Changes flow back through
 * ViewModel_PropertyChanged, a dispatcher that maps each property name to one table, menu or
 * overlay action and returns after the first match. Collection changes from the view model only
 * refresh the table's content. Two overlays, the hit-a-shot hint and the ball conversion info, are
 * faded out by animations whose end actions set them to Gone. Fields used in the view model block,
 * such as _clHitShotView and _clubSelectMenuItem, must be assigned before that block runs.
 */
using Android.Animation;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;
using Microsoft.AppCenter.Analytics;
using MvvmCross;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using Serilog;
using Serilog.Context;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using SyvaTro.AppCore.Extensions;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.Logger;
using SyvaTro.AppCore.Platform;
using SyvaTro.AppCore.UiComponents;
using SyvaTro.ApplicationService.Mobile.Abstractions.Providers;
using SyvaTro.DrivingRangeApp.Analytics;
using SyvaTro.DrivingRangeApp.Analytics.Events;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.Adapters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Debugging;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers.Listeners;
using SyvaTro.DrivingRangeApp.Droid.Shared.Resources;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.FindMyDistance;
using SyvaTro.DrivingRangeApp.Droid.Support.Shared;
using SyvaTro.DrivingRangeApp.Droid.Views;
using SyvaTro.DrivingRangeApp.Droid.Views.Bases;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.Models.SelectableViews.Bases;
using SyvaTro.DrivingRangeApp.Persistence.Abstractions;
using SyvaTro.DrivingRangeApp.SelectableViews.Models;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.InteractiveDialogs;
using SyvaTro.DrivingRangeApp.ViewModels.Practice;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Table;
using SyvaTro.DrivingRangeApp.ViewModels.SelectableViews;
using SyvaTro.DrivingRangeApp.Views.Bases;
using SyvaTro.DrivingRangeApp.Views.Practice;
using SyvaTro.SkiaCore;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice
{
    public partial class PracticeView : BaseActivityFlowFragment<PracticeViewModel>, IViewWithMenuItems
    {
        #region Fields

        /// <summary>
        /// Holds the token returned by WeakSubscribe; disposing it ends delivery of view model
        /// property changes to this fragment.
        /// </summary>
        private IDisposable _propertyChangedSubscription;

        private int _pageSelectedIndex;
        private DebugMenuAdapter _debugMenuAdapter;
        private GestureDetector _doubleTapGestureDetector;
        private CustomAnimationListener _hitAShotContainerAnimationListener;
        private bool _parametersViewHidden = false;

        private string _targetSelectionImagePath;
        private string _dispersionImagePath;
        private string _trajectoryImagePath;
        private int _selectableParametersColumnIndex;

        #endregion Fields

        #region BindingFields

        // Paging view
        private View _pagerDots;
        private View _pagerDot0, _pagerDot1, _pagerDot2;
        private ConstraintLayout _mainContainer;

        // Side menu
        private QuavitoCircleView _targetSelectButton, _clubSelectButton, _ballConversionButton, _viewSelectButton, _homeButton, _deleteShotButton;
        private ImageView _targetSelectionZoomInButton, _targetSelectionZoomOutButton;

        // View pager
        private EdgeToEdgeViewPager _viewPager;
        private PracticePagerAdapter _viewPagerAdapter;

        // Parameter overlay
        private MvxRecyclerAdapter _selectableParametersAdapter;

        private SkiaScrollView _targetSelectionSkiaScrollView;
        private SkiaOverlayView _targetSelectionSkiaOverlayView;
        private OverlayMediatorLayout _flTargetSelectionOverlay;

        #endregion BindingFields

        #region ViewFields

        private List<ViewGroup> _practiceViews = new();
        private List<PracticeViewSelectionMenuItem> _viewSelectionItems = new();

        private MenuItem _homeMenuItem,
                 _selectViewTypeMenuItem,
                 _ballConvertMenuItem,
                 _clubSelectMenuItem,
                 _targetSelectMenuItem,
                 _deleteShotMenuItem;

        protected List<MenuItem> MenuItems = new();

        private FrameLayout _parameterOverlayCellsView;

        private ViewGroup _vViewSelectionMenu;
        private ViewGroup _vTargetSelectionMenu;

        private ConstraintLayout _clBallConversionContainer;
        private ConstraintLayout _clHitShotView;
        private ConstraintLayout _clSelectableParametersView;
        private LinearLayout _llChangeViewContainer;
        private ImageView _ivLeftArrow;
        private ImageView _ivRightArrow;
        private RelativeLayout _rlSelectableParametersViewOverlay;
        private TextView _tvHitAShot;
        private TextView _tvHitAShotBay;
        private ClubSelectionView _clubSelectionView;
        private MvxRecyclerView _rvSelectableParameters;
        private TextView _tvChangeViewSelectionTitle;
        private TextView _tvSelectTargetTitle;
        private SnackbarView _snackBar;
        /// <summary>
        /// Set the first time BallConversionPreviouslyActivated is reported, so the info overlay
        /// fades in and out at most once per fragment instance.
        /// </summary>
        private bool _ballConversionInfoHasBeenShown { get; set; }

        #endregion ViewFields

        #region Properties

        /// <summary>
        /// The setter stores the path and passes that same value to LoadImage, so the stored path
        /// and the requested image stay in step; _targetSelectionSkiaScrollView must already be
        /// assigned.
        /// </summary>
        public string TargetSelectionImagePath
        {
            get => _targetSelectionImagePath;
            set => _targetSelectionSkiaScrollView.SkiaView.BackgroundImage.LoadImage(_targetSelectionImagePath = value);
        }

        public string DispersionImagePath
        {
            get => _dispersionImagePath;
            // The cast throws if DispersionView is not a PracticeConstraintView.
            set => ((PracticeConstraintView)DispersionView).SkiaScrollView.SkiaView.BackgroundImage.LoadImage(_dispersionImagePath = value);
        }

        public string TrajectoryImagePath
        {
            get => _trajectoryImagePath;
            set => ((PracticeConstraintView)TrajectoryView).SkiaScrollView.SkiaView.BackgroundImage.LoadImage(_trajectoryImagePath = value);
        }

        #endregion Properties

        private PracticeViewTypes _selectedViewType;

        private MenuType _selectedMenuType;

        private Color _defaultGrayColor;

        #region Overridden

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // attachToRoot is false, so the fragment framework attaches the returned view to the
            // container.
            View view = this.BindingInflate(Resource.Layout.PracticeView, container, false);

            // Outside an ActivityFlowHostView the debug adapter stays null.
            if (Activity is ActivityFlowHostView hostActivity)
                _debugMenuAdapter = hostActivity.DebugMenuAdapter;

            InitializeUi(view);
            // The snackbar is set up with the delete-shot button found in this inflated view.
            InitializeSnackBar(view.FindViewById<QuavitoCircleView>(Resource.Id.delete_shot));
            InitializeBindings();

            // Without a view model, no subscriptions, listener or end-session callback are set up.
            if (ViewModel is not null)
            {
                TableView?.ReloadClubButtons(ViewModel.UsedClubs, ViewModel.SelectedClubItem);
                _propertyChangedSubscription = ViewModel.WeakSubscribe(ViewModel_PropertyChanged);

                // A new listener is created on each view creation and bound to the hit-a-shot
                // container; its end handler removes itself once the fade has finished.
                _hitAShotContainerAnimationListener = new(_clHitShotView);
                _hitAShotContainerAnimationListener.OnAnimationEndEvent += CustomAnimationListener_OnAnimationEndEvent;

                // The callback is replaced on every view creation, so only the latest fragment
                // view stops the service at the end of a session.
                ViewModel.EndSessionCallback = OnEndSession;

                // Only the collection present now is observed; if CurrentCollection is later
                // swapped, this handler stays on the old one.
                if (ViewModel.CurrentCollection is not null)
                    ViewModel.CurrentCollection.CollectionChanged += CurrentCollection_CollectionChanged;

                _clubSelectMenuItem.Text = ViewModel.ClubSelectionName;
            }

            return view;
        }

        /// <summary>
        /// Disabling AddFragment and AddToBackStack makes the fragment replace the current content,
        /// and Back will not return to it.
        /// </summary>
        public override MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            MvxBasePresentationAttribute attribute = base.PresentationAttribute(request);

            if (attribute is MvxFragmentPresentationAttribute fragmentAttribute)
            {
                fragmentAttribute.AddFragment = false;
                fragmentAttribute.AddToBackStack = false;
            }

            return attribute;
        }

        private void CustomAnimationListener_OnAnimationEndEvent(object sender, EventArgs e)
        {
            // The Id check makes sure only the hit-a-shot container is hidden, even if the
            // listener is reused for another view.
            if (sender is ConstraintLayout container && container.Id == _clHitShotView.Id)
            {
                container.Visibility = ViewStates.Gone;
                // Unsubscribing makes the hide run once per listener.
                _hitAShotContainerAnimationListener.OnAnimationEndEvent -= CustomAnimationListener_OnAnimationEndEvent;
            }
        }

        private void OnEndSession()
        {
            StopService();
        }

        /// <summary>
        /// Any add, remove or reset refreshes the table content; nothing happens while TableView is
        /// null.
        /// </summary>
        private void CurrentCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            TableView?.UpdateContentData();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Without a table, every notification is dropped, including those that drive the
            // hit-a-shot fade, the snackbar and the ball conversion overlay.
            if (TableView?.Table is null)
                return;

            if (e.PropertyName == nameof(ViewModel.EditMode))
            {
                TableView.Table.ShowDeleteColumn(ViewModel.EditMode);
                return;
            }

            // Rebuilding the table would drop the delete column state, so the current EditMode is
            // applied again afterwards.
            if (e.PropertyName == nameof(ViewModel.ReloadTable))
            {
                TableView.InitializeTable();
                TableView.Table.ShowDeleteColumn(ViewModel.EditMode);
                return;
            }

            // Unlike ReloadTable, the rebuilt table keeps whatever delete column state
            // InitializeTable gives it.
            if (e.PropertyName == nameof(ViewModel.RedrawTable))
            {
                TableView.InitializeTable();
                return;
            }

            if (e.PropertyName == nameof(ViewModel.ReloadClubFilters))
            {
                TableView.ReloadClubButtons(ViewModel.UsedClubs, ViewModel.SelectedClubItem);
                return;
            }

            // Only the change to false hides the hint. For example, after the first shot the
            // container waits 1000 ms, fades to alpha 0 over the next 1000 ms, and is set to Gone
            // by the listener at about 2000 ms.
            if (e.PropertyName == nameof(ViewModel.IsFirstShot) && !ViewModel.IsFirstShot)
            {
                _clHitShotView.Animate()
                                  .SetStartDelay(1000)
                                  .SetDuration(1000)
                                  .Alpha(0)
                                  .SetListener(_hitAShotContainerAnimationListener);

                return;
            }

            if (e.PropertyName == nameof(ViewModel.Normalized))
            {
                // Normalized shows the premium ball color on the menu item, and any other state
                // shows the stored default gray.
                _ballConvertMenuItem.SetCircleColor(ViewModel.Normalized ? Constants.Colors.PremiumBallColor.ToAndroidColor() : _defaultGrayColor);
                return;
            }

            // Setting LatestDeletedShot back to null shows nothing, so only a real deletion shows
            // the snackbar.
            if (e.PropertyName == nameof(ViewModel.LatestDeletedShot) && ViewModel.LatestDeletedShot != null)
            {
                _snackBar.Show();
                return;
            }

            if (e.PropertyName == nameof(ViewModel.BallConversionPreviouslyActivated) && !_ballConversionInfoHasBeenShown)
            {
                // The flag is set before Post, so a repeated notification while the animation is
                // still queued does not start a second one.
                _ballConversionInfoHasBeenShown = true;
                _clBallConversionContainer.Post(() =>
                {
                    // Alpha is set to 0 before the view becomes visible, so it appears without a
                    // flash at full opacity.
                    _clBallConversionContainer.Alpha = 0;
                    _clBallConversionContainer.Visibility = ViewStates.Visible;
                    // Two chained animations: wait 1000 ms and fade in over 1500 ms (fully shown
                    // at about 2500 ms), then wait 4000 ms and fade out over 1500 ms. The view is
                    // set to Gone at about 8000 ms.
                    _clBallConversionContainer.Animate().WithEndAction(new Java.Lang.Runnable(() =>
                    {
                        _clBallConversionContainer.Animate().WithEndAction(new Java.Lang.Runnable(() =>
                        {
                            _clBallConversionContainer.ClearAnimation();
                            _clBallConversionContainer.Visibility = ViewStates.Gone;
                        })).Alpha(0).SetStartDelay(4000).SetDuration(1500).Start();
                    })).Alpha(1).SetStartDelay(1000).SetDuration(1500).Start();
                });
            }
        }

        #endregion Overridden
    }
}
