/*
 * Hosts a zoomable, scrollable Skia render view together with confirm, clear-shots and zoom
 * controls. OnCreateView inflates the layout, InitializeUi builds and wires the views, and
 * InitializeBindings links them to DynamicBayLocationViewModel; the bindings depend on the fields
 * that InitializeUi fills. Clear-shots touches go through a gesture detector: a single tap clears
 * shots and a double tap may open the debug bar. ReleaseUi runs from both OnDestroyView and
 * Dispose. It disposes the render view and the detector and detaches the handlers that
 * InitializeUi attached.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.AppCore.Platforms.Android.SkiaRenderViews;
using SyvaTro.AppCore.UiComponents;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Debugging;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Bindings;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers.Listeners;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection;
using Color = Android.Graphics.Color;
using MenuItem = SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views.MenuItem;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Onboarding.BaySelection.DynamicBays
{
    public class DynamicBayLocationView : BaseActivityFlowFragment<DynamicBayLocationViewModel>
    {
        private QuavitoSkiaRenderView _skiaRenderView;

        private BigButton _btnConfirmPosition;
        private BigButton _btnClearShots;
        private TextView _tvTitle1;
        private TextView _tvTitle2;

        private GestureDetector _doubleTapGestureDetector;
        private QuavitoCircleView _zoomInButton;
        private QuavitoCircleView _zoomOutButton;

        private MenuItem _menuItemZoomIn;
        private MenuItem _menuItemZoomOut;

        /// <summary>
        /// These are kept in fields so that ReleaseUi can unsubscribe the same delegate instances.
        /// A new lambda from ZoomButton_Click would not match the subscribed one, so it would not
        /// be removed.
        /// </summary>
        private EventHandler _zoomInClickHandler;
        private EventHandler _zoomOutClickHandler;

        private TextView _zoomText;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.DynamicBayLocation, container, false);

            // The cast requires the layout root to be a ConstraintLayout. InitializeUi clones the
            // root's constraints into a ConstraintSet, and a different root type would throw
            // InvalidCastException here.
            InitializeUi((ConstraintLayout)view);

            InitializeBindings();

            return view;
        }

        private void InitializeBindings()
        {
            // Unlike a using block, this set takes effect only through the explicit Apply call at
            // the end of the method.
            var bindingSet = this.CreateBindingSet<DynamicBayLocationView, DynamicBayLocationViewModel>();

            // Skia
            bindingSet.Bind(_skiaRenderView).For(v => v.DataContext).To(vm => vm.RenderViewModel);

            bindingSet.Bind(_btnConfirmPosition).For(v => v.BindVisible()).To(vm => vm.CanIdentify);

            // CanIdentify switches between two states. When it is true, the confirm button is
            // shown and the clear-shots button and both titles are hidden; when it is false, the
            // reverse holds. While the clear-shots button is visible, it is enabled only when
            // CanClearShots is true.
            bindingSet.Bind(_btnClearShots).For(v => v.BindHidden()).To(vm => vm.CanIdentify);
            bindingSet.Bind(_btnClearShots).For(v => v.BindEnabled()).To(vm => vm.CanClearShots);

            bindingSet.Bind(_tvTitle1).For(v => v.BindHidden()).To(vm => vm.CanIdentify);
            bindingSet.Bind(_tvTitle2).For(v => v.BindHidden()).To(vm => vm.CanIdentify);

            bindingSet.Bind(_zoomText).To(vm => vm.ZoomText);

            bindingSet.Bind(DemoHitBallButton).For(v => v.BindVisible()).To(vm => vm.DemoModeEnabled);
            bindingSet.Bind(DemoHitBallButton).For(v => v.BindClick()).To(vm => vm.DemoSimulateShotCommand);

            // The debug menu items are bound only when the host activity is an
            // ActivityFlowHostView; under any other host this binding is skipped.
            if (Activity is ActivityFlowHostView activity)
            {
                bindingSet.Bind(activity.DebugMenuAdapter).For(v => v.ItemsSource).To(vm => vm.DebugMenuItems);
            }

            bindingSet.Apply();
        }

        public override void OnDestroyView()
        {
            ReleaseUi();
            base.OnDestroyView();
        }

        /// <summary>
        /// A back press runs CloseCommand, and the method returns true to report the press as
        /// handled.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            ViewModel.CloseCommand.Execute();
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            // ReleaseUi touches other managed objects, so it runs only on managed disposal and not
            // when disposing is false.
            if (disposing)
            {
                ReleaseUi();
            }

            base.Dispose(disposing);
        }

        private void ReleaseUi()
        {
            _doubleTapGestureDetector?.Dispose();
            // The field is nulled after disposal so that a second ReleaseUi call, for example
            // OnDestroyView followed by Dispose, skips this block.
            if (_skiaRenderView != null)
            {
                _skiaRenderView.Dispose();
                _skiaRenderView = null;
            }

            if (_btnClearShots != null)
            {
                _btnClearShots.Touch -= BtnClearShots_Touch;
            }

            // The handler is detached only when the button, its menu item and the handler were all
            // created by InitializeUi.
            if ((_zoomInButton != null) && (_menuItemZoomIn != null) && (_zoomInClickHandler != null))
            {
                _zoomInButton.Click -= _zoomInClickHandler;
            }

            if ((_zoomOutButton != null) && (_menuItemZoomOut != null) && (_zoomOutClickHandler != null))
            {
                _zoomOutButton.Click -= _zoomOutClickHandler;
            }
        }

        private void InitializeUi(ConstraintLayout view)
        {
            // The same title typeface is applied to both big buttons.
            var titleFont = TypefaceHelper.TitleFont(Activity.Assets);

            var container = view.FindViewById<FrameLayout>(Resource.Id.gameContainer);

            _tvTitle1 = view.FindViewById<TextView>(Resource.Id.tvTitle1);
            _tvTitle1.Text = Strings.DynamicBayLocationView_InfoText_1;
            _tvTitle2 = view.FindViewById<TextView>(Resource.Id.tvTitle2);
            _tvTitle2.Text = Strings.DynamicBayLocationView_InfoText_2;

            _btnConfirmPosition = view.FindViewById<BigButton>(Resource.Id.btnConfirmPosition);
            _btnConfirmPosition.Typeface = titleFont;
            _btnConfirmPosition.Text = Strings.DynamicBayConfirmPositionText;
            _btnConfirmPosition.SetBackgroundResource(Resource.Drawable.btn_big_square);

            _btnClearShots = view.FindViewById<BigButton>(Resource.Id.btnClearShots);
            _btnClearShots.Typeface = titleFont;
            _btnClearShots.Text = Strings.DynamicBayLocationView_Clear_Shots;
            _btnClearShots.EnabledColor = Constants.Colors.DarkGrayTextColor.ToAndroidColor();

            // The single-tap callback uses a null-conditional call, so a tap that arrives while
            // ViewModel is null does nothing instead of throwing.
            _doubleTapGestureDetector = new GestureDetector(
                Activity,
                new DoubleTapGestureListener
                {
                    DoubleTapped = OnClearShotsButtonDoubleTap,
                    SingleTapped = () => ViewModel?.ClearShotsCommand.Execute(),
                });

            // Every touch on the clear-shots button is passed to the gesture detector, so taps are
            // handled through it rather than through a Click handler.
            _btnClearShots.Touch += BtnClearShots_Touch;

            // The render view is created in code with zooming and scrolling turned on and then
            // added to the gameContainer frame.
            _skiaRenderView = new QuavitoSkiaRenderView(Context)
            {
                EnableZooming = true,
                EnableScrolling = true,
            };

            _skiaRenderView.SetBackgroundColor(Constants.Colors.DarkBackground.ToAndroidColor());
            container.AddView(_skiaRenderView);

            _zoomText = view.FindViewById<TextView>(Resource.Id.dynamic_bay_location_zoom_label);
            _zoomInButton = view.FindViewById<QuavitoCircleView>(Resource.Id.dynamic_bay_location_zoom_in_button);
            // The MenuItem carries the MenuType that the click handler passes to ZoomSkiaView.
            // Here ZoomIn is shown on the button with the plus icon in white.
            _menuItemZoomIn = new MenuItem(
                Activity,
                MenuType.ZoomIn,
                _zoomInButton,
                view,
                null,
                null,
                Resource.Drawable.ic_plus,
                Color.White);

            _zoomInClickHandler = ZoomButton_Click(_menuItemZoomIn);
            _zoomInButton.Click += _zoomInClickHandler;

            _zoomOutButton = view.FindViewById<QuavitoCircleView>(Resource.Id.dynamic_bay_location_zoom_out_button);
            _menuItemZoomOut = new MenuItem(
                Activity,
                MenuType.ZoomOut,
                _zoomOutButton,
                view,
                null,
                null,
                Resource.Drawable.ic_minus,
                Color.White);

            _zoomOutClickHandler = ZoomButton_Click(_menuItemZoomOut);
            _zoomOutButton.Click += _zoomOutClickHandler;

            // In demo mode on a phone, the cloned constraints are adjusted. The zoom label's
            // bottom is attached to the top of the clear-shots button, and a horizontal bias of 1
            // pushes both big buttons to the right edge. Clone copies the current constraints
            // first, so only these three changes are applied.
            if (ViewModel.DemoModeEnabled && IsPhone)
            {
                using (ConstraintSet constraintSet = new ConstraintSet())
                {
                    constraintSet.Clone(view);
                    constraintSet.Connect(Resource.Id.dynamic_bay_location_zoom_label, ConstraintSet.Bottom, _btnClearShots.Id, ConstraintSet.Top);
                    constraintSet.SetHorizontalBias(_btnClearShots.Id, 1f);
                    constraintSet.SetHorizontalBias(_btnConfirmPosition.Id, 1f);
                    constraintSet.ApplyTo(view);
                }
            }
        }

        private EventHandler ZoomButton_Click(MenuItem menuItem)
        {
            // The closure captures the menu item and reads _skiaRenderView at the time of the
            // click, not at the time the handler is created.
            return (o, e) => _skiaRenderView.ZoomSkiaView(menuItem.MenuType);
        }

        private void BtnClearShots_Touch(object sender, View.TouchEventArgs e)
        {
            _doubleTapGestureDetector.OnTouchEvent(e.Event);
        }

        private void OnClearShotsButtonDoubleTap()
        {
            // A double tap on clear-shots does nothing unless debugging is enabled on the view
            // model.
            if (!ViewModel.IsDebugEnabled)
            {
                return;
            }

            // The debug bar is shown in the host's DebugMenuContainer, but only when the host is
            // an ActivityFlowHostView.
            if (Activity is ActivityFlowHostView activity)
            {
                UIHelpers.ShowDebugBar(true, activity.DebugMenuContainer, false);
            }
        }
    }
}
