/*
 * Drives the Hit It game screen on top of the shared game base view. It adds a distance counter
 * with its unit and a hit-it prompt, sizes the prompt's font once on phones, and fills a Hit It
 * scorecard. Timeline events from the base class switch between the prompt and the counter: a
 * trajectory update shows the counter with the live distance, a new player's turn brings the
 * prompt back, and the end of that turn resets the counter to 0. In the all-participants and TV
 * renderings, the counter, unit and prompt stay fully transparent.
 */
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Airbnb.Lottie;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Services;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.Games.TimelineEvents;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using static SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.TextViewExtensions;
using Strings = SyvaTro.DrivingRangeApp.Resources.Strings;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games.Game
{
	public class HitItGameView : GameBaseView<HitItGameViewModel>
    {
        #region Private members

        TextView _hitItLabel;
        LottieAnimationView _lavAnimationHitIt;
        TextView _tvCounterLabel;
        TextView _tvMetricLabel;
        TextView _tvDistanceInfo;
        TextView _tvDistanceInfoUnit;
        TextView _tvPoints;
        // Adjustments for the size of counter. (Max counter height, max counter message width)
        int _maxCounterHeight;
        int _maxCounterMessageWidth;
        bool _hasUpdatedCounterMessageFontSize;

        #endregion

        #region Protected methods

        /// <summary>
        /// Base setup runs before the Hit It views are looked up. The inherited layout fields used
        /// below are checked for null rather than assumed.
        /// </summary>
        protected override void InitializeUi(View view)
        {
            base.InitializeUi(view);

            _tvCounterLabel = view.FindViewById<TextView>(Resource.Id.tvCounterLabel);
            _tvCounterLabel.SetTestIdentifier("GameDistanceCounter_ValueId");

            _tvMetricLabel = view.FindViewById<TextView>(Resource.Id.tvMetricLabel);
            _tvMetricLabel.SetTestIdentifier("GameDistanceCounter_UnitId");

            _hitItLabel = view.FindViewById<TextView>(Resource.Id.tvHitItMessage);
            _hitItLabel.SetTestIdentifier("GameDistanceCounter_HitItTextId");

            _lavAnimationHitIt = view.FindViewById<LottieAnimationView>(Resource.Id.lavAnimationHitIt);

            // Visibility reads ViewModel.SelectedViewType, so ViewModel must already be set when
            // InitializeUi runs.
            InitializeGameCounters();
            SetGameCountersContainerVisibility();

            // We dont need those in this game session.
            if (clTargetOverViewHeader != null)
                clTargetOverViewHeader.Visibility = ViewStates.Gone;

	        if (llGameInfoLayout != null)
	        {
		        // The cast requires the info layout's parent to be a FrameLayout. SetMargins takes
		        // pixel values, so these margins are raw pixels.
		        var layoutParams = (FrameLayout.LayoutParams) llGameInfoLayout.LayoutParameters;
		        layoutParams.Gravity = GravityFlags.Center;
		        layoutParams.SetMargins(16, 8, 16, 120);
	        }
		}

        protected override void SetupBindings(MvxFluentBindingDescriptionSet<GameBaseView<HitItGameViewModel>, HitItGameViewModel> set)
        {
            base.SetupBindings(set);

            // Keeps the unit next to the counter in step with the view model's short distance
            // unit, such as metres or yards.
            set.Bind(_tvMetricLabel).For(v => v.Text).To(vm => vm.CurrentDistanceShortUnit);
        }

        /// <summary>
        /// Alpha is independent of Visibility, so the timeline handlers that toggle Visibility
        /// cannot make these views appear in the two transparent modes.
        /// </summary>
        void SetGameCountersContainerVisibility()
        {
            if (ViewModel.SelectedViewType == GameRenderingType.AllParticipantsInOneTurn || ViewModel.SelectedViewType == GameRenderingType.TvMode)
            {
                _tvCounterLabel.Alpha = 0;
                _tvMetricLabel.Alpha = 0;
                _hitItLabel.Alpha = 0;
            }
            else
            {
                _tvCounterLabel.Alpha = 1;
                _tvMetricLabel.Alpha = 1;
                _hitItLabel.Alpha = 1;
            }
        }

        void InitializeGameCounters()
        {
	        DisplayMetrics displayMetrics = Resources.DisplayMetrics;

            // Limits are a quarter of the screen height and 80% of the screen width. On a
            // 1080x1920 screen, that gives 480 px high and 864 px wide.
            _maxCounterHeight = (int)(displayMetrics.HeightPixels * 0.25f);
            _maxCounterMessageWidth = (int)(displayMetrics.WidthPixels * 0.8f);
            _hitItLabel.Text = Strings.GamesHitItDistanceCounterMessage;

            // Only calculate for phones as we currently doesnt return the correct size on tablets.
            if (IsPhone)
            {
                _hitItLabel.LayoutChange += CalculateAndUpdateCounterFontSize;
            }
        }

        void CalculateAndUpdateCounterFontSize(object sender, System.EventArgs e)
        {
            // Waits for a layout pass in which the label has a nonzero width, then fits the text
            // once. With the 1080x1920 example, the text is fitted into 844 by 480 px, and the
            // handler detaches itself.
            if (_hitItLabel.Width > 0 && !_hasUpdatedCounterMessageFontSize)
            {
                _hasUpdatedCounterMessageFontSize = true;
                // Remove 20 from the with to make some margin for the text and container.
                _hitItLabel.AdjustTextSize(_maxCounterMessageWidth - 20, _maxCounterHeight);

                _hitItLabel.LayoutChange -= CalculateAndUpdateCounterFontSize;
            }
        }

        protected override void OnViewTypeSelected()
        {
            base.OnViewTypeSelected();

            // Make sure the counters are show/hide in games mode and tv mode.
            SetGameCountersContainerVisibility();
        }

        /// <summary>
        /// Hides the base points animation, fills the Hit It fields, shows the scorecard container,
        /// and then plays the Hit It animation.
        /// </summary>
        protected override void ShowScoreCard(ScoreCardTimelineEvent scEvent)
        {
            base.ShowScoreCard(scEvent);

	        LavAnimationPoints.Visibility = ViewStates.Gone;

	        PrepareScorePopup(scEvent);
	        ScorecardContainer.Visibility = ViewStates.Visible;

            _lavAnimationHitIt.PlayAnimation();
        }

        /// <summary>
        /// Inflates the Hit It scorecard layout into the stub. The three text fields found here
        /// must exist before PrepareScorePopup writes to them.
        /// </summary>
        protected override void InitializeScorecardContentUi(ViewStub onViewStub)
        {
            if (onViewStub is null)
            {
                return;
            }

            onViewStub.LayoutResource = Resource.Layout.ScorecardContent_HitIt;
            ScorecardContent = onViewStub.Inflate();

            Typeface titleFont = TypefaceHelper.TitleFont(Context.Assets);

            _tvPoints = ScorecardContent.FindViewById<TextView>(Resource.Id.tvPoints);
            _tvPoints.Typeface = titleFont;

            _tvDistanceInfo = ScorecardContent.FindViewById<TextView>(Resource.Id.tvDistanceInfo);
            _tvDistanceInfo.Typeface = titleFont;

            _tvDistanceInfoUnit = ScorecardContent.FindViewById<TextView>(Resource.Id.tvDistanceInfoUnit);
            _tvDistanceInfoUnit.Typeface = titleFont;
        }

        
        /// <summary>
        /// ScorecardContent must already be inflated by InitializeScorecardContentUi, since
        /// tvYourNew and the cached fields are read from it.
        /// </summary>
        protected override void PrepareScorePopup(ScoreCardTimelineEvent scEvent)
        {
            base.PrepareScorePopup(scEvent);

            TextView tvYourNew = ScorecardContent.FindViewById<TextView>(Resource.Id.tvYourNew);
            tvYourNew.Typeface = TypefaceHelper.TitleFont(Context.Assets);
            tvYourNew.Text = Strings.CTF_Great;

            // Show the score
			_tvDistanceInfo.Text = scEvent.FormattedScore.ToString();
			// Show the selected distance unit based on the player settings - i.e. meter/yard
			_tvDistanceInfoUnit.Text = ViewModel.CurrentDistanceShortUnit;
            // The points line joins the two strings with a single space.
            _tvPoints.Text = Strings.YourNewMessageText + " " + Strings.GamesHitItPersonalBestText;
        }

        protected override void OnTrajectoryTimelineEventUpdated(TrajectoryTimelineEvent tEvent)
        {
            base.OnTrajectoryTimelineEventUpdated(tEvent);

            // Switches from prompt to counter only on the first trajectory update after the prompt
            // was shown, detected by the counter being Invisible; later updates only change the
            // text.
            if (_tvCounterLabel.Visibility == ViewStates.Invisible)
            {
                _hitItLabel.Visibility = ViewStates.Invisible;
                _tvCounterLabel.Visibility = ViewStates.Visible;
                _tvMetricLabel.Visibility = ViewStates.Visible;
            }

	        _tvCounterLabel.Text = tEvent.Distance.ToString();
        }

        /// <summary>
        /// The flag is set before the base handler runs, so the base class already sees it during
        /// this event.
        /// </summary>
        protected override void OnNextPlayerTimelineEventStarted(NextPlayerTimelineEvent npEvent)
        {
            ViewModel.ShowNewActivePlayerMessage = true;

            base.OnNextPlayerTimelineEventStarted(npEvent);

            // Reverses the trajectory switch, hiding the counter and unit and bringing the prompt
            // back for the new player.
            if (_hitItLabel.Visibility == ViewStates.Invisible)
            {
                _tvCounterLabel.Visibility = ViewStates.Invisible;
                _tvMetricLabel.Visibility = ViewStates.Invisible;
                _hitItLabel.Visibility = ViewStates.Visible;
            }
        }

        protected override void OnNextPlayerTimelineEventEnded(NextPlayerTimelineEvent npEvent)
        {
            base.OnNextPlayerTimelineEventEnded(npEvent);
            // Resets the displayed distance so the next player's counter starts from 0.
            _tvCounterLabel.Text = 0.ToString();
        }

        protected override void OnDistanceCounterUpdateTimelineEventStarted(DistanceCounterUpdateTimelineEvent dcEvent)
        {
            base.OnDistanceCounterUpdateTimelineEventStarted(dcEvent);
            _tvCounterLabel.Text = dcEvent.Distance.ToString();
        }

        #endregion

        #region Inherited methods

        /// <summary>
        /// Detaches the font sizing handler from both labels before the base class tears the view
        /// down.
        /// </summary>
        public override void OnDestroyView()
        {
            if (_tvCounterLabel != null)
            {
                _tvCounterLabel.LayoutChange -= CalculateAndUpdateCounterFontSize;
            }
            if (_hitItLabel != null)
            {
                _hitItLabel.LayoutChange -= CalculateAndUpdateCounterFontSize;
            }
            base.OnDestroyView();
        }

        #endregion
    }
}
