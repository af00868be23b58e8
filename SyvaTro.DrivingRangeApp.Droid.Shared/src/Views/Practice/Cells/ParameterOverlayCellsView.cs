/*
 * Shows two parameter cells, left and right, overlaid on the practice screen, each with a value, a
 * short title and a unit. The view model's ParameterTiles list is bound to this fragment's own
 * ParameterTiles property. Its setter pushes the first two tiles into the cells and recomputes
 * text sizes from the screen size. A tap on either cell runs one shared command with index 0 or 1.
 * Each cell's alpha and title color follow view model flags through converters. Text sizes are
 * fitted by writing a widest sample string into a view, shrinking it to a pixel width, and then
 * restoring the real text.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.ViewModels.Practice;
using AndroidX.Fragment.App;
using SyvaTro.DrivingRangeApp.Droid.Shared.Converters;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Numbers;
using System.Linq;
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using AndroidX.CoordinatorLayout.Widget;
using SyvaTro.DrivingRangeApp.Constants;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Plugin.Color.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Cells
{
    public class ParameterOverlayCellsView : MvxFragment<ParameterOverlayCellsViewModel>, IMvxOverridePresentationAttribute
    {
        #region Member Variables

        /// <summary>
        /// This holds the bound tile list. Only the first two entries fill the cells, but title
        /// sizing scans every entry.
        /// </summary>
        private List<ParameterTile> _parameterTiles;
        private ParameterTile _leftParameterTile;
        private ParameterTile _rightParameterTile;

        public View _leftParameter;
        private TextView _leftParameterValue;
        private TextView _leftParameterTitle;
        private TextView _leftParameterUnit;

        public View _rightParameter;
        private TextView _rightParameterValue;
        private TextView _rightParameterTitle;
        private TextView _rightParameterUnit;

        /// <summary>
        /// These are pixel limits set by UpdateTileFontSizes and read when fitting title and value
        /// text.
        /// </summary>
        private int _maxTitleWidth;
        private int _maxValueWidth;
        /// <summary>
        /// Titles are fitted only once per fragment instance. Values are refitted every time the
        /// tiles change.
        /// </summary>
        private bool _hasUpdatedTitleFontSize = false;
        private Typeface _titleFont;
        #endregion

        #region Constructors

        #endregion

        #region Overrides - Fragment

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // InitializeUI runs first because applying the binding set can push the tile list
            // straight into the setter, which writes into these text views.
            var view = this.BindingInflate(Droid.Shared.Resource.Layout.ParameterTileAsOverlayView, container, false);
            this.InitializeUI(view);
            this.InitializeBindings();
            return view;
        }

        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<ParameterOverlayCellsView, ParameterOverlayCellsViewModel>();
            // Bind with no view targets the fragment itself, so the list lands in the
            // ParameterTiles property below.
            set.Bind().For(v => v.ParameterTiles).To(vm => vm.ParameterTiles);

            // Both cells share one command; the parameter 0 or 1 tells it which cell was tapped.
            set.Bind(_leftParameter).For(v => v.BindClick()).To(vm => vm.ParameterTileOverlayCellClickCommand).CommandParameter(0);
            set.Bind(_leftParameter).For(v => v.Alpha).To(vm => vm.IsLeftParamaterSelected).WithConversion<SelectedParameterAlphaConverter>();
            set.Bind(_leftParameterTitle).For(v => v.BindTextColor()).To(vm => vm.Normalized).WithConversion<NormalizedToOverlayTextColorConverter>();

            set.Bind(_rightParameter).For(v => v.BindClick()).To(vm => vm.ParameterTileOverlayCellClickCommand).CommandParameter(1);
            set.Bind(_rightParameter).For(v => v.Alpha).To(vm => vm.IsRightParamaterSelected).WithConversion<SelectedParameterAlphaConverter>();
            set.Bind(_rightParameterTitle).For(v => v.BindTextColor()).To(vm => vm.Normalized).WithConversion<NormalizedToOverlayTextColorConverter>();
            set.Apply();
        }

        #endregion

        #region Overrides - MvxFragment

        /// <summary>
        /// MvvmCross calls this in place of class attributes. It places the fragment in
        /// flParameterOverlayCellsView and keeps it off the back stack.
        /// </summary>
        public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            return new MvxFragmentPresentationAttribute()
            {
                FragmentContentId = Resource.Id.flParameterOverlayCellsView,
                AddToBackStack = false
            };
        }

        #endregion


        #region Properties

        public List<ParameterTile> ParameterTiles
        {
            get => _parameterTiles;
            // Indexes 0 and 1 are read directly, so a list with fewer than two tiles throws here.
            // Both cells are filled before sizing, because UpdateValueFontSize reads both tiles
            // and both views' current text.
            set
            {
                _parameterTiles = value;
                LeftParameterTile = _parameterTiles[0];
                RightParameterTile = _parameterTiles[1];
                UpdateTileOverlayTextSizes();
            }
        }

        public ParameterTile LeftParameterTile
        {
            get => _leftParameterTile;
            set
            {
                _leftParameterTile = value;
                // This only sets the text; sizes are recomputed only by the ParameterTiles setter.
                SetParameterTileValues(_leftParameterTile, _leftParameterValue, _leftParameterTitle, _leftParameterUnit);
            }
        }

        public ParameterTile RightParameterTile
        {
            get => _rightParameterTile;
            set
            {
                _rightParameterTile = value;
                SetParameterTileValues(_rightParameterTile, _rightParameterValue, _rightParameterTitle, _rightParameterUnit);
            }
        }

        #endregion

        #region Private Methods

        private void InitializeUI(View view)
        {
            _titleFont = TypefaceHelper.TitleFont(Context.Assets);

            _leftParameter = view.FindViewById(Droid.Shared.Resource.Id.leftParameterCell);
            // Both cells use the same child ids. Searching inside each cell's root is what
            // separates the left views from the right ones.
            _leftParameterValue = _leftParameter.FindViewById<TextView>(Droid.Shared.Resource.Id.parameterTileAsOverlayCellValue);
            _leftParameterTitle = _leftParameter.FindViewById<TextView>(Droid.Shared.Resource.Id.parameterTileAsOverlayCellTitle);
            _leftParameterUnit = _leftParameter.FindViewById<TextView>(Droid.Shared.Resource.Id.parameterTileAsOverlayCellUnit);
            SetupParameterTileCell(_leftParameterValue, _leftParameterTitle, _leftParameterUnit);


            _rightParameter = view.FindViewById(Droid.Shared.Resource.Id.rightParameterCell);
            _rightParameterValue = _rightParameter.FindViewById<TextView>(Droid.Shared.Resource.Id.parameterTileAsOverlayCellValue);
            _rightParameterTitle = _rightParameter.FindViewById<TextView>(Droid.Shared.Resource.Id.parameterTileAsOverlayCellTitle);
            _rightParameterUnit = _rightParameter.FindViewById<TextView>(Droid.Shared.Resource.Id.parameterTileAsOverlayCellUnit);
            SetupParameterTileCell(_rightParameterValue, _rightParameterTitle, _rightParameterUnit);
        }

        private void SetupParameterTileCell(TextView tvValue, TextView tvTitle, TextView tvUnit)
        {
            tvTitle.Typeface = _titleFont;
            tvUnit.Typeface = _titleFont;

            tvValue.SetTextColor(Colors.ParameterViewValueTextColor.ToAndroidColor());
            // Every cell gets the same three test identifiers, so the left and right cells cannot
            // be told apart by them.
            tvValue.SetTestIdentifier("Parameter_ValueId");

            tvTitle.SetTextColor(Colors.ParameterViewTitleTextColor.ToAndroidColor());
            tvTitle.SetTestIdentifier("Parameter_TitleId");

            tvUnit.SetTextColor(Colors.ParameterViewUnitTextColor.ToAndroidColor());
            tvUnit.SetTestIdentifier("Parameter_UnitId");
        }

        private void SetParameterTileValues(ParameterTile parameterTile, TextView tvValue, TextView tvTitle, TextView tvUnit)
        {
            tvValue.Text = parameterTile.ShownValue;
            tvTitle.Text = parameterTile.TitleShort;
            tvUnit.Text = parameterTile.Unit;
        }

        private void UpdateTileOverlayTextSizes()
        {
            var displayMetrics = Resources.DisplayMetrics;

            //Calculate relaitve height of cell
            var heightFactor = displayMetrics.HeightPixels / (float)displayMetrics.WidthPixels >= 2 ? 0.48f : 0.6f;
            var viewWidthPixel = (displayMetrics.WidthPixels - 20);
            // Example at 1080×2340 px: the ratio is 2.17, so heightFactor is 0.48. viewWidthPixel
            // is 1060, and integer halving gives 530. Height is (int)(530×0.48)−36 = 254−36 = 218.
            var viewMaxHeight = (int)((viewWidthPixel / 2) * heightFactor) - 36;

            //Calculate relaitve width of cell
            var viewMaxWidth = (int)((viewWidthPixel / 2) * 0.3f) - 4;

            // viewMaxHeight is passed as the value width limit and viewMaxWidth as the title width
            // limit, so the example gives value 218 and title 155.
            UpdateTileFontSizes(viewMaxHeight, viewMaxWidth);
        }

        private bool IsNumericOnly(string text)
        {
            // This returns true for any text decimal.TryParse accepts in the current culture; the
            // parsed number is discarded.
            return decimal.TryParse(text, out var _);
        }
        #endregion

        #region Public methods
        public void UpdateTileFontSizes(int valueWidth, int titleWidth)
        {
            _maxValueWidth = valueWidth;
            _maxTitleWidth = titleWidth;
            if (!_hasUpdatedTitleFontSize)
            {
                this.UpdateTileFontSize();
                _hasUpdatedTitleFontSize = true;
            }

            UpdateValueFontSize();
        }

        private void UpdateTileFontSize()
        {
            //Skip the complexity of finding the widest load time title for Japanese
            var maxTitleTextSource = ViewModel.LanguageSetToJapanese ? "トータル" : _parameterTiles.Select(t => t.TitleShort).OrderByDescending(v => v.Length).First();

            //Update the tile title if the title size doesn't fit into the view
            var titleShortText = _leftParameterTitle.Text;
            // The sample is swapped in, fitted, then swapped out again. Both titles therefore get
            // one size sized for the widest title, whatever text they show now.
            _leftParameterTitle.Text = maxTitleTextSource;
            _leftParameterTitle.AdjustTextSize(_maxTitleWidth);
            _leftParameterTitle.Text = titleShortText;

            //Update the tile title if the title size doesn't fit into the view
            titleShortText = _rightParameterTitle.Text;
            _rightParameterTitle.Text = maxTitleTextSource;
            _rightParameterTitle.AdjustTextSize(_maxTitleWidth);
            _rightParameterTitle.Text = titleShortText;
        }

        private void UpdateValueFontSize()
        {
            string maxTileTextSource;
            // If both shown values are at most two characters, for example "12" and "7", the
            // three-character sample "999" is used instead.
            if (_leftParameterTile.ShownValue.Length <= 2 && _rightParameterTile.ShownValue.Length <= 2)
                maxTileTextSource = "999";
            else
            {
                // The longer of the first two values wins. On equal length, false sorts before
                // true, so non-numeric text beats numeric text once apostrophes are removed. For
                // example, "ABCD" beats "1'23", since "123" is numeric. After that, a value
                // without an apostrophe comes before one with an apostrophe.
                maxTileTextSource = _parameterTiles.Take(2).Select(t => t.ShownValue).OrderByDescending(v => v.Length)
                    .ThenBy(v => IsNumericOnly(v.Replace("'", "")))
                    .ThenBy(v => v.Contains("'"))
                    .First();
            }

            //Update the tile value if the value size doesn't fit into the view
            var tileValueText = _leftParameterValue.Text;
            // The same swap, fit and restore gives both value views one size sized for the chosen
            // sample.
            _leftParameterValue.Text = maxTileTextSource;
            _leftParameterValue.AdjustTextSize(_maxValueWidth);
            _leftParameterValue.Text = tileValueText;

            //Update the tile value if the value size doesn't fit into the view
            tileValueText = _rightParameterValue.Text;
            _rightParameterValue.Text = maxTileTextSource;
            _rightParameterValue.AdjustTextSize(_maxValueWidth);
            _rightParameterValue.Text = tileValueText;
        }
        #endregion
    }
}
