/*
 * Builds a screen of parameter tiles entirely in code. On phones, a recycler sits over a blurred,
 * centre-cropped background image. On tablets, the recycler spans the full width and is vertically
 * centred, with no background. Both layouts use ParameterTileListAdapter with the hosting
 * activity's binding context. Both also attach a layout listener that refits the tile title font
 * after each layout pass. The fitted size is applied to every attached tile and stored in
 * ParameterTileViewHolder.TitleFontSize, so tiles created later start at that size. Dispose
 * detaches the listener and releases the views it created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content.Resources;
using AndroidX.RecyclerView.Widget;
using Com.EightbitLab.BlurViewBinding;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.DroidX.RecyclerView;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Dispersion;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Numbers;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Numbers
{
    [Register("syvatro.drivingrangeapp.droid.views.practice.numbers.NumbersView")]
    public class NumbersView : ConstraintLayout, IPracticeView
    {
        private ImageView _backgroundImageView;
        private RecyclerViewLayoutChangeListener _layoutChangeListener;
        private ParameterTileListAdapter _source;
        private BlurView _blurView;
        private MvxRecyclerView _numbersRecycler;
        /// <summary>
        /// Kept so the getter returns the last path even when no image view exists, as in the
        /// tablet layout.
        /// </summary>
        private string _imagePath;
        private bool _disposed;

        public PracticeViewTypes PracticeViewType { get; }

        public IMvxAndroidBindingContext BindingContext { get; set; }

        public string ImagePath
        {
            get
            {
                return _imagePath;
            }
            set
            {
                _imagePath = value;
                // The blur view is set not to auto-update, so it is refreshed once here after the
                // image has loaded. In the tablet layout, _backgroundImageView is null and nothing
                // is loaded.
                _backgroundImageView?.LoadImage(value, cb: () =>
                {
                    _blurView?.UpdateBlur();
                });
            }
        }

        /// <summary>
        /// MvvmCross clears this property to null when the binding is torn down.
        /// </summary>
        [MvxSetToNullAfterBinding]
        public System.Collections.IEnumerable ItemsSource
        {
            get { return _numbersRecycler?.ItemsSource; }
            set
            {
                if (_numbersRecycler != null)
                {
                    _numbersRecycler.ItemsSource = value;
                }              
            }
        }

        /// <summary>
        /// Null whenever ItemsSource is not a List&lt;ParameterTile&gt;, for example a different
        /// collection type.
        /// </summary>
        public List<ParameterTile> CastItemsSource => ItemsSource as List<ParameterTile>;

        public NumbersView(Context context, IAttributeSet attributeSet) : base(context, attributeSet)
        {
            Setup(context);
        }

        public NumbersView(Context context) : base(context)
        {
            Setup(context);
        }

        private void Setup(Context context)
        {
            // A boolean resource, so the phone or tablet layout is chosen from resource qualifiers
            // when the view is built.
            var isTablet = Resources.GetBoolean(Resource.Boolean.isTablet);
            if (isTablet)
            {
                SetupTabletView(context);
            }
            else
            {
                SetupView(context);
            }
        }

        private void SetupView(Context context)
        {
            LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);

            // The context must be an MvxActivity. Any other context makes the as-cast yield null,
            // and reading BindingContext then throws.
            BindingContext = (context as MvxActivity).BindingContext as IMvxAndroidBindingContext;

            using (var set = new ConstraintSet())
            {
                // Cloning copies the current constraints of existing children, so only the new
                // views' constraints are added before ApplyTo.
                set.Clone(this);

                var layout = new FrameLayout(Context) { Id = GenerateViewId() };

                _backgroundImageView = new ImageView(Context) { Id = GenerateViewId() };
                _backgroundImageView.SetScaleType(ImageView.ScaleType.CenterCrop);
                layout.AddView(_backgroundImageView, new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent));

                AddView(layout);
                // The image container is pinned to all four parent edges with zero margin, so the
                // background fills the view.
                set.Connect(layout.Id, ConstraintSet.Top, ConstraintSet.ParentId, ConstraintSet.Top, 0);
                set.Connect(layout.Id, ConstraintSet.Left, ConstraintSet.ParentId, ConstraintSet.Left, 0);
                set.Connect(layout.Id, ConstraintSet.Right, ConstraintSet.ParentId, ConstraintSet.Right, 0);
                set.Connect(layout.Id, ConstraintSet.Bottom, ConstraintSet.ParentId, ConstraintSet.Bottom, 0);

                _blurView = new BlurView(Context) { Id = GenerateViewId() };
                // The blur view samples the image container it sits in, at radius 10.
                _blurView.SetupWith(layout)
                    .BlurAlgorithm(new RenderScriptBlur(Context))
                    .BlurRadius(10f);
                // With auto-update off, the blur is recomputed only when UpdateBlur is called from
                // the ImagePath callback.
                _blurView.SetBlurAutoUpdate(false);
                layout.AddView(_blurView, new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent));

                _numbersRecycler = new MvxRecyclerView(Context, null) { Id = GenerateViewId() };
                _numbersRecycler.HasFixedSize = true;
                _numbersRecycler.VerticalScrollBarEnabled = false;
                _numbersRecycler.HorizontalScrollBarEnabled = false;

                AddView(_numbersRecycler);
                // Margins given to ConstraintSet are in pixels: 18 above the recycler and 25 below
                // it.
                set.Connect(_numbersRecycler.Id, ConstraintSet.Top, ConstraintSet.ParentId, ConstraintSet.Top, 18);
                set.Connect(_numbersRecycler.Id, ConstraintSet.Start, ConstraintSet.ParentId, ConstraintSet.Start, 0);
                set.Connect(_numbersRecycler.Id, ConstraintSet.End, ConstraintSet.ParentId, ConstraintSet.End, 0);
                set.Connect(_numbersRecycler.Id, ConstraintSet.Bottom, ConstraintSet.ParentId, ConstraintSet.Bottom, 25);

                set.ApplyTo(this);

                _layoutChangeListener = new RecyclerViewLayoutChangeListener();
                _layoutChangeListener.OnLayoutChanged += OnRecyclerViewLayoutChanged;
                _numbersRecycler.AddOnLayoutChangeListener(_layoutChangeListener);

                _numbersRecycler.ItemTemplateId = Resource.Layout.StatsItemNoAutofit;
                // The phone layout passes 30 as the last layout-manager argument. The tablet
                // layout passes 40.
                _numbersRecycler.SetLayoutManager(new NumberTilesGridLayoutManager(Context, 2, 4, 30));
                _numbersRecycler.AddItemDecoration(new NumberTilesItemDecoration());
                _source = new ParameterTileListAdapter(BindingContext);

                _numbersRecycler.Adapter = _source;
            }
        }

        private void OnRecyclerViewLayoutChanged(object sender, EventArgs e)
        {
            UpdateTileTitleFontSizes();
        }

        /// <summary>
        /// Fits the longest tile title into the first tile's width. Example: a tile 300 px wide at
        /// density 2 gives 300 − 32 = 268 px available. The longest title is then sized to fit 268
        /// px, with a ceiling of 25 dp (50 px). It returns early if tile 0 is not bound yet. It
        /// also returns if the tile is narrower than 16 dp, as with width 0 before measuring.
        /// </summary>
        private void UpdateTileTitleFontSizes()
        {
            var font = ResourcesCompat.GetFont(Context, Resource.Font.oswald_medium);
            if (!(_numbersRecycler.FindViewHolderForAdapterPosition(0) is ParameterTileViewHolder viewHolder))
            {
                return;
            }

            // Ties in title length are broken by list order, since OrderByDescending is stable.
            var longestTileTitle = CastItemsSource
                .Select(tile => tile.Title)
                .OrderByDescending(title => title.Length)
                .First();
            var desiredWidth = viewHolder.ItemView.Width - (int)Conversions.DpToPx(16, viewHolder.ItemView.Context);
            if (desiredWidth < 0)
            {
                return;
            }

            var fontSize = font.AdjustTextSize(longestTileTitle, desiredWidth, 0, (int)Conversions.DpToPx(25, viewHolder.ItemView.Context));
            // The size is stored statically before it is applied, so holders created later pick it
            // up in InitializeUi.
            ParameterTileViewHolder.TitleFontSize = fontSize;
            viewHolder.SetTitleSize(fontSize);

            // Starts at 1 because tile 0 was handled above. Positions without an attached holder
            // yield null and are skipped.
            for (var i = 1; i < _numbersRecycler.ChildCount; i++)
            {
                viewHolder = _numbersRecycler.FindViewHolderForAdapterPosition(i) as ParameterTileViewHolder;
                viewHolder?.SetTitleSize(fontSize);
            }
        }

        private void SetupTabletView(Context context)
        {
            // The tablet layout has no background image or blur view, so ImagePath only stores its
            // value here.
            BindingContext = (context as MvxActivity).BindingContext as IMvxAndroidBindingContext;

            _numbersRecycler = new MvxRecyclerView(Context, null) { Id = GenerateViewId() };
            _numbersRecycler.VerticalScrollBarEnabled = false;
            _numbersRecycler.HorizontalScrollBarEnabled = false;
            _numbersRecycler.HasFixedSize = true;
            AddView(_numbersRecycler);

            using (var set = new ConstraintSet())
            {
                set.Clone(this);
                set.ConstrainWidth(_numbersRecycler.Id, ViewGroup.LayoutParams.MatchParent);
                set.Connect(_numbersRecycler.Id, ConstraintSet.Bottom, ConstraintSet.ParentId, ConstraintSet.Bottom, 0);
                set.Connect(_numbersRecycler.Id, ConstraintSet.Top, ConstraintSet.ParentId, ConstraintSet.Top, 0);
                set.ConstrainHeight(_numbersRecycler.Id, ConstraintSet.WrapContent);
                // A wrap-content height between top and bottom, with bias 0.5, centres the grid
                // vertically.
                set.SetVerticalBias(_numbersRecycler.Id, 0.5f);
                set.ApplyTo(this);
            }

            _numbersRecycler.ItemTemplateId = Resource.Layout.StatsItemNoAutofit;
            _numbersRecycler.SetLayoutManager(new NumberTilesGridLayoutManager(Context, 2, 4, 40));
            _layoutChangeListener = new RecyclerViewLayoutChangeListener();
            _layoutChangeListener.OnLayoutChanged += OnRecyclerViewLayoutChanged;
            _numbersRecycler.AddOnLayoutChangeListener(_layoutChangeListener);

            _source = new ParameterTileListAdapter(BindingContext);
            _numbersRecycler.Adapter = _source;
        }

        protected override void Dispose(bool disposing)
        {
            // Guards against a second Dispose call, which would otherwise unsubscribe and dispose
            // Java peers again.
            if (_disposed)
            {
                return;
            }

            // Managed teardown runs only when Dispose is called explicitly. The finalizer path
            // only marks the view disposed and calls base.
            if (disposing)
            {
                if (_layoutChangeListener != null)
                {
                    // Unsubscribes first, then removes the listener from the recycler while the
                    // recycler still exists, and only then disposes the recycler.
                    _layoutChangeListener.OnLayoutChanged -= OnRecyclerViewLayoutChanged;
                    _numbersRecycler?.RemoveOnLayoutChangeListener(_layoutChangeListener);
                    _layoutChangeListener.Dispose();
                    _layoutChangeListener = null;
                }

                if (_numbersRecycler != null)
                {
                    _numbersRecycler.Dispose();
                    _numbersRecycler = null;
                }

                _blurView?.Dispose();
                _blurView = null;
                _source?.Dispose();
                _source = null;
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Derives from Java.Lang.Object so Android can hold it as a native layout listener. It
        /// raises a C# event on every layout callback, including passes where the bounds did not
        /// change.
        /// </summary>
        private class RecyclerViewLayoutChangeListener : Java.Lang.Object, View.IOnLayoutChangeListener
        {
            public event EventHandler OnLayoutChanged;

            public void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
            {
                OnLayoutChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
