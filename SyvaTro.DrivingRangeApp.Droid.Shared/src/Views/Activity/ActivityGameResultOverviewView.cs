/*
 * Fragment shown as the overview tab inside ActivityGameResultView, combining a stat card bound to
 * the view model with a map snapshot drawn in Skia views built in code. OnCreateView first finds
 * and creates the views, then binds the card, then weakly subscribes to GameModels and draws any
 * snapshot already available. Each later GameModels change calls RefreshSnapshot, which takes the
 * first map-type course, loads its background, rendering and overlay views on the UI thread, and
 * runs the view model's RefreshOverview command. Rendering pauses and resumes with tab visibility,
 * and OnDestroyView releases the subscription and the Skia views.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.ImageLoading.Glide;
using SyvaTro.DrivingRangeApp.Droid.Shared.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Bindings;
using SyvaTro.DrivingRangeApp.Droid.Shared.Navigation;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games.Game;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity
{
  [Register("syvatro.drivingrangeapp.droid.views.activity.ActivityGameResultOverviewView")]
  public class ActivityGameResultOverviewView : BaseFragment<ActivityGameResultOverviewViewModel>, IMvxOverridePresentationAttribute
  {
    /// <summary>
    /// Handle to the weak GameModels subscription; disposing it in OnDestroyView stops
    /// RefreshSnapshot from running once the views are gone.
    /// </summary>
    private IDisposable _subscription;

    #region UI

    /// <summary>
    /// The three Skia fields are created in InitializeUI rather than found in the layout; only the
    /// snapshot container comes from the inflated view.
    /// </summary>
    private SkiaOverlayView _skiaOverlayView;
    private GameSkiaView _gameSkiaView;
    private LinearLayout _snapshotContainer;

    private CardView _totalStat;
    private TextView _tvStatPrimaryTitle;
    private TextView _tvStatSecondaryTitle;
    private TextView _tvStatValue;
    private TextView _tvStatUnit;
    private SkiaScrollView _skiaScrollView;

    #endregion

    #region Lifecycle

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      base.OnCreateView(inflater, container, savedInstanceState);

      var view = this.BindingInflate(Resource.Layout.ActivityGameResultOverview, container, false);
      // Must run before InitializeBindings, because the bindings target the fields this call
      // assigns.
      InitializeUI(view);
      InitializeBindings();

      // A weak subscription keeps the view model from holding this fragment alive; the handler
      // fires whenever the GameModels property changes.
      _subscription = ViewModel.WeakSubscribe(() => ViewModel.GameModels, OnGameModelsChanged);
      // Draw game models that were already loaded before this view was created. Their overview
      // was replayed onto them when they loaded, so it is not run again.
      RefreshSnapshot(refreshOverview: false);

      return view;
    }

    public override void OnDestroyView()
    {
      // The subscription is disposed first so a late GameModels change cannot reach Skia views
      // that are being disposed.
      _subscription?.Dispose();
      _skiaOverlayView?.Dispose();
      _skiaScrollView?.Dispose();
      base.OnDestroyView();
    }

    #endregion

    #region Event handlers

    private void OnGameModelsChanged(object sender, PropertyChangedEventArgs e)
    {
      RefreshSnapshot();
    }

    #endregion

    #region Bindings, initializations

    private void InitializeBindings()
    {
      var set = this.CreateBindingSet<ActivityGameResultOverviewView, ActivityGameResultOverviewViewModel>();

      // The whole stat card is hidden while HideInfoBox is true.
      set.Bind(_totalStat).For(v => v.BindHidden()).To(vm => vm.HideInfoBox);

      set.Bind(_totalStat)
        .For(v => v.BindCardViewBackgroundColor())
        .To(vm => vm.PlayerColor)
        .WithConversion(new SystemColorToAndroidColorConverter());

      set.Bind(_tvStatPrimaryTitle).To(vm => vm.StatPrimaryTitle);
      set.Bind(_tvStatSecondaryTitle).To(vm => vm.StatSecondaryTitle);
      set.Bind(_tvStatValue).To(vm => vm.StatValue);
      set.Bind(_tvStatUnit).To(vm => vm.StatUnit);

      set.Apply();
    }

    public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
    {
      // Presents this fragment as a tab in ActivityGameResultView's tab layout and view pager; it
      // is neither cached nor added to the back stack, so a fresh instance is built each time.
      return new TacTabLayoutPresentationAttribute
      {
        FragmentHostViewType = typeof(ActivityGameResultView),
        TabLayoutResourceId = Resource.Id.tlGameResult,
        ViewPagerResourceId = Resource.Id.evpGameResult,
        Title = Strings.ActivityGameOverviewTitle,
        IsCacheableFragment = false,
        AddToBackStack = false,
        TestIdentifier = "ActivityGameResult_GameResult_OverviewID"
      };
    }

    private void InitializeUI(View view)
    {
      _snapshotContainer = view.FindViewById<LinearLayout>(Resource.Id.llSnapshotContainer);

      // find stat views
      _totalStat = view.FindViewById<CardView>(Resource.Id.rcvTotalStat);
      // The stat text views are looked up inside the card, not the root view, so they must belong
      // to the card's layout.
      _tvStatPrimaryTitle = _totalStat.FindViewById<TextView>(Resource.Id.tvStatPrimaryTitle);
      _tvStatSecondaryTitle = _totalStat.FindViewById<TextView>(Resource.Id.tvStatSecondaryTitle);
      _tvStatValue = _totalStat.FindViewById<TextView>(Resource.Id.tvStatValue);
      _tvStatUnit = _totalStat.FindViewById<TextView>(Resource.Id.tvStatUnit);

      //  map view
      _skiaScrollView = new SkiaScrollView(Context)
      {
        DisableZoomAndScroll = false,
        HasClickableChildren = true,
        CanEnableDebug = false,
        SkiaScrollViewScale = SkiaScrollViewScale.VerticalFit
      };

      var gameName = ViewModel.GameName;
      // Creation order matters: the overlay takes the scroll view, and the game view takes both;
      // the game name only labels the overlay.
      _skiaOverlayView = new SkiaOverlayView(Context, _skiaScrollView, $"ActivityGameResultsView - {gameName}");
      _gameSkiaView = new GameSkiaView(Context, _skiaScrollView, _skiaOverlayView);

      // add game snapshot to skiaView
      _snapshotContainer.AddView(_gameSkiaView, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
    }

    #endregion

    #region Refresh

    private void RefreshSnapshot(bool refreshOverview = true)
    {
      // The work touches views, and RunOnUiThread lets it run correctly whichever thread raised
      // the GameModels change.
      Activity.RunOnUiThread(() =>
      {
        // Only the first game model whose course uses the Map view type is drawn; a null
        // collection or no map course leaves the current snapshot untouched.
        var courseModel = ViewModel.GameModels?.FirstOrDefault(m => m.CourseModel.ViewType == Models.Courses.ViewType.Map)?.CourseModel;

        if (courseModel != null)
        {
          // reload rendering
          _skiaScrollView.SkiaView.BackgroundImage.LoadImage(courseModel.BackgroundImageUrl);
          // The new rendering is set and OnResume restarts drawing, then the overlay list is
          // pointed at the same rendering's overlay views so both show one course.
          _skiaScrollView.SkiaView.Rendering = courseModel.Rendering;
          _skiaScrollView.SkiaView.OnResume();
          _skiaOverlayView.OverlayViewsSource.ItemsSource = courseModel.Rendering.OverlayViews;

          // False only for the first draw from OnCreateView; every change notification also reruns
          // RefreshOverview.
          if (refreshOverview)
            ViewModel.RefreshOverview.Execute();
        }
      });
    }

    #endregion

    /// <summary>
    /// Drawing pauses when the tab is hidden and resumes when it is shown again; the
    /// null-conditionals let this run when the Skia views do not exist.
    /// </summary>
    public override void OnUserVisibleHintChange(bool visible)
    {
      base.OnUserVisibleHintChange(visible);

      if (!visible)
      {
        _skiaScrollView?.SkiaView?.OnPause();
        return;
      }

      _skiaScrollView?.SkiaView?.OnResume();
    }
  }
}
