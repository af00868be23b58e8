/*
 * Custom score cell for one player on one hole. It inflates its own layout and exposes the score,
 * Stableford points, a background shape, and mulligan and extra-shot icons as properties whose
 * setters push values straight into the subviews. The image properties take a name or a count and
 * map it to a drawable id through static switches. When selected, the last player gets a full
 * highlight background and other players get coloured side borders; deselecting restores the
 * default look from ScoreCardCellParams. Without params, selection changes are ignored, so params
 * must be set first.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport.ScoreCard;

namespace SyvaTro.DrivingRangeApp.Droid.Views.CourseReport.Views
{
    public class HoleScoreView : RelativeLayout
    {
        #region fields

        /// <summary>
        /// The colours are converted once per process and shared by every cell.
        /// </summary>
        private static readonly Color _secondaryTextColor = Colors.SecondaryTextColor.ToAndroidColor();
        private static readonly Color _almostBlackColor = Colors.AlmostBlackColor.ToAndroidColor();
        private static readonly Color _veryLightGray = Colors.VeryLightGray.ToAndroidColor();
        private static readonly Color _lightGrayColor = Colors.LightGray.ToAndroidColor();
        private static readonly Color _selectedColumnColor = Colors.SelectedColumnBorderColor.ToAndroidColor();
        private static readonly Color _transparent = Color.Transparent;
        private static readonly Color _selectedColumnBackgroundColor = Colors.SelectedColumnBackgroundColor.ToAndroidColor();

        private View _leftBorder;
        private View _rightBorder;
        /// <summary>
        /// Holds the inflate result, which is this layout itself, so a background set on it also
        /// replaces the selected column colour.
        /// </summary>
        private View _view;
        private View _lastPlayerSelectedBackground;
        private TextView _score;
        private TextView _stableFordPoints;
        private ImageView _mulliganImageView;
        private ImageView _extraShotsImageView;
        private ImageView _scoreBackgroundImageView;
        private string _scoreBackgroundImageName;
        private int _mulligansCount;
        private bool _isScoreBackgroundImageDark;
        private int _extraShotsCount;
        private bool _isSelected;

        #endregion

        /// <summary>
        /// Nullable, so a cell without params ignores selection changes instead of throwing.
        /// </summary>
        public ScoreCardCellParams? ScoreCardCellParams { get; set; }

        /// <summary>
        /// Setting it always restyles, even when the value is unchanged.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                ToggleIsSelectedState(_isSelected);
            }
        }

        public string Score
        {
            get => _score?.Text;
            set => _score.Text = value;
        }

        /// <summary>
        /// Ignores writes until Init has found the points view.
        /// </summary>
        public string StableFortPoints
        {
            get => _stableFordPoints?.Text;
            set
            {
                if (_stableFordPoints == null)
                {
                    return;
                }

                _stableFordPoints.Text = value;
            }
        }

        /// <summary>
        /// The name is stored even if it is unknown, and an unknown name sets resource id 0.
        /// </summary>
        public string ScoreBackgroundImageName
        {
            get => _scoreBackgroundImageName;
            set
            {
                _scoreBackgroundImageName = value;
                _scoreBackgroundImageView?.SetImageResource(GetScoreBackgroundImage(value));
            }
        }
        
        /// <summary>
        /// Dark backgrounds get the secondary text colour, and light ones get the almost-black
        /// colour.
        /// </summary>
        public bool IsScoreBackgroundImageDark
        {
            get => _isScoreBackgroundImageDark;
            set
            {
                _isScoreBackgroundImageDark = value;
                _score?.SetTextColor(_isScoreBackgroundImageDark ? _secondaryTextColor : _almostBlackColor);
            }
        }

        /// <summary>
        /// Counts outside 1 to 3 set resource id 0.
        /// </summary>
        public int MulligansCount
        {
            get => _mulligansCount;
            set
            {
                _mulligansCount = value;
                _mulliganImageView?.SetImageResource(GetMulliganImage(value));
            }
        }
        
        /// <summary>
        /// Counts outside 1 to 4 set resource id 0.
        /// </summary>
        public int ExtraShotsCount
        {
            get => _extraShotsCount;
            set
            {
                _extraShotsCount = value;
                _extraShotsImageView?.SetImageResource(GetExtraShotsImage(value));
            }
        }
        
        /// <summary>
        /// Wraps an existing Java object and skips Init, so every subview field stays null and the
        /// null-guarded setters do nothing.
        /// </summary>
        protected HoleScoreView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public HoleScoreView(Context context) : base(context)
        {
            Init(context);
        }

        public HoleScoreView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public HoleScoreView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context);
        }

        public HoleScoreView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context);
        }

        /// <summary>
        /// Shared by the public constructors. It throws if inflation fails or any subview is
        /// missing, so the rest of the class can rely on the subviews after construction.
        /// </summary>
        private void Init(Context context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var inflater = LayoutInflater.FromContext(context);
            if (inflater is null)
            {
                throw new InvalidOperationException("LayoutInflater is null, cannot inflate view.");
            }

            _view = inflater.Inflate(Resource.Layout.layout_hole_score_view, this, true);
            if (_view is null)
            {
                throw new InvalidOperationException("LayoutInflater is null, cannot inflate view.");
            }

            // Resource.Id.TextView holds the score text.
            _score = _view.FindViewById<TextView>(Resource.Id.TextView);
            _stableFordPoints = _view.FindViewById<TextView>(Resource.Id.StablefordPoints);
            _scoreBackgroundImageView = _view.FindViewById<ImageView>(Resource.Id.HoleScoreCellImage);
            _extraShotsImageView = _view.FindViewById<ImageView>(Resource.Id.ExtraShotView);
            _mulliganImageView = _view.FindViewById<ImageView>(Resource.Id.MulliganView);
            _lastPlayerSelectedBackground = _view.FindViewById(Resource.Id.LastColumnSelectedBackground);
            _leftBorder = _view.FindViewById(Resource.Id.LeftBorder);
            _rightBorder = _view.FindViewById(Resource.Id.RightBorder);

            if (_score is null || _stableFordPoints == null || _lastPlayerSelectedBackground is null ||
                _leftBorder == null || _rightBorder == null || _scoreBackgroundImageView == null ||
                _mulliganImageView == null || _extraShotsImageView == null)
            {
                throw new InvalidOperationException("Any subview of HoleScoreView is null, cannot init the view.");
            }
        }
        
        /// <summary>
        /// Restores the unselected look from the params and undoes both selected styles: it hides
        /// the last-player background and resets the border colours to light gray.
        /// </summary>
        private void UpdateSubviewsVisibility()
        {
            if (!ScoreCardCellParams.HasValue || _leftBorder == null || _rightBorder == null || _stableFordPoints == null || _view == null || _lastPlayerSelectedBackground == null)
            {
                return;
            }

            _leftBorder.Visibility = ScoreCardCellParams.Value.IsSelectable ? ViewStates.Gone : ViewStates.Visible;
            // The right border hides for selectable cells and for the last cell in a set. For
            // example, a non-selectable last cell shows only its left border.
            _rightBorder.Visibility = ScoreCardCellParams.Value.IsSelectable || ScoreCardCellParams.Value.IsLastInSet ? ViewStates.Gone : ViewStates.Visible;
            _stableFordPoints.Visibility = ScoreCardCellParams.Value.IsSelectable ? ViewStates.Visible : ViewStates.Gone;
            // Selectable cells are transparent and show points, while other cells get a very light
            // gray fill and no points. This also clears the selected column background, because
            // _view is this layout.
            _view.SetBackgroundColor(ScoreCardCellParams.Value.IsSelectable ? _transparent : _veryLightGray);
            _lastPlayerSelectedBackground.Visibility = ViewStates.Gone;
            _leftBorder.SetBackgroundColor(_lightGrayColor);
            _rightBorder.SetBackgroundColor(_lightGrayColor);
        }

        /// <summary>
        /// Returns without change when the params or any border view is missing.
        /// </summary>
        private void ToggleIsSelectedState(bool isSelected)
        {
            if (!ScoreCardCellParams.HasValue || _leftBorder == null || _rightBorder == null || _lastPlayerSelectedBackground == null)
            {
                return;
            }

            if (isSelected)
            {
                // The last player shows one highlight background in place of the borders.
                if (ScoreCardCellParams.Value.IsLastPlayer)
                {
                    _leftBorder.Visibility = ViewStates.Gone;
                    _rightBorder.Visibility = ViewStates.Gone;
                    _lastPlayerSelectedBackground.Visibility = ViewStates.Visible;
                }
                else
                {
                    // Other players mark the column with coloured borders on both sides and a
                    // tinted background on this cell.
                    _leftBorder.Visibility = ViewStates.Visible;
                    _leftBorder.SetBackgroundColor(_selectedColumnColor);
                    _rightBorder.Visibility = ViewStates.Visible;
                    _rightBorder.SetBackgroundColor(_selectedColumnColor);
                    this.SetBackgroundColor(_selectedColumnBackgroundColor);
                }
            }
            else
            {
                UpdateSubviewsVisibility();
            }
        }

        /// <summary>
        /// Maps a drawable name to its resource id. Null or unmatched names give 0.
        /// </summary>
        private static int GetScoreBackgroundImage(string value) => value switch
        {
            "ic_score_card_cell_circle" => Resource.Drawable.ic_score_card_cell_circle,
            "ic_score_card_cell_double_circle" => Resource.Drawable.ic_score_card_cell_double_circle,
            "ic_score_card_cell_square" => Resource.Drawable.ic_score_card_cell_square,
            "ic_score_card_cell_double_square" => Resource.Drawable.ic_score_card_cell_double_square,
            _ => default
        };

        /// <summary>
        /// Counts 1 to 3 select a drawable as listed. Any other count, including 0, gives 0.
        /// </summary>
        private static int GetMulliganImage(int mulliganCount) => mulliganCount switch
        {
            1 => Resource.Drawable.ic_mulligan_1,
            2 => Resource.Drawable.ic_mulligan_3,
            3 => Resource.Drawable.ic_mulligan_2,
            _ => default
        };
        
        /// <summary>
        /// Counts 1 to 4 select a drawable as listed. Any other count gives 0.
        /// </summary>
        private static int GetExtraShotsImage(int extraShotsCount) => extraShotsCount switch
        {
            1 => Resource.Drawable.ic_extra_shot_1,
            2 => Resource.Drawable.ic_extra_shot_3,
            3 => Resource.Drawable.ic_extra_shot_2,
            4 => Resource.Drawable.ic_extra_shot_4,
            _ => default
        };
    }
}
