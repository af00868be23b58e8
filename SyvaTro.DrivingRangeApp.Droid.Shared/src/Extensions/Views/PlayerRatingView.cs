/*
 * Shows one player's score tile: a rank badge, name, flag and background colour, plus either a
 * total-points label or a per-round shot counter. Every property setter stores its value and calls
 * SetProperties, which rereads all state and rewrites the inflated layout. IsDouble and
 * UseImagesForShotCounter first call RefreshLayout, because they choose which layout is inflated
 * and whether three image shot views are built. The shot counter is either a row of bullet frames
 * drawn by RefreshRoundsDisplay from ShotsPerRound and ShotsTakenCurrentRound, or the three image
 * views that UpdateShotIndicators fills from the latest group of three scores.
 * ShotsTakenCurrentRound and CurrentRound do not trigger a redraw on their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using MvvmCross.Base;
using MvvmCross.DroidX.RecyclerView;
using SyvaTro.AppCore.Extensions.Device.Color;
using SyvaTro.AppCore.Extensions.EventTimeline;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Adapters.Recycler;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Games;
using Resource = SyvaTro.DrivingRangeApp.Droid.Shared.Resource;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
	public class PlayerRatingView : LinearLayout
	{
		/// <summary>
		/// Default tile colour, converted once per instance from the shared app colour.
		/// </summary>
		private Android.Graphics.Color _backgroundColor = UIHelpers.SystemColorToAndroidColor(Colors.SyvaTroOrange);
		/// <summary>
		/// Number of bullet frames RefreshRoundsDisplay draws; the image counter always has three
		/// views whatever this is.
		/// </summary>
		private int _shotsPerRound = 3;

		/// <summary>
		/// Root of the currently inflated layout; null until RefreshLayout runs with a context, and
		/// SetProperties does nothing while it is null.
		/// </summary>
		private Android.Views.View _view;
		private string _playerId;
		private string _rank;
		private string _totalPoints;
		private string _playerName;
		private bool _showFlag;
		private bool _isDouble;
		private string _gameName;
		private string _scoreUnit;
		private string _shortScoreUnit;
		private List<ScoreItem> _playerScores;
		/// <summary>
		/// The three image shot views in left-to-right order; built only by RefreshLayout in image
		/// mode, and UpdateShotIndicators indexes positions 0 to 2 of it.
		/// </summary>
		private List<View> ShotViews = new List<View>();
		private bool _useImagesForShotCounter;

		public Android.Graphics.Color BackgroundColor
		{
			get => _backgroundColor;
			set
			{
				_backgroundColor = value;
				SetProperties();
			}
		}
		public string PlayerId
		{
			get => _playerId;
			set
			{
				_playerId = value;
				SetProperties();
			}
		}
		public string Rank
		{
			get => _rank;
			set
			{
				_rank = value;
				SetProperties();
			}
		}
		/// <summary>
		/// Setting this does not redraw; the bullets pick it up on the next SetProperties call.
		/// </summary>
		public int ShotsTakenCurrentRound { get; set; }
		public int ShotsPerRound
		{
			get => _shotsPerRound;
			set
			{
				_shotsPerRound = value;
				SetProperties();
			}
		}
		public string TotalPoints
		{
			get => _totalPoints;
			set
			{
				_totalPoints = value;
				SetProperties();
			}
		}
		public string PlayerName
		{
			get => _playerName;
			set
			{
				_playerName = value;
				SetProperties();
			}
		}
		public bool ShowFlag
		{
			get => _showFlag;
			set
			{
				_showFlag = value;
				SetProperties();
			}
		}
		public bool IsDouble
		{
			get => _isDouble;
			set
			{
				_isDouble = value;
				// The layout must be reinflated for the new tile shape before data is written, so
				// RefreshLayout runs before SetProperties.
				RefreshLayout(Context);
				SetProperties();
			}
		}
		public string GameName
		{
			get => _gameName;
			set
			{
				_gameName = value;
				SetProperties();
			}
		}
		public string ScoreUnit
		{
			get => _scoreUnit;
			set
			{
				_scoreUnit = value;
				SetProperties();
			}
		}
		public string ScoreShortUnit
		{
			get => _shortScoreUnit;
			set
			{
				_shortScoreUnit = value;
				SetProperties();
			}
		}
		public List<ScoreItem> PlayerScores
		{
			// The getter never returns null: a missing or null-assigned list is replaced by a new
			// empty one on read.
			get => _playerScores ?? (_playerScores = new List<ScoreItem>());
			set
			{
				_playerScores = value;
				SetProperties();
			}
		}
		public bool UseImagesForShotCounter
		{
			get => _useImagesForShotCounter;
			set
			{
				_useImagesForShotCounter = value;
				RefreshLayout(Context);
				SetProperties();
			}
		}
		/// <summary>
		/// Setting this does not redraw; SetProperties passes it to UpdateShotIndicators only for a
		/// double tile in image mode.
		/// </summary>
		public int CurrentRound { get; set; }

		/// <summary>
		/// Java-side constructor: nothing is inflated, so _view stays null and setters only store
		/// values until IsDouble or UseImagesForShotCounter triggers RefreshLayout.
		/// </summary>
		protected PlayerRatingView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public PlayerRatingView(Context context, bool isDouble = false, bool useImagesForShotCounter = false) : base(context)
		{
			// Backing fields are set directly so no redraw happens before a layout exists;
			// SetProperties is not called, so the tile shows the layout's defaults until a
			// property is set.
			_isDouble = isDouble;
			_useImagesForShotCounter = useImagesForShotCounter;
			RefreshLayout(context);
		}

		private void RefreshLayout(Context context)
		{
			// Without a context the previous layout, if any, is kept.
			if (context == null)
				return;
			var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			// Inflated against this view without attaching, so the child gets LinearLayout layout
			// params; the old content is then removed so only one layout is ever a child.
			_view = inflater.Inflate(_isDouble ? Resource.Layout.PlayerRatingDoubleView : Resource.Layout.PlayerRatingView, this, false);
			RemoveAllViews();
			AddView(_view);

			var roundsLayout = _view.FindViewById<LinearLayout>(Resource.Id.llRounds);
			// Placeholder children of the rounds row are cleared; in bullet mode
			// RefreshRoundsDisplay fills it later.
			roundsLayout.RemoveAllViews();

			if (_useImagesForShotCounter)
			{
				// 4 dp in pixels, truncated: at density 2.625 this is (int)10.5 = 10.
				var dp4Margin = (int)(4.0f * context.Resources.DisplayMetrics.Density);
				var shotView1 = GetShotCounterItemInstance();
				// The cast holds because each item was inflated against this LinearLayout; the
				// third view gets no right margin, so only the gaps between items are spaced.
				var shotViewLayoutParams1 = (LayoutParams) shotView1.LayoutParameters;
				shotViewLayoutParams1.RightMargin = dp4Margin;
				shotView1.LayoutParameters = shotViewLayoutParams1;
				roundsLayout.AddView(shotView1);
				var shotView2 = GetShotCounterItemInstance();
				var shotViewLayoutParams2 = (LayoutParams) shotView2.LayoutParameters;
				shotViewLayoutParams2.RightMargin = dp4Margin;
				shotView2.LayoutParameters = shotViewLayoutParams2;
				roundsLayout.AddView(shotView2);
				var shotView3 = GetShotCounterItemInstance();
				roundsLayout.AddView(shotView3);
				// Replaces any earlier list, so views from a previous inflation stop being
				// updated.
				ShotViews = new List<View>() {shotView1, shotView2, shotView3};
			}
		}

		/// <summary>
		/// Rewrites every field of the inflated layout from current state; runs on each property
		/// change and does nothing before a layout exists.
		/// </summary>
		public void SetProperties()
		{
			if (_view != null) {
				var typeface = TypefaceHelper.TitleFont(Context.Assets);
				var rankLayout = _view.FindViewById<FrameLayout>(Resource.Id.flRank);
				// A null or empty rank hides the badge.
				if (!string.IsNullOrEmpty(Rank)) {
					rankLayout.Visibility = ViewStates.Visible;
					var textView = _view.FindViewById<TextView>(Resource.Id.tvRank);
					textView.Text = Rank;
					textView.Typeface = typeface;
				}
				else {
					rankLayout.Visibility = ViewStates.Gone;
				}

				_view.FindViewById<TextView>(Resource.Id.tvPlayerName).Text = PlayerName;
				_view.FindViewById<RoundedCornersView>(Resource.Id.rcvBackground).BackgroundColor = BackgroundColor;
				_view.FindViewById<ImageView>(Resource.Id.ivFlag).Visibility = ShowFlag ? ViewStates.Visible : ViewStates.Gone;

				var roundsLayout = _view.FindViewById<LinearLayout>(Resource.Id.llRounds);
				// Single tile: a non-empty TotalPoints replaces the rounds row; otherwise the row
				// is shown and, in bullet mode, rebuilt. In image mode the shot views are not
				// touched here.
				if (!_isDouble) {
					var tvPoints = _view.FindViewById<TextView>(Resource.Id.tvPoints);
					if (!string.IsNullOrEmpty(TotalPoints)) {
						tvPoints.Text = TotalPoints;
						tvPoints.Typeface = typeface;
						tvPoints.Visibility = ViewStates.Visible;
						roundsLayout.Visibility = ViewStates.Gone;
					}
					else {
						tvPoints.Visibility = ViewStates.Gone;
						roundsLayout.Visibility = ViewStates.Visible;
						if (!_useImagesForShotCounter) {
							RefreshRoundsDisplay();
						}
					}

					// With a null short unit the label keeps whatever text and visibility it had;
					// once set, it is hidden whenever the flag is shown.
					if (ScoreShortUnit != null) {
						var tvScoreUnit = _view.FindViewById<TextView>(Resource.Id.tvScoreUnit);
						tvScoreUnit.Text = ScoreShortUnit;
						tvScoreUnit.Typeface = typeface;
						tvScoreUnit.Visibility = ShowFlag ? ViewStates.Gone : ViewStates.Visible;
					}
				}
				else {
					// Double tile: the rounds row is always visible and takes the tile colour
					// through the bottom-rounded drawable.
					roundsLayout.Visibility = ViewStates.Visible;
					roundsLayout.SetBackgroundColorToDrawable(Context, Resource.Drawable.shape_rounded_corners_bottom_5dp, Resource.Id.roundedcornersframebottom, BackgroundColor);
					var tvTotalPoints = _view.FindViewById<TextView>(Resource.Id.tvTotalPoints);
					// Null points become an empty label instead of hiding it.
					tvTotalPoints.Text = TotalPoints ?? string.Empty;
					tvTotalPoints.Typeface = typeface;
					if (ScoreShortUnit != null) {
						var tvScoreUnit = _view.FindViewById<TextView>(Resource.Id.tvScoreUnit);
						tvScoreUnit.Text = ScoreShortUnit;
						tvScoreUnit.Typeface = typeface;
						tvScoreUnit.Visibility = ShowFlag ? ViewStates.Gone : ViewStates.Visible;
					}
					if (!_useImagesForShotCounter) {
						RefreshRoundsDisplay();
					} else if (_useImagesForShotCounter) {
						UpdateShotIndicators(PlayerScores, CurrentRound, GameName);
					}
				}		
			}
		}

		/// <summary>
		/// Groups consecutive items by index into chunks of three: 7 items become [0,1,2], [3,4,5],
		/// [6]; an empty list gives an empty result.
		/// </summary>
		public static List<List<T>> Split<T>(List<T> source)
		{
			return source
				.Select((x, i) => (i, x))
				.GroupBy(x => x.i / 3)
				.Select(x => x.Select(v => v.x).ToList())
				.ToList();
		}

		/// <summary>
		/// Fills the three image shot views from the last chunk of three scores; it relies on
		/// ShotViews, which exists only in image mode.
		/// </summary>
		public void UpdateShotIndicators(List<ScoreItem> playerScores, int currentRoundNumber, string gameType) {
			if (!_useImagesForShotCounter) {
				return;
			}

			if (!playerScores.Any()) {
				ResetShotViews();
				return;
			}
			
			// Example: 5 scores split into [s0,s1,s2] and [s3,s4]; with round 2 the views show s3,
			// s4 and a reset ball, with round 3 all three are reset because that round has no
			// scores yet.
			var rounds = Split(playerScores);
			var lastRound = rounds.Last();
			// Only a higher round number is tested; a lower number still shows the last chunk.
			if (currentRoundNumber > rounds.Count) {
				// Round not started yet, so reset all views
				ResetShotViews();
				return;
			}
			var roundCount = lastRound.Count;
			
			// Views beyond the number of scores in the chunk go back to the ball icon.
			for (var i = 0; i < 3; i++) {
				var shotView = ShotViews[i];
				if (i < roundCount)
				{
					var score = lastRound[i].Value;
					var shotViewLinearLayout = shotView.FindViewById<LinearLayout>(Resource.Id.shotViewLinearLayout);
					var shotViewNumberView = shotView.FindViewById<LinearLayout>(Resource.Id.shotViewNumberView);
					var shotViewNumberViewNumberText = shotView.FindViewById<TextView>(Resource.Id.shotViewNumberViewNumberText);
					var shotViewNumberViewUnitText = shotView.FindViewById<TextView>(Resource.Id.shotViewNumberViewUnitText);
					var shotViewImage = shotView.FindViewById<ImageView>(Resource.Id.shotViewImage);
					// Filled views switch to the shot background first; for a game id other than
					// the three below only the background changes.
					shotViewLinearLayout.Background =  AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.shape_rounded_shot_view);
					if (gameType == ActivityTypeId.TypeIdWithRevision("urn:syvatro:dr:bulls-eye:") ||
					    gameType == ActivityTypeId.TypeIdWithRevision("urn:syvatro:dr:hit-it:")) {
						shotViewNumberView.Visibility = ViewStates.Visible;
						shotViewNumberViewNumberText.Text = score.ToString();
						// The unit is title-cased with the current culture's rules; a null unit
						// gives an empty label.
						shotViewNumberViewUnitText.Text = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(ScoreUnit ?? string.Empty);
						shotViewImage.Visibility = ViewStates.Gone;
					} else if (gameType == ActivityTypeId.TypeIdWithRevision("urn:syvatro:dr:capture-the-flag:")) {
						// A zero or negative score shows the missed flag, or the improved icon
						// when the item updates an earlier score; a positive score shows the
						// captured flag.
						var missedDrawableResource = lastRound[i].UpdateOfPreviousScore ? ResourceHelper.GetDrawableValue("ic_counter_flag_improved") : ResourceHelper.GetDrawableValue("ic_counter_missed_flag");
						shotViewNumberView.Visibility = ViewStates.Gone;
						shotViewImage.Background = score > 0 ? Context.GetDrawable(ResourceHelper.GetDrawableValue("ic_counter_flag_captured")) : Context.GetDrawable(missedDrawableResource);
					}
				}
				else {
					ResetShotView(shotView);
				}
			}
		}

		/// <summary>
		/// Returns one shot view to its empty look: number block hidden, ball icon shown on the
		/// default background.
		/// </summary>
		private void ResetShotView(View v) {
			var lytShotView = v.FindViewById<LinearLayout>(Resource.Id.shotViewLinearLayout);
			var lytShotNumberView = v.FindViewById<LinearLayout>(Resource.Id.shotViewNumberView);
			lytShotNumberView.SetTestIdentifier("Game_SmallScoreCardNumberId");
			var ivShotView = v.FindViewById<ImageView>(Resource.Id.shotViewImage);
			if (lytShotNumberView != null) {
				lytShotNumberView.Visibility = ViewStates.Gone;
			}

			if (ivShotView != null)
			{
				ivShotView.Visibility = ViewStates.Visible;
				lytShotView.Background = AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.shape_rounded_shot_view_default);
				ivShotView.Background = Context.GetDrawable(ResourceHelper.GetDrawableValue("ic_counter_ball"));
			}
		}

		public void ResetShotViews() {
			// In bullet mode ShotViews is not maintained, so nothing is reset.
			if (!_useImagesForShotCounter) {
				return;
			}
			foreach (var shotView in ShotViews) {
				ResetShotView(shotView);
			}
		}

		private View GetShotCounterItemInstance()
		{
			// Builds one image shot view that starts as a ball; the double variant uses larger
			// text, 32 and 14 against 24 and 10.
			var view = ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(_isDouble ? Resource.Layout.ShotViewDouble : Resource.Layout.ShotView, this, false);
			
			var ivBall = view.FindViewById<ImageView>(Resource.Id.shotViewImage);
			ivBall.Visibility = ViewStates.Visible;
			ivBall.Background = Context.GetDrawable(ResourceHelper.GetDrawableValue("ic_counter_ball"));
			
			var tvScore = view.FindViewById<TextView>(Resource.Id.shotViewNumberViewNumberText);
			// Test identifiers let UI tests find the score and unit labels.
			tvScore.SetTestIdentifier("Game_SmallScoreCardNumberId");
			var tvUnit = view.FindViewById<TextView>(Resource.Id.shotViewNumberViewUnitText);
			tvUnit.SetTestIdentifier("Game_SmallScoreCardUnitId");

			tvScore.Typeface = TypefaceHelper.TitleFont(Context.Assets);
			tvUnit.Typeface = TypefaceHelper.Regular(Context.Assets);

			tvScore.TextSize = _isDouble ? 32 : 24;
			tvUnit.TextSize = _isDouble ? 14 : 10;

			tvScore.SetTextColor(Colors.GameTileTitleTextColor.ToAndroidColor());
			tvUnit.SetTextColor(Colors.GameTileTitleTextColor.ToAndroidColor());
			
			return view;
		}

		/// <summary>
		/// Rebuilds the bullet row: ShotsPerRound frames with the first ShotsTakenCurrentRound
		/// active, so 3 per round and 2 taken give active, active, inactive. Zero or negative
		/// ShotsPerRound leaves the row empty.
		/// </summary>
		private void RefreshRoundsDisplay()
		{
			if (_view != null) {
				var llRounds = _view.FindViewById<LinearLayout>(Resource.Id.llRounds);
				llRounds.RemoveAllViews();

				for (var i = 1; i <= ShotsPerRound; i++) {
					var frame = CreateRoundItem(i <= ShotsTakenCurrentRound);
					llRounds.AddView(frame);
				}
			}
		}

		private FrameLayout CreateRoundItem(bool active, int diameter = 16, int margin = 8)
		{
			var frame = new FrameLayout(Context) {
				Background = AndroidX.Core.Content.ContextCompat.GetDrawable(Context, active ? Resource.Drawable.ic_game_bullet_active : Resource.Drawable.ic_game_bullet_inactive)
			};

			// dp to px with rounding: at density 1.5 the 16 dp diameter gives (int)24.5 = 24 px
			// and the 8 dp margin 12 px; only the left margin is set, so the first frame is
			// indented too.
			var layoutParams = new LinearLayout.LayoutParams((int)(diameter * Context.Resources.DisplayMetrics.Density + 0.5f), (int)(diameter * Context.Resources.DisplayMetrics.Density + 0.5f));
			layoutParams.SetMargins((int)(margin * Context.Resources.DisplayMetrics.Density + 0.5f), 0, 0, 0);
			frame.LayoutParameters = layoutParams;
			return frame;
		}
	}
}
