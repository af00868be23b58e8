/*
 * Drives the practice screen fragment through its lifecycle, keeps its menus and overlays in step
 * with the selected menu and view type, and builds its UI. Resume and pause are forwarded to the
 * Skia-based views, and a foreground service is swapped around them: stopped on resume, started on
 * pause. Home-button touches go through a gesture detector, where a single tap ends the session
 * and a double tap may open the debug bar. Setting SelectedViewType or SelectedMenuType reruns a
 * group of visibility helpers. InitializeUi must run before those helpers, because they read the
 * views it finds. OnDestroyView detaches the handlers and disposes the native Skia views.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Transitions;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using MvvmCross;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using SyvaTro.AppCore.UiComponents;
using SyvaTro.AppCore.UiComponents.SkiaScrollView;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers.Listeners;
using SyvaTro.DrivingRangeApp.Droid.Shared.Services;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Cells;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Dispersion;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.FindMyDistance;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Numbers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Table;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Trajectory;
using SyvaTro.DrivingRangeApp.Enums;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Shared.Helpers;
using SyvaTro.DrivingRangeApp.ViewModels.Practice;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Table;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice
{
  public partial class PracticeView : BaseActivityFlowFragment<PracticeViewModel>, IViewWithMenuItems
  {
    #region Methods 

    #region Events

    /// <summary>
    /// Raw touch events are handed to the detector built in InitializeUi. It resolves them into a
    /// single tap, which calls OnBackButtonPressed, or a double tap, which calls
    /// OnHomeButtonDoubleTap.
    /// </summary>
    private void HomeButtonTouch(object sender, View.TouchEventArgs e)
    {
      _doubleTapGestureDetector.OnTouchEvent(e.Event);
    }

    /// <summary>
    /// Does nothing unless the view model reports debug enabled and the host activity is an
    /// ActivityFlowHostView, because the debug bar is placed in that activity's DebugMenuContainer.
    /// </summary>
    private void OnHomeButtonDoubleTap()
    {
      if (!ViewModel.IsDebugEnabled)
      {
        return;
      }

      if (Activity is ActivityFlowHostView activityFlowHostView)
      {
        UIHelpers.ShowDebugBar(true, activityFlowHostView.DebugMenuContainer);
      }
    }

    public override async void OnResume()
    {
      base.OnResume();
      // Label fitting is awaited before the Skia views resume, so while the semaphore in
      // FitMenuItems is held they resume later than the base lifecycle. As an async void override,
      // any exception here is not observed by the caller.
      await FitMenuItems();

      TrajectoryView?.SkiaScrollView?.OnResume();
      DispersionView?.SkiaScrollView?.OnResume();
      _targetSelectionSkiaScrollView?.OnResume();

      // Stopping here and starting in OnPause means the foreground service runs only between a
      // pause and the next resume.
      StopService();
    }

    public override void OnPause()
    {
      base.OnPause();

      // Skia rendering is paused before the service starts, mirroring the resume order in reverse.
      TrajectoryView?.SkiaScrollView?.OnPause();
      DispersionView?.SkiaScrollView?.OnPause();
      _targetSelectionSkiaScrollView?.OnPause();

      StartService();
    }

    public override bool OnBackButtonPressed()
    {
      // Back is always consumed by returning true, so the default back navigation never runs.
      // Leaving the screen goes through EndSessionCommand instead. If the view model or command is
      // null, nothing happens, but back is still swallowed.
      ViewModel?.EndSessionCommand?.Execute();

      return true;
    }

    #endregion

    #region Service

    private void StartService()
    {
      // No service is started once the activity is ending or the practice has ended, so pausing
      // during teardown does not leave a service running.
      if (ViewModel.ActivityEnding || ViewModel.PracticeEnded)
      {
        return;
      }

      // Checking IsRunning prevents a second start while one instance is already up. A detached
      // fragment has no Context to start it with.
      if (Context == null || ActivityForegroundService.IsRunning)
      {
        return;
      }

      var startIntent = new Intent(Context, typeof(ActivityForegroundService));

      // From Android 8.0 (API 26), a service started this way must promote itself to the
      // foreground shortly after starting. Older versions only accept the plain StartService call.
      if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
      {
        Context.StartForegroundService(startIntent);
      }
      else
      {
        Context.StartService(startIntent);
      }
    }

    private void StopService()
    {
      // Mirrors the guards of StartService. Stopping is skipped when the fragment is detached or
      // the service is not running.
      if (Context != null && ActivityForegroundService.IsRunning)
      {
        var serviceIntent = new Intent(Context, typeof(ActivityForegroundService));
        Context.StopService(serviceIntent);
      }
    }

    #endregion

    #region Lifecycle

    /// <summary>
    /// Every handler attached in InitializeUi and elsewhere is removed here, so the view model and
    /// child views stop holding references to this discarded view hierarchy. base.OnDestroyView
    /// runs last, so the fields are still usable throughout.
    /// </summary>
    public override void OnDestroyView()
    {
      if (_viewPager != null)
      {
        _viewPager.ScrollChange -= OnViewPagerScrollChange;
      }

      if (_viewSelectionItems != null)
      {
        foreach (var viewSelectionItem in _viewSelectionItems)
        {
          viewSelectionItem.Click -= SelectableViewClick;
        }
      }

      if (_targetSelectionZoomInButton != null)
      {
        _targetSelectionZoomInButton.Click -= ZoomButton_Click(_targetSelectionZoomInButton);
      }

      if (_targetSelectionZoomOutButton != null)
      {
        _targetSelectionZoomOutButton.Click -= ZoomButton_Click(_targetSelectionZoomOutButton);
      }

      if (_hitAShotContainerAnimationListener != null)
      {
        _hitAShotContainerAnimationListener.OnAnimationEndEvent -= CustomAnimationListener_OnAnimationEndEvent;
      }

      if (ViewModel != null)

      {
        ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        if (ViewModel.CurrentCollection != null)
        {
          ViewModel.CurrentCollection.CollectionChanged -= CurrentCollection_CollectionChanged;
        }
      }
     
      if(ViewModel!=null)
      {
        if(ViewModel.CurrentCollection != null)
        {
          ViewModel.CurrentCollection.CollectionChanged -= CurrentCollection_CollectionChanged;
        }
        // Clearing the callback keeps the view model from calling back into this view after it has
        // been destroyed.
        ViewModel.EndSessionCallback = null;
      }

      // The Skia views own native drawing resources, so they are disposed explicitly rather than
      // left to the garbage collector.
      DisposeSkiaViews();

      if (_clBallConversionContainer != null)
      {
        _clBallConversionContainer.Click -= BallConversionContainer_Click;
      }

      if (_homeButton != null)
      {
        _homeButton.Touch -= HomeButtonTouch;
      }

      if (_targetSelectButton != null && _targetSelectMenuItem != null)
      {
        _targetSelectButton.Click -= MenuItem_Click(_targetSelectMenuItem);
      }

      if (_clubSelectButton != null && _clubSelectMenuItem != null)
      {
        _clubSelectButton.Click -= MenuItem_Click(_clubSelectMenuItem);
      }

      if (_viewSelectButton != null && _selectViewTypeMenuItem != null)
      {
        _viewSelectButton.Click -= MenuItem_Click(_selectViewTypeMenuItem);
      }

      if (_doubleTapGestureDetector != null)
      {
        // The gesture detector wraps a Java object, so it is disposed here along with the touch
        // handler removed above.
        _doubleTapGestureDetector.Dispose();
      }

      if (_rlSelectableParametersViewOverlay != null)
      {
        _rlSelectableParametersViewOverlay.Click -= OnSelectableParameterOverlayClick;
      }

      // The null-conditional calls make teardown tolerate a view that was only partly initialized.
      _propertyChangedSubscription?.Dispose();
      TableView?.Table?.OnDestroy();

      base.OnDestroyView();
    }

    /// <summary>
    /// When TrajectoryView or DispersionView exists, both its OverlayView and its SkiaScrollView
    /// are expected to be non-null. The two target-selection parts are checked separately, since
    /// either may be null on its own.
    /// </summary>
    public void DisposeSkiaViews()
    {
      if (TrajectoryView != null)
      {
        TrajectoryView.OverlayView.Dispose();
        TrajectoryView.SkiaScrollView.Dispose();
      }

      if (DispersionView != null)
      {
        DispersionView.OverlayView.Dispose();
        DispersionView.SkiaScrollView.Dispose();
      }

      if (_targetSelectionSkiaOverlayView != null)
      {
        _targetSelectionSkiaOverlayView.Dispose();
      }
   
      if (_targetSelectionSkiaScrollView != null)
      {
        _targetSelectionSkiaScrollView.Dispose();
      }
    }

    #endregion
    /// <summary>
    /// Used to resize menu labels if needed
    /// </summary>
    public async Task FitMenuItems()
    {
      try
      {
        // The check of HasResizedMenuItems and the setting of it both happen under the semaphore.
        // Overlapping OnResume calls therefore fit the labels only once, and the second caller
        // sees the flag already set. The early return still reaches finally and releases the
        // semaphore.
        await _semaphore.WaitAsync();

        // Fitting only applies to phones and tablets in portrait. For example, a tablet in
        // landscape returns here without setting the flag.
        if (HasResizedMenuItems || !IsTabletPortraitOrPhone)
        {
          return;
        }

        // Only items in MenuItems are fitted, so the delete-shot label, which is not in that list,
        // keeps its original size.
        await View.FitMenuItemsLabels(MenuItems);

        HasResizedMenuItems = true;
      }
      finally
      {
        _semaphore.Release();
      }
    }

    public int SelectableParametersColumnIndex
    {
      get => _selectableParametersColumnIndex;
      // Every assignment re-runs the toggle, even when the value is unchanged, so the panel can
      // fade in again.
      set
      {
        _selectableParametersColumnIndex = value;
        ToggleSelectableParametersView();
      }
    }

    /// <summary>
    /// An index of -1 hides the panel at once, with no fade-out. An index of 0 shows only the left
    /// arrow and 1 only the right. Any other non-negative value shows the panel with neither arrow.
    /// </summary>
    private void ToggleSelectableParametersView()
    {
      if (_selectableParametersColumnIndex == -1)
      {
        _parametersViewHidden = true;
        _clSelectableParametersView.Visibility = ViewStates.Gone;
      }
      else
      {
        _ivLeftArrow.Visibility = _selectableParametersColumnIndex == 0 ? ViewStates.Visible : ViewStates.Gone;
        _ivRightArrow.Visibility = _selectableParametersColumnIndex == 1 ? ViewStates.Visible : ViewStates.Gone;

        _clSelectableParametersView.Visibility = ViewStates.Visible;

        // Alpha is reset to 0 only when coming from the hidden state. Switching between columns 0
        // and 1 while the panel is visible therefore does not flicker. Either way, the animation
        // runs to full opacity over 500 ms.
        if (_parametersViewHidden)
        {
          _clSelectableParametersView.Alpha = 0f;
        }
           
        _parametersViewHidden = false;

        _clSelectableParametersView.Animate()
          .Alpha(1.0f)
          .SetStartDelay(0)
          .SetDuration(500)
          .Start();
      }
    }
    #endregion

    #region Properties

    #region ReadOnly

    public NumbersView NumbersView { get; private set; }

    public TrajectoryView TrajectoryView { get; private set; }

    public DispersionView DispersionView { get; private set; }

    public PracticeTableView TableView { get; private set; }

    private bool _ballConversionInfoHasBeenShown { get; set; }

    #endregion

    #region ReadWrite

    public bool HasResizedMenuItems { get; set; }

    /// <summary>
    /// The visibility helpers read ViewModel.SelectedViewType, not _selectedViewType. They reflect
    /// the new value only when the view model holds the same one. OnViewTypeSelected runs after
    /// them.
    /// </summary>
    public PracticeViewTypes SelectedViewType
    {
      get => _selectedViewType;
      set
      {
        _selectedViewType = value;

        OnMenuTypeSelected();
        UpdateHitShotIndicatorVisibility();
        UpdateDeleteShotButtonVisibility();
        UpdateParameterOverlayCellsVisibility();
        OnViewTypeSelected();
      }
    }

    /// <summary>
    /// Unlike SelectedViewType, this setter also updates the background dimming but does not call
    /// OnViewTypeSelected.
    /// </summary>
    public MenuType SelectedMenuType
    {
      get => _selectedMenuType;
      set
      {
        _selectedMenuType = value;

        UpdateBackgroundVisibility();

        OnMenuTypeSelected();
        UpdateHitShotIndicatorVisibility();
        UpdateDeleteShotButtonVisibility();
        UpdateParameterOverlayCellsVisibility();
      }
    }

    public ParameterOverlayCellsViewModel ParameterOverlayCellsViewModel { get; private set; }

    #endregion

    #endregion

    #region UI 

    /// <summary>
    /// Only the alpha is changed, never Visibility, and nothing happens while the view is not
    /// already visible. The prompt is opaque only for Trajectory or Dispersion while the
    /// view-selection menu is active. Any other case makes it transparent.
    /// </summary>
    private void UpdateHitShotIndicatorVisibility()
    {
      if (_clHitShotView.Visibility == ViewStates.Visible)
      {
        if (SelectedMenuType == MenuType.ViewSelection)
        {
          switch (ViewModel.SelectedViewType)
          {
            case PracticeViewTypes.LastFiveProShots:
            case PracticeViewTypes.Numbers:
            {
              _clHitShotView.Alpha = 0;
              break;
            }
            case PracticeViewTypes.Trajectory:
            case PracticeViewTypes.Dispersion:
            {
              _clHitShotView.Alpha = 1;
              break;
            }
            default:
            {
              _clHitShotView.Alpha = 0;
              break;
            }
          }
        }
        else
        {
          _clHitShotView.Alpha = 0;
        }
      }
    }

    /// <summary>
    /// Unlike the other helpers, the default here is visible. In the view-selection menu, every
    /// view type except LastFiveProShots and Numbers shows the delete button. Any other menu hides
    /// it.
    /// </summary>
    private void UpdateDeleteShotButtonVisibility()
    {
      if (_deleteShotMenuItem == null)
      {
        return;
      }

      if (SelectedMenuType == MenuType.ViewSelection)
      {
        if (ViewModel?.SelectedViewType == PracticeViewTypes.LastFiveProShots ||
            ViewModel?.SelectedViewType == PracticeViewTypes.Numbers)
        {
          _deleteShotMenuItem.Visibility = ViewStates.Gone;
        }
        else
        {
          _deleteShotMenuItem.Visibility = ViewStates.Visible;
        }
      }
      else
      {
        _deleteShotMenuItem.Visibility = ViewStates.Gone;
      }
    }

    /// <summary>
    /// Returns early when the layout has no overlay frame. Otherwise the overlay shows only for
    /// Trajectory or Dispersion in the view-selection menu.
    /// </summary>
    private void UpdateParameterOverlayCellsVisibility()
    {
      if (_parameterOverlayCellsView == null)
      {
        return;
      }

      if (SelectedMenuType == MenuType.ViewSelection)
      {
        switch (ViewModel.SelectedViewType)
        {
          case PracticeViewTypes.LastFiveProShots:
          case PracticeViewTypes.Numbers:
          {
            _parameterOverlayCellsView.Visibility = ViewStates.Gone;
            break;
          }
          case PracticeViewTypes.Trajectory:
          case PracticeViewTypes.Dispersion:
          {
            _parameterOverlayCellsView.Visibility = ViewStates.Visible;
            break;
          }
          default:
          {
            _parameterOverlayCellsView.Visibility = ViewStates.Gone;
            break;
          }
        }
      }
      else
      {
        _parameterOverlayCellsView.Visibility = ViewStates.Gone;
      }
    }

    /// <summary>
    /// Before InitializeUi creates _practiceViews, this does nothing. Afterwards, opening any menu
    /// other than view selection dims the demo buttons and NumbersView to 35% opacity, and view
    /// selection restores them to 1.
    /// </summary>
    private void UpdateBackgroundVisibility()
    {
      if (_practiceViews != null)
      {
        var alphaValue = SelectedMenuType == MenuType.ViewSelection ? 1f : 0.35f;

        DemoExitButton.Alpha = alphaValue;
        DemoHitBallButton.Alpha = alphaValue;
        NumbersView.Alpha = alphaValue;
      }
    }

    #region Initializations

    private void InitializeUi(View view)
    {
      // The menu items below use this color as their default tint, so it must be set before they
      // are created.
      _defaultGrayColor = new Color(ContextCompat.GetColor(Activity, Resource.Color.almost_black));
      _practiceViews = new List<ViewGroup>();

      _mainContainer = view.FindViewById<ConstraintLayout>(Resource.Id.clPracticeViewContainer);
      _mainContainer.SetBackgroundColor(Constants.Colors.DarkBackground.ToAndroidColor());

      // The set is cloned from the container's current layout. SetupViewPager adds its own
      // constraints to the same set, and a single ApplyTo commits all of them. The using block
      // releases the Java peer afterwards.
      using (var constraintSet = new ConstraintSet())
      {
        constraintSet.Clone(_mainContainer);

        SetupViewPager(view, _mainContainer, constraintSet);

        // A generated Id is needed so the constraint set can refer to the table view.
        TableView = new PracticeTableView(Context, BindingContext as IMvxAndroidBindingContext, ViewModel)
        {
          Id = View.GenerateViewId()
        };
        _mainContainer.AddView(TableView);
        _practiceViews.Add(TableView);

        // Pinning all four edges to the parent makes the table fill the whole container.
        constraintSet.Connect(TableView.Id, ConstraintSet.Top, ConstraintSet.ParentId, ConstraintSet.Top, 0);
        constraintSet.Connect(TableView.Id, ConstraintSet.Right, ConstraintSet.ParentId, ConstraintSet.Right, 0);
        constraintSet.Connect(TableView.Id, ConstraintSet.Bottom, ConstraintSet.ParentId, ConstraintSet.Bottom, 0);
        constraintSet.Connect(TableView.Id, ConstraintSet.Left, ConstraintSet.ParentId, ConstraintSet.Left, 0);

        constraintSet.ApplyTo(_mainContainer);
      }

      _clHitShotView = view.FindViewById<ConstraintLayout>(Resource.Id.clHitShotView);
      _tvHitAShot = _clHitShotView.FindViewById<TextView>(Resource.Id.tvHitAShot);
      _tvHitAShot.Text = Strings.PracticeTrajectoryHitABallMessage;
      _tvHitAShotBay = _clHitShotView.FindViewById<TextView>(Resource.Id.tvHitAShotBay);

      _targetSelectButton = view.FindViewById<QuavitoCircleView>(Resource.Id.target_selection);
      var targetSelectLabel = view.FindViewById<TextView>(Resource.Id.target_label);
      _targetSelectMenuItem = new MenuItem(Activity, MenuType.TargetSelection, _targetSelectButton,
        _mainContainer, targetSelectLabel, ViewModel.TargetSelectionName,  Resource.Drawable.ic_target,
        _defaultGrayColor);
      // The target, club and view-selection buttons get click handlers here. The ball-conversion,
      // home and delete-shot menu items are created without one.
      _targetSelectButton.Click += MenuItem_Click(_targetSelectMenuItem);
      
      _clubSelectButton = view.FindViewById<QuavitoCircleView>(Resource.Id.club_selection);
      var clubSelectLabel = view.FindViewById<TextView>(Resource.Id.club_label);
      _clubSelectMenuItem = new MenuItem(Activity, MenuType.ClubSelection, _clubSelectButton,
        _mainContainer, clubSelectLabel, ViewModel.ClubMenuTitle, Resource.Drawable.ic_club,
        _defaultGrayColor);
      _clubSelectButton.Click += MenuItem_Click(_clubSelectMenuItem);

      _ballConversionButton = view.FindViewById<QuavitoCircleView>(Resource.Id.ball_conversion);
      var ballConvertLabel = view.FindViewById<TextView>(Resource.Id.convert_label);
      _ballConvertMenuItem = new MenuItem(Activity, MenuType.BallConversion, _ballConversionButton,
        _mainContainer, ballConvertLabel, ViewModel.BallConversionName, Resource.Drawable.ic_ball_convert,
        _defaultGrayColor);

      _viewSelectButton = view.FindViewById<QuavitoCircleView>(Resource.Id.view_selection);
      var viewSelectLabel = view.FindViewById<TextView>(Resource.Id.view_label);
      _selectViewTypeMenuItem = new MenuItem(Activity, MenuType.SelectViewType, _viewSelectButton, _mainContainer, viewSelectLabel,
        ViewModel.ViewSelectionName, Resource.Drawable.ic_change_view, _defaultGrayColor);
      _viewSelectButton.Click += MenuItem_Click(_selectViewTypeMenuItem);

      _homeButton = view.FindViewById<QuavitoCircleView>(Resource.Id.home);
      var homeLabel = view.FindViewById<TextView>(Resource.Id.home_label);
      _homeMenuItem = new MenuItem(Activity, MenuType.Home, _homeButton, _mainContainer, homeLabel, ViewModel.HomeName,
        Resource.Drawable.ic_home, Color.White);

      _deleteShotButton = view.FindViewById<QuavitoCircleView>(Resource.Id.delete_shot);
      var deleteShotLabel = view.FindViewById<TextView>(Resource.Id.delete_shot_label);
      _deleteShotMenuItem = new MenuItem(Activity, MenuType.DeleteShot,
        _deleteShotButton, _mainContainer, deleteShotLabel, ViewModel.DeleteShotName, Resource.Drawable.ic_trash,
        Constants.Colors.DeleteButtonRed.ToAndroidColor());

      // The home button uses this detector instead of a Click handler, so a single tap and a
      // double tap can lead to different actions.
      _doubleTapGestureDetector = new GestureDetector(Activity, new DoubleTapGestureListener()
      {
        DoubleTapped = OnHomeButtonDoubleTap,
        SingleTapped = () => { OnBackButtonPressed(); }
      });

      _homeButton.Touch += HomeButtonTouch;

      // This list is what FitMenuItems resizes. Its order follows the order in which the items
      // were created above.
      MenuItems = new List<MenuItem>()
      {
        _targetSelectMenuItem,
        _clubSelectMenuItem,
        _ballConvertMenuItem,
        _selectViewTypeMenuItem,
        _homeMenuItem
      };

      // Must run before CreateViewSelectionMenu, so the menu is built from the views available for
      // this form factor.
      ViewModel.UpdateAvailableViews(!IsTabletPortraitOrPhone);

      _vViewSelectionMenu = view.FindViewById<ViewGroup>(Resource.Id.clViewSelectionMenuView);
      CreateViewSelectionMenu(_vViewSelectionMenu);

      _clubSelectionView = view.FindViewById<ClubSelectionView>(Resource.Id.clubSelectionView);
      _clubSelectionView.IvClose.SetTestIdentifier("Practice_CloseClubSelectionButtonId");
      _clubSelectionView.SetupView(BindingContext, ClubSelectionView.ClubSelectionType.Practice);

      _vTargetSelectionMenu = view.FindViewById<ViewGroup>(Resource.Id.clSelectTargetContainer);
      CreateTargetSelectionMenu(view, _vTargetSelectionMenu);

      _clBallConversionContainer = view.FindViewById<ConstraintLayout>(Resource.Id.clBallConversionContainer);
      _clBallConversionContainer.Click += BallConversionContainer_Click;

      var ballConversionInformationTitle =
        _clBallConversionContainer.FindViewById<TextView>(Resource.Id.tvBallConversionTitle);
      ballConversionInformationTitle.Text = Strings.BallConvertTitle;

      var ballConversionInformationDescription =
        _clBallConversionContainer.FindViewById<TextView>(Resource.Id.tvBallConversionContent);
      ballConversionInformationDescription.Text = Strings.PracticeMenu_PremiumBallInformationText;

      _clSelectableParametersView = view.FindViewById<ConstraintLayout>(Resource.Id.clSelectableParametersView);

      // The selectable-parameters panel is optional in the layout. Its overlay, arrows and grid
      // are looked up only when the panel exists.
      if (_clSelectableParametersView != null)
      {
        _rlSelectableParametersViewOverlay = view.FindViewById<RelativeLayout>(Resource.Id.rlOverlay);
        _rlSelectableParametersViewOverlay.Click += OnSelectableParameterOverlayClick;

        _ivLeftArrow = view.FindViewById<ImageView>(Resource.Id.ivLeftArrow);
        _ivRightArrow = view.FindViewById<ImageView>(Resource.Id.ivRightArrow);
        _rvSelectableParameters = _clSelectableParametersView.FindViewById<MvxRecyclerView>(Resource.Id.rvSelectableParameters);
        // Items are laid out in a two-column grid whose layout manager does not scroll.
        _rvSelectableParameters.SetLayoutManager(new NonScrollableGridLayoutManager(Activity, 2));
        // ReloadOnAllItemsSourceSets makes the adapter reload fully each time its ItemsSource is
        // assigned.
        _selectableParametersAdapter = new MvxRecyclerAdapter((IMvxAndroidBindingContext)BindingContext) { ReloadOnAllItemsSourceSets = true };
        _rvSelectableParameters.Adapter = _selectableParametersAdapter;
      }

      _parameterOverlayCellsView = view.FindViewById<FrameLayout>(Resource.Id.flParameterOverlayCellsView);

      // Only add ParameterOverlayCellsView for Phone
      if (IsPhone)
      {
        // The view model is created through the IoC container and set as DataContext before the
        // fragment is placed into the overlay frame. Commit is asynchronous, so the fragment
        // appears after this method returns. The transaction is added to the back stack.
        var transaction = FragmentManager.BeginTransaction();
        var parameterOverlayCellsView = new ParameterOverlayCellsView();
        ParameterOverlayCellsViewModel = Mvx.IoCProvider.IoCConstruct<ParameterOverlayCellsViewModel>();
        parameterOverlayCellsView.DataContext = ParameterOverlayCellsViewModel;
        transaction.Replace(Resource.Id.flParameterOverlayCellsView, parameterOverlayCellsView);
        transaction.AddToBackStack(null);
        transaction.Commit();
      }
    }

    private void InitializeSnackBar(View anchorView)
    {
      // The snackbar is attached to _mainContainer, so InitializeUi must have run first. The
      // fourth argument is true on tablets and false on phones.
      _snackBar = new SnackbarView(Context, _mainContainer, 0, !IsPhone, anchorView);
    }

    private void OnSelectableParameterOverlayClick(object sender, EventArgs e)
    {
      // Sets the view model's index to -1, the value that ToggleSelectableParametersView treats as
      // hiding the panel.
      ViewModel.SelectableParametersColumnIndex = -1;
    }
    #endregion

    #endregion
  }
}
