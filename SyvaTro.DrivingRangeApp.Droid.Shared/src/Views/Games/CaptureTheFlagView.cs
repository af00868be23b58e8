/*
 * Shows the capture-the-flag result card inside the shared game view. InitializeUi hides the
 * target overview header and recenters the game info block. InitializeScorecardContentUi inflates
 * the scorecard layout into its stub and caches the text views, guideline and shot info boxes that
 * PrepareScorePopup later reads, so it has to run first. Each scorecard event ends in one of three
 * states: captured, improved or missed. Each state sets the caption, message, flag graphic,
 * guideline position and flag animation. The font-size layout handler that is hooked to the first
 * shot info box is unhooked again in OnDestroyView.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyvaTro.AppCore;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Enums.Games;
using SyvaTro.DrivingRangeApp.Models.Games.TimelineEvents;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Games;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games
{
    public class CaptureTheFlagView : Game.GameBaseView<CaptureTheFlagViewModel>
    {
        private Com.Airbnb.Lottie.LottieAnimationView _lavAnimationFlag;
        private TextView _tvPointsCTF;
        private AndroidX.ConstraintLayout.Widget.Guideline _glZoneInfoGuideHalfHorizontal;
        private TextView _tvCool;

        protected override void InitializeUi(View view)
        {
            base.InitializeUi(view);

            _lavAnimationFlag = view.FindViewById<Com.Airbnb.Lottie.LottieAnimationView>(Resource.Id.lavAnimationFlag);
            // The base view's header and info layout may be absent from this layout, so each one
            // is changed only when found.
            if (clTargetOverViewHeader != null)
            {
                clTargetOverViewHeader.Visibility = ViewStates.Gone;
            }
            
            if (llGameInfoLayout != null)
            {
                // Adjust layout for CTF
                var layoutParams = (FrameLayout.LayoutParams)llGameInfoLayout.LayoutParameters;
                layoutParams.Gravity = GravityFlags.Center;
                // SetMargins takes raw pixels, so these offsets do not scale with screen density.
                // The cast requires the info layout's parent to be a FrameLayout.
                layoutParams.SetMargins(16, 8, 16, 120);
            }
        }

        protected override void ShowScoreCard(ScoreCardTimelineEvent scEvent)
        {
            base.ShowScoreCard(scEvent);
            // The content is filled before the container is shown, and the container is forced
            // fully opaque so a previous fade cannot leave it transparent.
            PrepareScorePopup(scEvent);
            ScorecardContainer.Alpha = 1f;
            ScorecardContainer.Visibility = ViewStates.Visible;
        }

        protected override void HideScoreCard()
        {
            base.HideScoreCard();
            if (FlLeaderboardViewContainer != null)
            {
                // Restores the leaderboard's opacity after the scorecard is hidden.
                FlLeaderboardViewContainer.Alpha = 1f;
            }
        }

        protected override void InitializeScorecardContentUi(ViewStub onViewStub)
        {
            if (onViewStub == null)
            {
                // With no stub nothing is inflated, and the scorecard fields stay unset.
                return;
            }

            onViewStub.LayoutResource = Resource.Layout.ScorecardContent_CaptureTheFlag;
            ScorecardContent = onViewStub.Inflate();
            
            Typeface titleFont = TypefaceHelper.TitleFont(Context.Assets);
            _tvPointsCTF = ScorecardContent.FindViewById<TextView>(Resource.Id.tvPointsCTF);
            _tvPointsCTF.Typeface = titleFont;
            
            _tvCool = ScorecardContent.FindViewById<TextView>(Resource.Id.tvCool);
            _tvCool.Typeface = titleFont;
            
            _llShotInfoOne = ScorecardContent.FindViewById<LinearLayout>(Resource.Id.llShotInfoOne);
            _llShotInfoTwo = ScorecardContent.FindViewById<LinearLayout>(Resource.Id.llShotInfoTwo);
            InitializeScoreCardInfoBoxes(_llShotInfoOne, _llShotInfoTwo);
            
            _glZoneInfoGuideHalfHorizontal = ScorecardContent.FindViewById<AndroidX.ConstraintLayout.Widget.Guideline>(Resource.Id.zoneInfoGuideHalfHorizontal);
            // Font sizes are recalculated on every global layout pass of this box, and
            // OnDestroyView removes the handler again.
            _llShotInfoOne.ViewTreeObserver.GlobalLayout += CalculateAndUpdateFontSizes;
        }
        
        protected override void PrepareScorePopup(ScoreCardTimelineEvent scEvent)
        {
            base.PrepareScorePopup(scEvent);
            PrepareScorePopupSetupStatItems(scEvent, _llShotInfoOne, _llShotInfoTwo);
            
            // Setup ScoreMessage
            _tvPointsCTF.Visibility = ViewStates.Visible;
            // This uppercased score message is kept only for a capture. The improved and missed
            // branches below replace it.
            _tvPointsCTF.Text = scEvent.ScoreMessage.ToUpper();
            
            _tvCool.Text = Strings.GamesCaptureCoolCaption;
            // The default caption size is 64sp, and the missed branch shrinks it to 52sp.
            _tvCool.SetTextSize(Android.Util.ComplexUnitType.Sp, 64);

            // Adjust layout for label position
            var layoutParams = (AndroidX.ConstraintLayout.Widget.ConstraintLayout.LayoutParams)_glZoneInfoGuideHalfHorizontal.LayoutParameters;
            // Places the guideline at half height. The missed branch moves it to 0.52, and only
            // the assignment to LayoutParameters further down makes the layout pick up the change.
            layoutParams.GuidePercent = 0.5f;
            
            // Set flag image and text
            var ivCaptureFlagGraphic = ScorecardContent.FindViewById<ImageView>(Resource.Id.ivCTFGraphic);
            ivCaptureFlagGraphic.Visibility = ViewStates.Visible;
            
            // For example, a ScoreLevel of 2 gives the captured state. A ScoreLevel of 0 gives
            // "improved" when UpdateOfPreviousScore is set and "missed" when it is not, and a
            // negative level also falls through to these two.
            if (scEvent.ScoreLevel > 0)
            {
                _tvCool.Text = Strings.GamesCaptureCoolCaption;
                _lavAnimationFlag.Visibility = ViewStates.Visible;
                ivCaptureFlagGraphic.SetImageResource(ResourceHelper.GetDrawableValue(@"ic_capture_flag_captured"));
            }
            else 
            {
                if (scEvent.UpdateOfPreviousScore)
                {
                    _lavAnimationFlag.Visibility = ViewStates.Gone;
                    _tvCool.Text = Strings.CTF_Great;
                    _tvPointsCTF.Text = Strings.GamesCaptureFlagImprovedYourFlagText;
                    ivCaptureFlagGraphic.SetImageResource(ResourceHelper.GetDrawableValue(@"ic_capture_flag_improved"));
                }
                else
                {
                    layoutParams.GuidePercent = 0.52f;
                    _lavAnimationFlag.Visibility = ViewStates.Gone;
                    _tvCool.SetTextSize(Android.Util.ComplexUnitType.Sp, 52);
                    _tvCool.Text = Strings.GamesMissedFlagText;
                    _tvPointsCTF.Text = Strings.TryAgain;
                    ivCaptureFlagGraphic.SetImageResource(ResourceHelper.GetDrawableValue(@"ic_capture_missed_shot"));
                }
            }
            
            _glZoneInfoGuideHalfHorizontal.LayoutParameters = layoutParams;

            // Only the captured branch makes the animation visible. Resetting Progress to 0
            // replays it from the start on every capture.
            if (_lavAnimationFlag.Visibility == ViewStates.Visible)
            {
                _lavAnimationFlag.Progress = 0.0f;
                _lavAnimationFlag?.PlayAnimation();
            }
        }

        public override void OnDestroyView()
        {
            // The observer may be missing once the view is gone, so the handler is removed only
            // when it exists.
            if (_llShotInfoOne?.ViewTreeObserver != null)
            {
                _llShotInfoOne.ViewTreeObserver.GlobalLayout -= CalculateAndUpdateFontSizes;
            }

            base.OnDestroyView();
        }
    }
}
