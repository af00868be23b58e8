/*
 * Shows the bull's-eye game's score card: it inflates its own scorecard layout, and for each score
 * card event it either shows the target graphic with the ball plotted on it or hides the graphic.
 * It also fills the nearest-target distance labels and rebuilds the target overview list on
 * resume. InitializeScorecardContentUi inflates the stub and caches the child views that
 * ShowScoreCard, UpdateTargetLabel and UpdatePositionBallIndicator later use, so it has to run
 * before any score card is shown. A GlobalLayout handler for font sizing is attached there and
 * detached in OnDestroyView.
 */
using System;
using System.Drawing;
using System.Linq;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.DroidX.RecyclerView;
using SyvaTro.AppCore.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games.Game.Views;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Games.TimelineEvents;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using SyvaTro.DrivingRangeApp.ViewModels.MeasureInfo;
using static Android.Views.ViewGroup;
using static Android.Views.ViewGroup.LayoutParams;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games.Game
{
    public class BullsEyeView : GameBaseView<BullsEyeViewModel>
    {
        // UI
        View _flTargetZoneGraphicContainer;
        View _flBallIndicator;
        TextView _tvPoints, _tvPointsTitle, _tvPointsCaption;

        /// <summary>
        /// Guideline whose GuidePercent ShowScoreCard switches between 0.25 when a target graphic
        /// is shown and 0.5 when it is not.
        /// </summary>
        Guideline _glZoneInfoGuideHalfHorizontal;

        protected override void InitializeGameViewForPhones(View view)
        {
            base.InitializeGameViewForPhones(view);

            _glZoneInfoGuideHalfHorizontal = view.FindViewById<Guideline>(Resource.Id.zoneInfoGuideHalfHorizontal);
        }

        protected override void InitializeGameViewForTablets(View view)
        {
            base.InitializeGameViewForTablets(view);

            _glZoneInfoGuideHalfHorizontal = view.FindViewById<Guideline>(Resource.Id.zoneInfoGuideHalfHorizontal);
        }

        protected override void OnMenuTypeSelected()
        {
            base.OnMenuTypeSelected();

            // Tablet portrait and phone layouts keep the base behaviour; other layouts hide the
            // phone leaderboard while game info is shown and show it otherwise.
            if (IsTabletPortraitOrPhone)
            {
                return;
            }

            lbPhoneLeaderboardView.Visibility = ViewModel.ShowGameInfo ? ViewStates.Gone : ViewStates.Visible;
        }

        protected override void ShowScoreCard(ScoreCardTimelineEvent scEvent)
        {
            base.ShowScoreCard(scEvent);

            // May be null, so every use below is guarded.
            var animationView = GetAnimationView(scEvent.ScoreLevel);
            ConstraintLayout.LayoutParams zoneInfoGuideHalfParams = (ConstraintLayout.LayoutParams)_glZoneInfoGuideHalfHorizontal.LayoutParameters;
            // A positive score level shows the target graphic and plots the ball; zero or below
            // hides the graphic and the distance label and centres the guideline.
            if (scEvent.ScoreLevel > 0)
            {
                zoneInfoGuideHalfParams.GuidePercent = .25f;
                // The ball is tinted in the player's colour only when its background is a
                // GradientDrawable; any other background keeps its colour.
                if (_flBallIndicator.Background != null && _flBallIndicator.Background is GradientDrawable gradientDrawable)
                {
                    gradientDrawable.SetColor(scEvent.PlayerColor.ToAndroidColor());
                }

                if (animationView != null)
                {
                    animationView.Visibility = ViewStates.Visible;
                }

                _flTargetZoneGraphicContainer.Visibility = ViewStates.Visible;

                UpdateTargetLabel(scEvent);
                UpdatePositionBallIndicator(scEvent.BallTargetZone);
            }
            else
            {
                zoneInfoGuideHalfParams.GuidePercent = .5f;
                RemoveTargetLabels();
                if (animationView != null)
                {
                    animationView.Visibility = ViewStates.Gone;
                }
                _flTargetZoneGraphicContainer.Visibility = ViewStates.Gone;
            }

            // Assigning the params back is what applies the changed GuidePercent, because the view
            // then requests a new layout.
            _glZoneInfoGuideHalfHorizontal.LayoutParameters = zoneInfoGuideHalfParams;

            PrepareScorePopup(scEvent);

            // Visible here only on the positive-score branch, so the animation restarts from frame
            // 0 just for scored shots.
            if (animationView != null && animationView.Visibility == ViewStates.Visible)
            {
                animationView.Progress = 0;
                animationView.PlayAnimation();
            }
            // Alpha is reset to 1 so the card is fully opaque whatever value was left from an
            // earlier display.
            ScorecardContainer.Alpha = 1;
            ScorecardContainer.Visibility = ViewStates.Visible;
        }

        void UpdateTargetLabel(ScoreCardTimelineEvent scEvent)
        {
            // Nothing is labelled when the event has the default (empty) player colour, or when it
            // has no positive score and no message.
            if (scEvent.PlayerColor == default(System.Drawing.Color) || (scEvent.FormattedScore <= 0 && string.IsNullOrEmpty(scEvent.ScoreMessage)))
            {
                return;
            }

            string formattedScoreString = scEvent.FormattedScore.ToString();
            // Labels are filled only if the message text contains the score, e.g. score 25 with
            // message "25 POINTS" continues, while "MISS" returns here.
            bool hasMessageContainsCurrentScore = scEvent.ScoreMessage.IndexOf(formattedScoreString, StringComparison.OrdinalIgnoreCase) > -1;
            if (!hasMessageContainsCurrentScore)
            {
                return;
            }

            if (!string.IsNullOrEmpty(scEvent.NearestTargetPoint))
            {
                TextView textView;
                for (int i = 0; i < scEvent.NearestTargetPoints.Count; i++)
                {
                    // Views are looked up by resource name tvDistance0, tvDistance1, and so on; an
                    // index with no matching view is skipped by the null check.
                    textView = ScorecardContent.FindViewById<TextView>(Resources.GetIdentifier($"tvDistance{i}", "id", Activity.PackageName));
                    if (textView != null) textView.Text = scEvent.NearestTargetPoints[i].ToString();
                }
                // tvDistance3 is made visible after filling; RemoveTargetLabels hides the same id
                // for unscored shots.
                textView = ScorecardContent.FindViewById<TextView>(Resource.Id.tvDistance3);
                if (textView != null) textView.Visibility = ViewStates.Visible;
            }
        }

        void RemoveTargetLabels()
        {
            TextView textView = View.FindViewById<TextView>(Resource.Id.tvDistance3);
            if (textView != null)
            {
                textView.Visibility = ViewStates.Gone;
            }
        }

        void UpdatePositionBallIndicator(BallTargetZone ballTargetZone)
        {
            // Guards the divisions below against a zero or negative radius.
            if (ballTargetZone.MaxTargetRadius <= 0)
            {
                return;
            }

            // Offsets as a fraction of the maximum radius, between -1 and 1 while the ball is
            // inside that radius.
            float yPercent = ballTargetZone.RelativeBallPositionY / ballTargetZone.MaxTargetRadius;
            float xPercent = ballTargetZone.RelativeBallPositionX / ballTargetZone.MaxTargetRadius;

            var targetZoneInfoContainerInfoParams = (LinearLayout.LayoutParams)ScorecardContent.FindViewById<ConstraintLayout>(Resource.Id.flTargetZoneInfoContainer).LayoutParameters;
            int zoneInfoContainerInfoMargins = targetZoneInfoContainerInfoParams.LeftMargin;

            var flPointIndicatorBackgroundParams = (LinearLayout.LayoutParams)FlPointIndicatorBackground.LayoutParameters;
            int indicatorMargins = flPointIndicatorBackgroundParams.LeftMargin;

            LinearLayout llScorecardContent = View.FindViewById<LinearLayout>(Resource.Id.llScorecardContent);
            // A width of MatchParent or WrapContent is negative, so the checks below fall back to
            // the measured width and then to the screen width.
            int scorecardContentWidth = llScorecardContent.LayoutParameters.Width;

            //while recording may be 0 at times so get width from context
            if (scorecardContentWidth == 0)
                scorecardContentWidth = llScorecardContent.Width;

            if (scorecardContentWidth <= 0)
                scorecardContentWidth = Context.Resources.DisplayMetrics.WidthPixels;

            float startGuidePercent = ((ConstraintLayout.LayoutParams)ScorecardContent.FindViewById<Guideline>(Resource.Id.zoneInfoGuideLeading).LayoutParameters).GuidePercent;

            // Fraction of the width between the leading and trailing guidelines, e.g. guides at
            // 0.1 and 0.9 on a 1000 px width give 800 px.
            float targetSize = Math.Abs(((ConstraintLayout.LayoutParams)ScorecardContent.FindViewById<Guideline>(Resource.Id.zoneInfoGuideTrailing).LayoutParameters).GuidePercent - startGuidePercent) * scorecardContentWidth;
            
            //Diameter based on same size width and height
            int diameter = (int)(targetSize - 2 * (zoneInfoContainerInfoMargins + indicatorMargins));

            // The axes are swapped: the Y fraction moves the ball horizontally, and the X
            // fraction, negated, moves it vertically, so a positive X moves it up.
            float normalizedX = yPercent * diameter * .5f;
            float normalizedY = -1 * xPercent * diameter * .5f;

            // diameter / 2 is integer division. With diameter 740, yPercent 0.5 and xPercent 0.5,
            // xPos = 370 + 185 = 555 and yPos = 370 - 185 = 185. These set the indicator's
            // top-left corner, not its centre.
            float xPos = diameter / 2 + normalizedX;
            float yPos = diameter / 2 + normalizedY;

            _flBallIndicator.SetX(xPos);
            _flBallIndicator.SetY(yPos);
        }

        public override void OnResumeInitially()
        {
            base.OnResumeInitially();
            // ViewModel can still be null at this point, so the target list is refreshed only once
            // it exists; OnResume below applies the same guard.
            if (ViewModel != null)
            {
                UpdateTargetListUI();
            }
        }
        public override void OnResume()
        {
            base.OnResume();
            if (ViewModel != null)
            {
                UpdateTargetListUI();
            }
        }


        protected override void InitializeUi(View view)
        {
            base.InitializeUi(view);

            Typeface titleFont = TypefaceHelper.TitleFont(Context.Assets);

            _tvPointsCaption = view.FindViewById<TextView>(Resource.Id.tvPointsCaption);
            _tvPointsCaption.Typeface = titleFont;
            _tvPointsCaption.Text = Strings.GameTargetOverViewPointHeader.ToUpperInvariant();
        }

        protected override void InitializeScorecardContentUi(ViewStub onViewStub)
        {
            // With no stub nothing is inflated, and all scorecard fields stay null.
            if (onViewStub == null)
            {
                return;
            }
            // The layout must be set before Inflate, and a ViewStub can be inflated only once.
            onViewStub.LayoutResource = Resource.Layout.ScorecardContent_Bullseye;
            ScorecardContent = onViewStub.Inflate();

            _flTargetZoneGraphicContainer = ScorecardContent.FindViewById(Resource.Id.flTargetZoneGraphicContainer);

            _flBallIndicator = ScorecardContent.FindViewById(Resource.Id.flBallIndicator);

            Typeface titleFont = TypefaceHelper.TitleFont(Context.Assets);

            _tvPoints = ScorecardContent.FindViewById<TextView>(Resource.Id.tvPoints);
            _tvPoints.Typeface = titleFont;

            _tvPointsTitle = ScorecardContent.FindViewById<TextView>(Resource.Id.tvPointsTitle);
            _tvPointsTitle.Typeface = titleFont;
            _tvPointsTitle.Text = Strings.GameTargetOverViewPointHeader.ToUpperInvariant();

            _llShotInfoOne = ScorecardContent.FindViewById<LinearLayout>(Resource.Id.llShotInfoOne);
            _llShotInfoTwo = ScorecardContent.FindViewById<LinearLayout>(Resource.Id.llShotInfoTwo);
            InitializeScoreCardInfoBoxes(_llShotInfoOne, _llShotInfoTwo);

            // Font sizes are recalculated on every global layout pass until OnDestroyView removes
            // this handler.
            _llShotInfoOne.ViewTreeObserver.GlobalLayout += CalculateAndUpdateFontSizes;
        }

        protected override void PrepareScorePopup(ScoreCardTimelineEvent scEvent)
        {
            base.PrepareScorePopup(scEvent);

            PrepareScorePopupSetupStatItems(scEvent, _llShotInfoOne, _llShotInfoTwo);
        }

        protected override void OnScoreCardTimelineEventStarted(ScoreCardTimelineEvent scEvent)
        {
            // The points label is set from the message before the base class handles the event.
            _tvPoints.Text = scEvent.ScoreMessage.ToUpper();
            base.OnScoreCardTimelineEventStarted(scEvent);
        }


        void RefreshTargetOverview()
        {
            // Always refresh so old screens are cleared when targets are removed mid-round
            if (llTargetOverviewContainer != null)
            {
                // The container is cleared first so that repeated refreshes on resume do not stack
                // duplicate views.
                llTargetOverviewContainer.RemoveAllViews();
                if (ViewModel.TargetOverviewItems != null)
                {
                    foreach (var targetOverviewItem in ViewModel.TargetOverviewItems)
                    {
                        var targetOverviewView = new TargetOverviewView(Context);
                        targetOverviewView.Create(targetOverviewItem);
                        llTargetOverviewContainer.AddView(targetOverviewView);
                    }

                    // Add last item with spacing at the bottom to still be able to scroll up to top on the same height as its title
                    LinearLayout spacingView = new LinearLayout(Context)
                    {
                        LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)(64 * Context.Resources.DisplayMetrics.Density + .5f))
                    };
                    // 64 dp is converted to pixels and rounded, e.g. density 2.625 gives 168.5,
                    // which truncates to 168 px.
                    llTargetOverviewContainer.AddView(spacingView);
                }
            }
        }

        void UpdateTargetListUI()
        {
            // Refreshes when targets are in use or an overview list exists; the cached leaderboard
            // view gets the same list as the overview container.
            if (ViewModel.UseTargets ||
                ViewModel.TargetOverviewItems != null)
            {
                if (_leaderBoardItem != null && _leaderBoardItem.CachedView != null)
                {
                    ((LeaderboardView)_leaderBoardItem.CachedView).TargetOverviewItems = ViewModel.TargetOverviewItems;
                }

                RefreshTargetOverview();
            }
        }

        public override void OnDestroyView()
        {
            // Null-conditional because the scorecard content, and so _llShotInfoOne, may never
            // have been inflated.
            if (_llShotInfoOne?.ViewTreeObserver != null)
            {
                _llShotInfoOne.ViewTreeObserver.GlobalLayout -= CalculateAndUpdateFontSizes;
            }

            base.OnDestroyView();
        }
    }
}
