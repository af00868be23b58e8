/*
 * Shows practice statistics as flippable tiles. DispersionView is a practice view exposed to
 * Android under a Java name. ParameterTileListAdapter gives each row holder its own binding
 * context. Each ParameterTileViewHolder binds a front side and a reverse side of a ParameterTile.
 * A click flips the holder with a two-stage rotation. The static TitleFontSize, set from outside,
 * sizes titles on holders created after it is set. A holder finds its child views first and binds
 * them second, because the bindings refer to those views.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Base;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Plugin.Color.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Numbers;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Dispersion
{
    /// <summary>
    /// The Register attribute gives the class a fixed Java name, so Android layouts and the Java
    /// side can refer to it.
    /// </summary>
    [Register("syvatro.drivingrangeapp.droid.views.DispersionView")]
    public class DispersionView : PracticeConstraintView, IPracticeView
    {
        public PracticeViewTypes PracticeViewType { get; } = PracticeViewTypes.DispersionView;

        public DispersionView(Context context) : base(context, "Practice - DispersionView") { }
        public DispersionView(Context context, IAttributeSet attrs) : this(context) { }
    }

    /// <summary>
    /// Recycler adapter whose holders are ParameterTileViewHolder, so every tile gets the flip and
    /// two-sided binding behaviour.
    /// </summary>
    public class ParameterTileListAdapter : MvxRecyclerAdapter
    {
        public ParameterTileListAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets a new binding context that shares the adapter's layout inflater
            // holder. Each tile can then bind to its own item rather than to the parent's data
            // context.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            return new ParameterTileViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext);
        }
    }

    public class ParameterTileViewHolder : MvxRecyclerViewHolder
    {
        /// <summary>
        /// Which side is visible. Flip assigns this field directly, while the bound property below
        /// also redraws the sides.
        /// </summary>
        private bool _isShowingReverseSide;
        /// <summary>
        /// Set for the whole flip, from the first rotation until the second one ends. Clicks during
        /// a flip are ignored.
        /// </summary>
        private bool _isAnimating;

        private TextView _tvStatsItemHeader, _tvStatsItemContent, _tvStatsItemFooter;
        private ImageView _ivLoudspeaker;
        private TextView _tvStatsItemHeaderReverse, _tvStatsItemReverse;

        public bool IsShowingReverseSide
        {
            get
            {
                return _isShowingReverseSide;
            }
            set
            {
                // A view-model change swaps the sides at once, with no animation, because the
                // setter goes straight to ShowSide.
                _isShowingReverseSide = value;
                ShowSide(_isShowingReverseSide);
            }
        }

        public ParameterTileViewHolder(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
        {
        }

        public ParameterTileViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            ItemView = itemView;
            // Must run before InitializeBindings, since the binding set targets the fields it
            // fills.
            InitializeUi(ItemView);
            InitializeBindings();
        }

        private void InitializeBindings()
        {
            // The bindings are created lazily through DelayBind, once the holder has a data
            // context to bind to.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<ParameterTileViewHolder, ParameterTile>();

                // Side 1
                set.Bind(_tvStatsItemHeader).For(v => v.Text).To(vm => vm.Title); //Title
                set.Bind(_tvStatsItemHeader).For(v => v.BindTextColor()).To(vm => vm.Normalized).WithConversion<Converters.NormalizedBoolToTextColorConverter>();
                set.Bind(_tvStatsItemContent).For(v => v.Text).To(vm => vm.ShownValue); //Value
                set.Bind(_tvStatsItemFooter).For(v => v.Text).To(vm => vm.Unit); //Units

                // Side 2
                set.Bind(_tvStatsItemHeaderReverse).For(v => v.Text).To(vm => vm.Title); //Title
                set.Bind(_tvStatsItemHeaderReverse).For(v => v.BindTextColor()).To(vm => vm.Normalized).WithConversion<Converters.NormalizedBoolToTextColorConverter>();
                set.Bind(_tvStatsItemReverse).For(v => v.Text).To(vm => vm.ContentReverse); //Value
                set.Bind(_ivLoudspeaker).For(v => v.BindVisible()).To(vm => vm.AudioActivated);

                // Flip animation
                set.Bind().For(v => v.IsShowingReverseSide).To(vm => vm.IsShowingReverseSide);

                set.Apply();
            });
        }

        public override async void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // When ItemView is null, a completed task is awaited and the size adjustment is
            // skipped.
            await (ItemView?.AdjustParameterTileContentSize(_tvStatsItemHeader, _tvStatsItemFooter) ?? Task.CompletedTask);
        }

        protected override void OnItemViewClick(object sender, EventArgs e)
        {
            // Flips first, then lets the base class handle the click as usual.
            Flip();
            base.OnItemViewClick(sender, e);
        }

        private void Flip()
        {
            if (_isAnimating)
            {
                return;
            }

            if (ItemView == null)
            {
                return;
            }

            // Re-syncs the visible children with the current flag before rotating, in case they
            // drifted, for example through a rebind.
            ShowSide(_isShowingReverseSide);

            _isAnimating = true;
            float? previousElevation = null;
            if (ItemView is CardView cardView)
            {
                previousElevation = cardView.CardElevation;
                // Elevation is zeroed during the rotation and restored when the second animation
                // ends.
                cardView.CardElevation = 0.0f;
            }
            // From the front (flag false), the card turns to -90° in 125 ms and becomes edge-on.
            // It then jumps to +90°, flips the flag and shows the reverse, and turns back to 0° in
            // 175 ms. From the reverse, the signs are mirrored: 90°, then -90°, then 0°.
            ItemView.Animate()
                    .WithLayer()
                    .RotationY(_isShowingReverseSide ? 90 : -90)
                    .SetDuration(125)
                    .WithEndAction(new Java.Lang.Runnable(() =>
                    {
                        ItemView.RotationY = _isShowingReverseSide ? -90 : 90;
                        // The field is assigned rather than the property, so ShowSide is called
                        // explicitly on the next line.
                        _isShowingReverseSide = !_isShowingReverseSide;
                        ShowSide(_isShowingReverseSide);

                        ItemView.Animate()
                                .WithLayer()
                                .RotationY(0)
                                .SetDuration(175)
                                .WithEndAction(new Java.Lang.Runnable(() =>
                                {
                                    _isAnimating = false;
                                    if (ItemView is CardView card &&
                                        previousElevation.HasValue)
                                    {
                                        card.CardElevation = previousElevation.Value;
                                    }
                                })).Start();
                    })).Start();
        }

        /// <summary>
        /// Uses Invisible rather than Gone, so the hidden side keeps its layout space and the tile
        /// does not resize when flipped.
        /// </summary>
        private void ShowSide(bool showReverse)
        {
            _tvStatsItemHeader.Visibility = showReverse ? ViewStates.Invisible : ViewStates.Visible;
            _tvStatsItemContent.Visibility = showReverse ? ViewStates.Invisible : ViewStates.Visible;
            _tvStatsItemFooter.Visibility = showReverse ? ViewStates.Invisible : ViewStates.Visible;

            if (showReverse)
            {
                _ivLoudspeaker.Visibility = ViewStates.Invisible;
            }
            else if (!showReverse)
            {
                // If there is no ParameterTile data context, the loudspeaker icon stays hidden.
                var audioIsActivated = ViewModel?.AudioActivated ?? false;
                _ivLoudspeaker.Visibility = audioIsActivated ? ViewStates.Visible : ViewStates.Invisible;
            }

            _tvStatsItemHeaderReverse.Visibility = showReverse ? ViewStates.Visible : ViewStates.Invisible;
            _tvStatsItemReverse.Visibility = showReverse ? ViewStates.Visible : ViewStates.Invisible;
        }

        /// <summary>
        /// Null when the binding context holds something other than a ParameterTile.
        /// </summary>
        private ParameterTile ViewModel => ((IMvxDataConsumer)BindingContext).DataContext as ParameterTile;

        /// <summary>
        /// Shared by every holder. A value of 0 or less means nothing has been computed yet, and
        /// InitializeUi then keeps the layout's own title size.
        /// </summary>
        public static float TitleFontSize { get; set; }

        private void InitializeUi(View itemView)
        {
            _tvStatsItemHeader = itemView.FindViewById<TextView>(Resource.Id.tvStatsItemHeader);
            _tvStatsItemContent = itemView.FindViewById<TextView>(Resource.Id.tvStatsItemContent);
            _tvStatsItemFooter = itemView.FindViewById<TextView>(Resource.Id.tvStatsItemFooter);
            _ivLoudspeaker = itemView.FindViewById<ImageView>(Resource.Id.ivLoudspeaker);
            _tvStatsItemHeaderReverse = itemView.FindViewById<TextView>(Resource.Id.tvStatsItemHeaderReverse);
            _tvStatsItemReverse = itemView.FindViewById<TextView>(Resource.Id.tvStatsItemReverse);

            if (TitleFontSize > 0)
            {
                SetTitleSize(TitleFontSize);
            }
        }

        /// <summary>
        /// The size is in raw pixels. Both titles get the same size, so the text does not jump when
        /// the tile flips.
        /// </summary>
        public void SetTitleSize(float fontSizePx)
        {
            _tvStatsItemHeader?.SetTextSize(Android.Util.ComplexUnitType.Px, fontSizePx);
            _tvStatsItemHeaderReverse?.SetTextSize(Android.Util.ComplexUnitType.Px, fontSizePx);
        }
    }
}
