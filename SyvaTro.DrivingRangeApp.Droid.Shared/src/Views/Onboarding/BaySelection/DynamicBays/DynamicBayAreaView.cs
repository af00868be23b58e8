/*
 * Hosts a zoomable, scrollable Skia render view for choosing a bay area, plus a confirm button and
 * zoom controls. The render view is created in code, added to a container frame and bound to the
 * view model's RenderViewModel. CanConfirm drives the confirm button's visibility, and ZoomText
 * drives the zoom label. Each zoom button is wrapped in a MenuItem, and its click calls
 * ZoomSkiaView with that item's menu type. ReleaseUi removes and disposes the render view and
 * detaches the zoom handlers. It runs from both OnDestroyView and Dispose.
 */
using System;
using AndroidX.ConstraintLayout.Widget;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyvaTro.AppCore.Platforms.Android.SkiaRenderViews;
using SyvaTro.AppCore.UiComponents;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection;
using Strings = SyvaTro.DrivingRangeApp.Resources.Strings;
using View = Android.Views.View;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Onboarding.BaySelection.DynamicBays
{
    public class DynamicBayAreaView : BaseActivityFlowFragment<DynamicBayAreaViewModel>
    {
        /// <summary>
        /// Created and owned here rather than inflated, so this fragment must remove and dispose
        /// it.
        /// </summary>
        private QuavitoSkiaRenderView _quavitoSkiaRenderView;

        private TextView _tvTitle;
        private FrameLayout _bayAreaContainer;
        private Extensions.Views.BigButton _btnConfirmArea;
        private TextView _zoomText;
        private QuavitoCircleView _zoomInButton;
        private Extensions.Views.MenuItem _menuItemZoomIn;
        private QuavitoCircleView _zoomOutButton;
        private Extensions.Views.MenuItem _menuItemZoomOut;
        /// <summary>
        /// The handler delegates are stored because removing an event handler needs the same
        /// delegate instance; a newly built lambda would not match.
        /// </summary>
        private EventHandler _zoomInClickHandler;
        private EventHandler _zoomOutClickHandler;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.DynamicBayArea, container, false);
            // The layout root must be a ConstraintLayout, otherwise this cast throws.
            InitializeUi((ConstraintLayout)view);
            InitializeBindings();
            return view;
        }

        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<DynamicBayAreaView, DynamicBayAreaViewModel>();

            // Setting DataContext passes the render view model to the render view's own bindings.
            set.Bind(_quavitoSkiaRenderView).For(v => v.DataContext).To(vm => vm.RenderViewModel);

            set.Bind(_btnConfirmArea).For(v => v.BindVisible()).To(vm => vm.CanConfirm);

            set.Bind(_zoomText).To(vm => vm.ZoomText);

            set.Apply();
        }

        public override void OnDestroyView()
        {
            ReleaseUi();

            base.OnDestroyView();
        }

        /// <summary>
        /// Handled here by CloseCommand; returning true marks the press as consumed.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            ViewModel.CloseCommand.Execute();
            return true;
        }

        /// <summary>
        /// ReleaseUi may already have run from OnDestroyView. It nulls what it released, so a
        /// second call skips that work.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseUi();
            }
            base.Dispose(disposing);
        }

        private void ReleaseUi()
        {
            if (_quavitoSkiaRenderView != null)
            {
                // Detaches the view from the container before disposing it, so the container keeps
                // no reference to a disposed view.
                _bayAreaContainer?.RemoveView(_quavitoSkiaRenderView);
                _quavitoSkiaRenderView?.Dispose();
                _quavitoSkiaRenderView = null;
            }

            // Both the button and the stored handler must still exist. Clearing the handler makes
            // a later call a no-op.
            if (_zoomInButton != null && _zoomInClickHandler != null)
            {
                _zoomInButton.Click -= _zoomInClickHandler;
                _zoomInClickHandler = null;
            }
            if (_zoomOutButton != null && _zoomOutClickHandler != null)
            {
                _zoomOutButton.Click -= _zoomOutClickHandler;
                _zoomOutClickHandler = null;
            }
        }

        private void InitializeUi(ConstraintLayout view)
        {
            // One title typeface is shared by the title and the confirm button.
            var typeface = TypefaceHelper.TitleFont(Activity.Assets);

            _bayAreaContainer = view.FindViewById<FrameLayout>(Resource.Id.llBayAreaContainer);

            _tvTitle = view.FindViewById<TextView>(Resource.Id.tvTitle);
            _tvTitle.Typeface = typeface;
            _tvTitle.Text = Strings.DynamicBayAreaView_AreaInfoText;

            _btnConfirmArea = view.FindViewById<Extensions.Views.BigButton>(Resource.Id.btnConfirmArea);
            _btnConfirmArea.Typeface = typeface;
            _btnConfirmArea.Text = Strings.DynamicBayAreaView_ConfirmAreaText;
            _btnConfirmArea.SetBackgroundResource(Resource.Drawable.btn_big_square);

            // Scrolling and zooming are enabled on the view itself. Overscroll effects are turned
            // off.
            _quavitoSkiaRenderView = new QuavitoSkiaRenderView(Activity)
            {
                EnableScrolling = true,
                EnableZooming = true,
                OverScrollMode = OverScrollMode.Never
            };
            _quavitoSkiaRenderView.SetBackgroundColor(Constants.Colors.DarkBackground.ToAndroidColor());
            _bayAreaContainer.AddView(_quavitoSkiaRenderView);

            _zoomText = view.FindViewById<TextView>(Resource.Id.dynamic_bay_location_zoom_label);

            _zoomInButton = view.FindViewById<QuavitoCircleView>(Resource.Id.dynamic_bay_location_zoom_in_button);
            // The menu type given here is what ZoomSkiaView receives when this button is clicked.
            _menuItemZoomIn = new Extensions.Views.MenuItem(Activity, Models.SelectableViews.MenuType.ZoomIn, _zoomInButton, view, null, null, Resource.Drawable.ic_plus, Color.White);
            // The handler is stored before it is attached so that ReleaseUi can remove the same
            // instance.
            _zoomInClickHandler = ZoomButton_Click(_menuItemZoomIn);
            _zoomInButton.Click += _zoomInClickHandler;

            _zoomOutButton = view.FindViewById<QuavitoCircleView>(Resource.Id.dynamic_bay_location_zoom_out_button);
            _menuItemZoomOut = new Extensions.Views.MenuItem(Activity, Models.SelectableViews.MenuType.ZoomOut, _zoomOutButton, view, null, null, Resource.Drawable.ic_minus, Color.White);
            _zoomOutClickHandler = ZoomButton_Click(_menuItemZoomOut);
            _zoomOutButton.Click += _zoomOutClickHandler;
        }

        /// <summary>
        /// The handler reads _quavitoSkiaRenderView when clicked, not when built, so a click after
        /// ReleaseUi would find it null; detaching the handlers there prevents this.
        /// </summary>
        private EventHandler ZoomButton_Click(Extensions.Views.MenuItem menuItem) => new EventHandler((o, e) => _quavitoSkiaRenderView.ZoomSkiaView(menuItem.MenuType));
    }
}
