/*
 * Connects the practice screen's Android views to PracticeViewModel through a single MvvmCross
 * binding set. InitializeBindings registers bindings for the demo shot button, the shot table's
 * edit controls, the numbers tiles, the trajectory and dispersion Skia renderings with their
 * overlays, the menu bar, the snackbar, the club selection list, the target selection view and the
 * debug menu. It then applies them together and asks the view model to refresh its view states.
 * Every view field it references must already be created, because each binding attaches to the
 * instance held at that moment.
 */
using AndroidX.CardView.Widget;
using Android.Graphics;
using AndroidX.Fragment.App;
using MvvmCross.DroidX.RecyclerView;
using Android.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Binding;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.Converters.Practice;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Debugging;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Bindings;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Resources;
using SyvaTro.DrivingRangeApp.Droid.Shared.Interfaces;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Numbers;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Colors;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.Skia;
using SyvaTro.DrivingRangeApp.ViewModels.Bases.Events;
using SyvaTro.DrivingRangeApp.ViewModels.Practice;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Skia.Renderings.Targets;
using Serilog;
using MvvmCross.Commands;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes;
using Mvx = MvvmCross.Mvx;
using System.Linq.Expressions;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.Snackbar;
using MvvmCross.Base;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.TextView;
using SyvaTro.DrivingRangeApp.PlatformSpecifics;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using MvvmCross.ViewModels;
using SyvaTro.AppCore.Globalization;
using SyvaTro.AppCore.UiComponents;
using static SyvaTro.AppCore.UiComponents.QuavitoTextView;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice
{
    [MvxChildPresentation]
    public partial class PracticeView : BaseActivityFlowFragment<PracticeViewModel>, IViewWithMenuItems
    {
        #region Private methods

        /// <summary>
        /// Needs ViewModel set and all child views built before it runs, and _viewSelectionItems
        /// must hold at least as many entries as ViewModel.AvailableViews, since the loop below
        /// indexes both by the same counter.
        /// </summary>
        private void InitializeBindings()
        {
            // Bindings added to this set stay inactive until set.Apply() is called at the end of
            // the method.
            var set = this.CreateBindingSet<PracticeView, PracticeViewModel>();

            //Demo Simulate

            set.Bind(DemoHitBallButton)
               .For(v => v.BindVisible())
               .To(vm => vm.DemoModeEnabled);

            // Shown only while DemoModeEnabled is true; a tap runs DemoSimulateShotCommand to fake
            // a shot.
            set.Bind(DemoHitBallButton)
               .For(v => v.BindClick())
               .To(vm => vm.DemoSimulateShotCommand);

            // The table's delete card shows EditModeButtonCaption as its text and toggles edit
            // mode when tapped.
            set.Bind(TableView.TvDeleteShot)
               .For(t => t.Text)
               .To(vm => vm.EditModeButtonCaption);

            set.Bind(TableView.CvDeleteShot)
               .For(t => t.BindClick())
               .To(vm => vm.ToggleEditModeCommand);

            // With an empty current collection the delete card is hidden, so edit mode cannot be
            // entered when there is nothing to delete.
            set.Bind(TableView.CvDeleteShot)
               .For(t => t.BindVisible())
               .To(vm => vm.IsCurrentCollectionNonEmpty);

            // The delete icon is hidden while EditMode is true, leaving only the caption visible.
            set.Bind(TableView.IvDeleteShot)
               .For(t => t.BindHidden())
               .To(vm => vm.EditMode);

            set.Bind(NumbersView)
               .For(v => v.ImagePath)
               .To(vm => vm.NumbersModel.RangeImageUrl);

            // Tile items are read through NumbersModel, so replacing NumbersModel or its Tiles
            // list updates the numbers view.
            set.Bind(NumbersView)
               .For(rv => rv.ItemsSource)
               .To(vm => vm.NumbersModel.Tiles);

            set.Bind(TrajectoryView.SkiaScrollView)
               .For(v => v.CanEnableDebug)
               .To(vm => vm.CanEnableDebug);

            // Bind() with no target binds to this fragment itself, here its TrajectoryImagePath
            // property.
            set.Bind()
               .For(v => v.TrajectoryImagePath)
               .To(vm => vm.TrajectoryModel.CourseModel.BackgroundImageUrl);

            set.Bind(TrajectoryView.SkiaScrollView.SkiaView)
               .For(v => v.Rendering)
               .To(vm => vm.TrajectoryModel.CourseModel.Rendering);

            // The overlay path goes through Rendering, so assigning a new Rendering also swaps the
            // overlay items shown above the Skia view.
            set.Bind(TrajectoryView.OverlayView.OverlayViewsSource)
               .For(v => v.ItemsSource)
               .To(vm => vm.TrajectoryModel.CourseModel.Rendering.OverlayViews);

            set.Bind(DispersionView.SkiaScrollView)
               .For(v => v.CanEnableDebug)
               .To(vm => vm.CanEnableDebug);

            // Same pattern as the trajectory block above, applied to the dispersion view and
            // DispersionModel.
            set.Bind()
               .For(v => v.DispersionImagePath)
               .To(vm => vm.DispersionModel.CourseModel.BackgroundImageUrl);

            set.Bind(DispersionView.SkiaScrollView.SkiaView)
               .For(v => v.Rendering)
               .To(vm => vm.DispersionModel.CourseModel.Rendering);

            set.Bind(DispersionView.OverlayView.OverlayViewsSource)
               .For(v => v.ItemsSource)
               .To(vm => vm.DispersionModel.CourseModel.Rendering.OverlayViews);

            set.Bind(_tvHitAShot).For(v => v.BindTestIdentifier()).To(vm => vm.HitAShotTestIdentifier);

            // The parameter overlay cells are bound only on phones and in tablet portrait; on
            // other layouts these properties get no bindings.
            if (IsTabletPortraitOrPhone)
            {
                set.Bind().For(v => v.SelectableParametersColumnIndex).To(vm => vm.SelectableParametersColumnIndex);
                set.Bind(ParameterOverlayCellsViewModel).For(v => v.SelectableParametersColumnIndex).To(vm => vm.SelectableParametersColumnIndex);
                set.Bind(ParameterOverlayCellsViewModel).For(v => v.SelectedParameterTile).To(vm => vm.SelectedParameter);
                set.Bind(ParameterOverlayCellsViewModel).For(v => v.ParameterTiles).To(vm => vm.TopParametersNumbersModel.Tiles);
                set.Bind(ParameterOverlayCellsViewModel).For(v => v.Normalized).To(vm => vm.Normalized);
            }
            // Binds the i-th view selection menu item's icon to the i-th available view's Icon.
            for (int i = 0; i < ViewModel.AvailableViews.Count; i++)
            {
                set.Bind(_viewSelectionItems[i]).For(nameof(PracticeViewSelectionMenuItem.IconPath)).To(vm => vm.AvailableViews[i].Icon);
            }
            // Binds by property name string instead of by lambda.
            set.Bind(_clubSelectMenuItem).For(nameof(_clubSelectMenuItem.MenuClosedText)).To(vm => vm.ClubMenuTitle);

            // Both selected types are bound by name onto properties of this fragment.
            set.Bind().For(nameof(PracticeView.SelectedViewType)).To(vm => vm.SelectedViewType);
            set.Bind().For(nameof(PracticeView.SelectedMenuType)).To(vm => vm.SelectedMenuType);

            // With no For, the text view's default binding property receives SelectedBayName.
            set.Bind(_tvHitAShotBay).To(vm => vm.SelectedBayName);
            set.Bind(_tvHitAShotBay).For(v => v.BindTestIdentifier()).To(vm => vm.BayTestIdentifier);

            // Tapping either menu's background area runs CloseAllOpenMenus.
            set.Bind(_vViewSelectionMenu).For(v => v.BindClick()).To(vm => vm.CloseAllOpenMenus);
            set.Bind(_vTargetSelectionMenu).For(v => v.BindClick()).To(vm => vm.CloseAllOpenMenus);

            //Menus bar
            set.Bind(_tvChangeViewSelectionTitle).For(v => v.Text).To(vm => vm.ChangeViewTitle);
            set.Bind(_tvSelectTargetTitle).For(v => v.Text).To(vm => vm.TargetSelectionTitle);

            // Menu bar actions: the ball conversion toggle and the latest-shot delete; the delete
            // menu item is enabled only while IsLatestShotDeletionEnabled is true.
            set.Bind(_ballConversionButton).For(v => v.BindClick()).To(vm => vm.ToggleBallConversionCommand);
            set.Bind(_deleteShotButton).For(v => v.BindClick()).To(vm => vm.DeleteLatestShotCommand);
            set.Bind(_deleteShotMenuItem).For(v => v.Enabled).To(vm => vm.IsLatestShotDeletionEnabled);

            //Snackbar View

            set.Bind(_snackBar).For(v => v.Text).To(vm => vm.SnackbarText);
            // Snackbar wiring for shot deletion: its action runs RestoreLatestShotCommand, and
            // dismissing it runs ConfirmDeletedShotCommand.
            set.Bind(_snackBar).For(v => v.ActionText).To(vm => vm.SnackbarActionText);
            set.Bind(_snackBar).For(v => v.ClickCommand).To(vm => vm.RestoreLatestShotCommand);
            set.Bind(_snackBar).For(v => v.DismissCommand).To(vm => vm.ConfirmDeletedShotCommand);

            //Club Selection View

            set.Bind(_clubSelectionView.ClubSelectionListView).For(v => v.ItemsSource).To(vm => vm.ClubItems);
            // A tap on a club list item passes that item to SelectedClubChangedCommand.
            set.Bind(_clubSelectionView.ClubSelectionListView).For(v => v.ItemClick).To(vm => vm.SelectedClubChangedCommand);
            set.Bind(_clubSelectionView.TvClubSelectionTitle).For(v => v.Text).To(vm => vm.ClubSelectionTitle);

            // The close icon shares CloseAllOpenMenus with the menu backgrounds.
            set.Bind(_clubSelectionView.IvClose).For(v => v.BindClick()).To(vm => vm.CloseAllOpenMenus);

            // Target selection view: the background image path goes to this fragment, while the
            // rendering, scale factor, debug flag and overlays go to its Skia scroll and overlay
            // views.
            set.Bind()
               .For(v => v.TargetSelectionImagePath)
               .To(vm => vm.TargetSelectionCourseModel.BackgroundImageUrl);

            set.Bind(_targetSelectionSkiaScrollView.SkiaView)
                .For(v => v.Rendering)
                .To(vm => vm.TargetSelectionCourseModel.Rendering);

            set.Bind(_targetSelectionSkiaScrollView)
                .For(v => v.ImageScaleFactor)
                .To(vm => vm.TargetSelectionCourseModel.ImageScaleFactor);

            set.Bind(_targetSelectionSkiaScrollView)
               .For(v => v.CanEnableDebug)
               .To(vm => vm.CanEnableDebug);

            set.Bind(_targetSelectionSkiaOverlayView.OverlayViewsSource)
               .For(v => v.ItemsSource)
               .To(vm => vm.TargetSelectionCourseModel.Rendering.OverlayViews);

            // Typed lambda parameters name the adapter and view model types explicitly for this
            // binding.
            set.Bind(_debugMenuAdapter).For((DebugMenuAdapter t) => t.ItemsSource).To((PracticeViewModel vm) => vm.DebugMenuItems);
            // Activates every binding registered above; a binding added to the set after this line
            // would not take effect.
            set.Apply();

            // Runs after Apply, so any property changes it raises reach bindings that are already
            // active.
            ViewModel.UpdateViewStates();
        }
        #endregion
    }
}
