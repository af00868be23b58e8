/*
 * Binds one club's view model to a shot analysis card header and to a popup that lists all of that
 * club's tags. The constructor first finds the header and hooks its chip-group click, then
 * inflates the popup, and last registers the bindings. Those bindings read the fields the first
 * two steps assign. Clicking the header tags opens the popup just above the drawer, unless the
 * card is expanded. Checking a chip in the popup closes it. Dispose detaches both event handlers a
 * single time.
 */
#nullable enable
using System;
using System.Reactive;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Chip;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugin.Color.Platforms.Android.Binding;
using SyvaTro.DrivingRangeApp.Droid.Shared.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;
using SyvaTro.DrivingRangeApp.Converters;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport
{
    public class ShotAnalysisSelectedClubHolder : BaseSelectedClubHolder
    {
        private bool _isDisposed;
        private ShotAnalysisClubCardHeader _clubCardHeader = null!;
        private TextView? _popupTitleTextView;
        private QuavitoChipGroup? _tagsChipGroup;
        private PopupWindow? _tagsPopupWindow;
        private View _view = null!;
        private Android.App.Activity _activity = null!;

        public ShotAnalysisSelectedClubHolder(View itemView, IMvxAndroidBindingContext bindingContext, DrawerRecyclerView recyclerView, EventHandler<float> onChildTransitionChanged) : base(itemView, bindingContext, recyclerView, onChildTransitionChanged)
        {
            // Both initializers must run before InitializeBindings, because the binding lambda
            // reads _clubCardHeader, _tagsChipGroup and _popupTitleTextView, which they assign.
            InitializeUi(itemView);
            InitializeTagsPopup(itemView, bindingContext);
            InitializeBindings();
        }

        private void InitializeUi(View view)
        {
            _view = view;
            // The as-cast yields null when the context is not an Activity. The null-forgiving
            // operator only silences the warning, so TagsListClicked checks _activity before using
            // it.
            _activity = (_view.Context as Android.App.Activity)!;
            _clubCardHeader = _view.FindViewById<ShotAnalysisClubCardHeader>(Resource.Id.clubCardHeader)!;
            // Tapping the header's tag chips is what opens the tags popup, and Dispose removes
            // this handler again.
            _clubCardHeader.ChipGroup.Click += TagsListClicked;
        }

        private void InitializeBindings()
        {
            // DelayBind defers this block until the holder's data context is available, so every
            // binding targets the current ProActivityClubViewModel.
            this.DelayBind(() =>
            {
                using var set = this.CreateBindingSet<ShotAnalysisSelectedClubHolder, ProActivityClubViewModel>();

                // Club title
                set.Bind(_clubCardHeader.ClubTitleView.TvClubName)
                    .To(vm => vm.Club.ShortName);

                // Club circle
                set.Bind(_clubCardHeader.ClubTitleView.CircleViewFill)
                    .For(v => v.BindBackgroundColor()).To(vm => vm.Color)
                    .WithConversion(new SystemColorToAndroidColorConverter());

                // Shot number
                set.Bind(_clubCardHeader.ShotsNumberTextView)
                    .For(v => v.BindText()).To(vm => vm.ShotCountText);

                // Club average
                set.Bind(_clubCardHeader.LeftTitleTextView)
                    .For(v => v.BindText()).To(vm => vm.ClubAverageTitle);

                // Both title colours follow IsNormalized through the same converter, so the left
                // and right titles always change colour together.
                set.Bind(_clubCardHeader.LeftTitleTextView)
                    .For(v => v.BindTextColor()).To(vm => vm.IsNormalized)
                    .WithConversion(new PracticeNormalizedToTextColorConverter());
                
                set.Bind(_clubCardHeader.LeftValueTextView)
                    .For(v => v.BindText()).To(vm => vm.ClubAverage);

                set.Bind(_clubCardHeader.LeftUnitTextView)
                    .For(v => v.BindText()).To(vm => vm.ClubAverageUnit);

                // Club consistency
                set.Bind(_clubCardHeader.RightTitleTextView)
                    .For(v => v.BindText()).To(vm => vm.ClubConsistencyTitle);
                
                set.Bind(_clubCardHeader.RightTitleTextView)
                    .For(v => v.BindTextColor()).To(vm => vm.IsNormalized)
                    .WithConversion(new PracticeNormalizedToTextColorConverter());
                
                set.Bind(_clubCardHeader.RightValueTextView)
                    .For(v => v.BindText()).To(vm => vm.ClubConsistency);

                set.Bind(_clubCardHeader.RightUnitTextView)
                    .For(v => v.BindText()).To(vm => vm.ClubConsistencyUnit);

                // Club tags
                set.Bind(_clubCardHeader.ChipGroup)
                    .For(v => v.ItemsSource).To(vm => vm.TagModels)
                    .WithConversion(new TagsListToStackedTagsListConverter());

                // Unlike the header chips, which receive TagModels after
                // TagsListToStackedTagsListConverter, the popup chip group receives the
                // unconverted TagModels list.
                set.Bind(_tagsChipGroup)
                    .For(v => v.ItemsSource).To(vm => vm.TagModels);

                // Practice table
                set.Bind(_practiceTable)
                    .For(v => v.ContentItems).To(vm => vm.SelectedShotGroupCollection);

                set.Bind(_practiceTable)
                    .For(v => v.IsNormalized).To(vm => vm.IsNormalized);

                // Tag Popup title
                set.Bind(_popupTitleTextView)
                    .For(v => v.BindText()).To(vm => vm.TagsPopupTitle);
            });
        }

        /// <summary>
        /// The _isDisposed flag turns repeated calls into no-ops. Handlers are detached only when
        /// disposing is true, but the flag is set and the base is called in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (_clubCardHeader.ChipGroup != null)
                {
                    _clubCardHeader.ChipGroup.Click -= TagsListClicked;
                }

                if (_tagsChipGroup != null)
                {
                    _tagsChipGroup.CheckedChange -= OnTagsChipGroupCheckedChange;
                }
            }

            _isDisposed = true;
            base.Dispose(disposing);
        }

        private void TagsListClicked(object? sender, EventArgs e)
        {
            // The popup is never shown while the card is expanded, or when the context was not an
            // Activity.
            if (_isExpanded) return;
            if (_activity.IsNull()) return;

            var (_, screenHeight) = _activity.GetScreenWidthAndHeight();
            var windowInsets = _view.RootWindowInsets;
            // Adds the bottom system inset to the height returned by GetScreenWidthAndHeight.
            // RootWindowInsets is forced non-null here.
            var screenHeightWithSystemBars = screenHeight + windowInsets!.SystemWindowInsetBottom;
            var drawerRect = new Rect();
            _drawerHost?.Drawer.GetGlobalVisibleRect(drawerRect);
            // With bottom gravity, the y offset counts up from the window's bottom edge, so the
            // popup sits 16dp above the drawer's top. For example, 2400 - 1500 + 44 (16dp at
            // density 2.75) = 944. If _drawerHost is null, drawerRect stays all zeros, Top is 0,
            // and the offset becomes the full height plus the margin.
            var yOffset = screenHeightWithSystemBars - drawerRect.Top + (int)Conversions.DpToPx(16, _view.Context);

            _tagsPopupWindow?.ShowAtLocation(_view, GravityFlags.Bottom, 0, yOffset);
        }

        private void InitializeTagsPopup(View view, IMvxAndroidBindingContext bindingContext)
        {
            // Initialize popup window of selected club tags
            var context = view.Context;
            var inflater = LayoutInflater.From(context);
            if (inflater == null) throw new Java.IO.InvalidObjectException("LayoutInflater is null, cannot inflate view.");
            // The popup is inflated through the binding context with no parent, so its views can
            // accept the MvvmCross bindings registered later.
            var popupView = bindingContext.BindingInflate(Resource.Layout.popup_tags_group, null);
            _popupTitleTextView = popupView?.FindViewById<TextView>(Resource.Id.popupTitleTextView);
            _tagsChipGroup = popupView?.FindViewById<QuavitoChipGroup>(Resource.Id.tagsChipGroup);
            _tagsChipGroup!.CheckedChange += OnTagsChipGroupCheckedChange;

            var (screenWidth, _) = (view.Context as Android.App.Activity).GetScreenWidthAndHeight();
            // The width leaves 70dp of the screen uncovered. For example, 1080px at density 2.75
            // gives 1080 - 192 = 888, because the cast truncates 192.5. The height wraps the chip
            // content.
            _tagsPopupWindow = new PopupWindow(popupView)
            {
                Focusable = true,
                Width = screenWidth - (int) Conversions.DpToPx(70, context),
                Height = ViewGroup.LayoutParams.WrapContent,
                AnimationStyle = Resource.Style.Animation_AppCompat_DropDownUp
            };
        }

        private void OnTagsChipGroupCheckedChange(object? sender, ChipGroup.CheckedChangeEventArgs e)
        {
            // Checking any chip in the popup closes the popup, and the chip group's own binding
            // handles the selected tags.
            _tagsPopupWindow?.Dismiss();
        }
    }
}
