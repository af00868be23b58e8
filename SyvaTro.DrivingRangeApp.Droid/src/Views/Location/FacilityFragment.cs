/*
 * Shows a facility tab with a blurred background image and a grid of contact method buttons.
 * OnCreateView inflates the layout with bindings, caches the views and binds the overlay's
 * visibility. It also subscribes to the view model's PropertyChanged event, and OnDestroy removes
 * that subscription. A BackgroundImageUrl change decodes the file at that path and blurs it,
 * falling back to the bundled "bg_blurred" image. A ContactMethods change recomputes the
 * container's height share, the grid's span count and the spacing decorator.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.DrivingRangeApp.Droid.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Models.Facility;
using SyvaTro.DrivingRangeApp.ViewModels.Facility;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Location
{
    public class FacilityFragment : BaseTabFragment<FacilityTabViewModel>
    {
        private ImageView _facilityBackground;
        private View _facilityBackgroundOverlay;
        private ConstraintLayout _facilityContactContainer;
        private MvxRecyclerView _facilityButtonRecyclerView;

        private RenderScriptBlurProcessor _renderScriptBlurProcessor;

        private FacilityContactButtonsRecyclerViewSpacingItemDecorator _lastAssignedItemDecorator;

        /// <summary>
        /// Getter-only with no initializer, so it is always false.
        /// </summary>
        protected override bool LightStatusBar { get; }

        /// <summary>
        /// Alpha 10 of 255 gives a faint black tint over the full-screen background.
        /// </summary>
        protected override Color StatusBarColor { get; } = Color.Argb(10, 0, 0, 0);

        public override int FragmentContainerId => -1;

        /// <summary>
        /// Created on first use, then reused for every later blur.
        /// </summary>
        private RenderScriptBlurProcessor RenderScriptBlurProcessor => _renderScriptBlurProcessor ?? (_renderScriptBlurProcessor = new RenderScriptBlurProcessor(Activity));

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            Activity.Window.AddFlags(WindowManagerFlags.Fullscreen);

            var view = this.BindingInflate(Resource.Layout.fragment_facility, container, false);

            InitializeUi(view);
            InitializeBindings();

            // The handler runs for every property change of the view model; OnDestroy detaches it.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            return view;
        }

        public override void OnDestroy()
        {
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }

            base.OnDestroy();
        }

        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<FacilityFragment, FacilityTabViewModel>();
            // The overlay's visibility comes from the converter comparing BackgroundImageUrl with
            // the "bg_blurred" parameter.
            set.Bind(_facilityBackgroundOverlay).For(v => v.BindVisible()).To(vm => vm.BackgroundImageUrl).WithConversion(new CompareStringsVisibilityConverter(), "bg_blurred");
            set.Apply();
        }

        private async void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.BackgroundImageUrl))
            {
                if (ViewModel.BackgroundImageUrl == "bg_blurred")
                {
                    _facilityBackground.LoadImage("bg_blurred");
                }
                else
                {
                    // Any value other than "bg_blurred" is treated as a local file path to decode.
                    var bitmap = await BitmapFactory.DecodeFileAsync(ViewModel.BackgroundImageUrl);

                    var blurred = await RenderScriptBlurProcessor.Blur(bitmap, 25, 10);

                    // A null blur result shows the bundled image instead of leaving the previous
                    // background in place.
                    if (blurred != null)
                    {
                        _facilityBackground.SetImageBitmap(blurred);
                    }
                    else
                    {
                        _facilityBackground.LoadImage("bg_blurred");
                    }
                }
            }

            if (e.PropertyName == nameof(ViewModel.ContactMethods))
            {
                // Do ugly layout calculations based on the amount of ContactMethods we were given

                var isTwoRows = ViewModel.ContactMethods.Count > 3;
                // More than three contacts switch to two rows; for example, 4 methods give a span
                // count of 2.
                var spanCount = isTwoRows ? 2 : 1;

                // Converts dp to pixels: at density 2.0 the two-row case off
                // IsTabletPortraitOrPhone gets 40 px, and every other case gets 24 px.
                var spacing = (int)(Context.Resources.DisplayMetrics.Density * (isTwoRows && !IsTabletPortraitOrPhone ? 20 : 12));

                var layoutParameters = (ConstraintLayout.LayoutParams)_facilityContactContainer.LayoutParameters;

                // When IsTabletPortraitOrPhone is true the share is 0.6. Otherwise it is 0.4 for
                // up to 2 methods, 0.55 for exactly 3 and 0.45 for 4 or more.
                layoutParameters.MatchConstraintPercentHeight = IsTabletPortraitOrPhone ? .6f : ViewModel.ContactMethods.Count <= 2 ? .4f : ViewModel.ContactMethods.Count > 3 ? .45f : .55f;

                // The params must be reassigned for the container to apply the new percentage.
                _facilityContactContainer.LayoutParameters = layoutParameters;

                if (!IsTabletPortraitOrPhone)
                {
                    // Only in this case is the layout manager replaced, so the other cases keep
                    // the one set by the layout.
                    _facilityButtonRecyclerView.SetLayoutManager(new MvxGuardedGridLayoutManager(Activity, spanCount));
                }

                // Removing the previous decorator stops margins from being applied twice after
                // repeated ContactMethods changes.
                if (_lastAssignedItemDecorator != null)
                {
                    _facilityButtonRecyclerView.RemoveItemDecoration(_lastAssignedItemDecorator);
                }

                _lastAssignedItemDecorator = new FacilityContactButtonsRecyclerViewSpacingItemDecorator(spanCount, spacing, isTwoRows && !IsTabletPortraitOrPhone);
                _facilityButtonRecyclerView.AddItemDecoration(_lastAssignedItemDecorator);
            }
        }

        private void InitializeUi(View view)
        {
            _facilityBackground = view.FindViewById<ImageView>(Resource.Id.facility_background);
            _facilityBackgroundOverlay = view.FindViewById(Resource.Id.facility_background_overlay);

            _facilityContactContainer = view.FindViewById<ConstraintLayout>(Resource.Id.facility_contact_method_container);
            _facilityButtonRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.facility_button_list);

            _facilityBackground?.LoadImage("bg_blurred");
        }

        /// <summary>
        /// Sets margins on the inner button's layout params instead of filling outRect, which stays
        /// as passed in.
        /// </summary>
        private class FacilityContactButtonsRecyclerViewSpacingItemDecorator : RecyclerView.ItemDecoration
        {
            private readonly int _spanCount;
            private readonly int _spacing;
            private readonly bool _adjustSpaces;

            public FacilityContactButtonsRecyclerViewSpacingItemDecorator(int spanCount, int spacing, bool adjustSpaces)
            {
                _spanCount = spanCount;
                _spacing = spacing;
                _adjustSpaces = adjustSpaces;
            }

            public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
            {
                var card = view.FindViewById<BigButton>(Resource.Id.facility_contact_item_button);

                var childPosition = parent.GetChildAdapterPosition(view);
                var column = childPosition % _spanCount;

                // The cast requires the button's parent to be a LinearLayout.
                var childLayoutParams = (LinearLayout.LayoutParams)card.LayoutParameters;

                if (_adjustSpaces)
                {
                    // Only the first row gets top spacing; later rows are separated by the bottom
                    // margin of the row above.
                    if (childPosition < _spanCount)
                    {
                        childLayoutParams.TopMargin = _spacing;
                    }

                    // With span 2 and spacing 40, column 0 gets left 40 and right 20, and column 1
                    // gets left 20 and right 40. The outer edges get 40, and the two inner margins
                    // add to 40.
                    childLayoutParams.LeftMargin = _spacing - (column * _spacing) / _spanCount;
                    childLayoutParams.RightMargin = (column + 1) * _spacing / _spanCount;
                }
                else
                {
                    childLayoutParams.LeftMargin = _spacing;
                    childLayoutParams.RightMargin = _spacing;
                    // In a single column, only the first item gets top spacing.
                    childLayoutParams.TopMargin = childPosition == 0 ? _spacing : 0;
                }

                childLayoutParams.BottomMargin = _spacing;

                card.LayoutParameters = childLayoutParams;
            }
        }
    }
}
