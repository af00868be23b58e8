/*
 * Shows the game leaderboard as one tab of the game result dialog. PresentationAttribute places
 * the fragment in ActivityGameResultView's tab layout and view pager. When the view is created,
 * InitializeUI reads the view model's LeaderBoard list once and builds one PlayerRatingView per
 * entry inside a vertical container. Later changes to that list do not rebuild the rows, because
 * nothing here observes it.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Navigation;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Models.Games.Leaderboard;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity
{
    [Android.Runtime.Register("syvatro.drivingrangeapp.droid.views.activity.ActivityGameResultLeaderboardView")]
    public class ActivityGameResultLeaderboardView : BaseFragment<ActivityGameResultLeaderboardViewModel>,
        IMvxOverridePresentationAttribute
    {
        private LinearLayout _leaderboardContainer;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the view returned is the one produced by
            // BindingInflate so its bindings use this fragment's context.
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.ActivityGameResultLeaderboard, container, false);
            InitializeUI(view);
            return view;
        }

        public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            // IsCacheableFragment and AddToBackStack are both false, so the tab fragment is not
            // kept for reuse and does not add a back stack entry.
            var attribute = new TacTabLayoutPresentationAttribute()
            {
                FragmentHostViewType = typeof(ActivityGameResultView),
                TabLayoutResourceId = Resource.Id.tlGameResult,
                ViewPagerResourceId = Resource.Id.evpGameResult,
                Title = Strings.ActivityGameLeaderboardTitle,
                IsCacheableFragment = false,
                AddToBackStack = false,
                TestIdentifier = "ActivityGameResult_GameResult_LeaderboardID"
            };

            return attribute;
        }

        private void InitializeUI(View view)
        {
            _leaderboardContainer = view.FindViewById<LinearLayout>(Resource.Id.llLeaderboardContainer);
            // A null list leaves the container empty.
            if (ViewModel.LeaderBoard == null)
            {
                return;
            }

            RefreshLeaderboardResults(ViewModel.LeaderBoard);
        }

        private void RefreshLeaderboardResults(List<GameLeaderBoardItem> leaderBoardPlayers)
        {
            // Existing rows are cleared first, so a second call replaces the rows instead of
            // appending to them.
            _leaderboardContainer.RemoveAllViews();
            foreach (var player in leaderBoardPlayers)
            {
                _leaderboardContainer.AddView(CreatePlayerRatingView(player));
            }
        }

        private View CreatePlayerRatingView(GameLeaderBoardItem boardItem)
        {
            if (boardItem == null) return null;
            // The row takes its colour, name, rank, score and unit from the leaderboard entry,
            // with IsDouble fixed to false and full-width, wrap-content layout params.
            var ratingView = new PlayerRatingView(RequireContext(), false)
            {
                BackgroundColor = UIHelpers.SystemColorToAndroidColor(boardItem.Color),
                PlayerName = boardItem.Name,
                Rank = boardItem.CurrentRankString,
                TotalPoints = boardItem.PrimaryScore.ToString(),
                ShowFlag = boardItem.UsesFlagIcon,
                IsDouble = false,
                ScoreShortUnit = boardItem.ScoreShortUnit,
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };

            (ratingView.LayoutParameters as LinearLayout.LayoutParams)?.SetMargins(0,
                (int) (4 * this.Context.Resources.DisplayMetrics.Density + 0.5f), 0, 0);

            // Called after every property above has been assigned.
            ratingView.SetProperties();
            return ratingView;
        }
    }
}
