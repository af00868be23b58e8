/*
 * Hosts a leaderboard panel inflated from the LeaderboardView layout into this frame layout, and
 * exposes its scroll view, round indicator and two inner containers. Setting TargetOverviewItems
 * or RoundIndicatorText stores the value and redraws the matching part right away. For the round
 * indicator, that means the label text. For the target overview, the container is rebuilt from
 * scratch with one TargetOverviewView per item.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Models.Games.TimelineEvents;
using SyvaTro.DrivingRangeApp.ViewModels.Games;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games.Game.Views
{
    public class LeaderboardView : FrameLayout
    {
        List<GameTargetOverviewItem> _targetOverviewItems;
        string _roundIndicatorText;
        /// <summary>
        /// Context saved at construction and reused to create each target overview row.
        /// </summary>
        Context _context;

        public List<GameTargetOverviewItem> TargetOverviewItems
        {
            get
            {
                return _targetOverviewItems;
            }
            set
            {
                _targetOverviewItems = value;
                RefreshTargetOverview();
            }
        }

        public string RoundIndicatorText
        {
            get
            {
                return _roundIndicatorText;
            }
            set
            {
                _roundIndicatorText = value;
                RefreshRoundIndicator();
            }
        }

        public LinearLayout LeaderboardContainer { get; set; }

        public LinearLayout TargetOverviewContainer { get; set; }

        public ScrollView SvLeaderboardViewContainer { get; private set; }

        public TextView RoundIndicator { get; set; }


        /// <summary>
        /// Used when wrapping an existing Java object. It skips Initialize, so the child views and
        /// _context stay unset, and the refresh methods do nothing until the containers are
        /// assigned.
        /// </summary>
        protected LeaderboardView(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public LeaderboardView(Context context) : base(context)
        {
            Initialize(context);
        }

        public LeaderboardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public LeaderboardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context);
        }

        public LeaderboardView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context);
        }

        private void Initialize(Context context)
        {
            _context = context;
            // Sets MatchParent in both directions on this view itself.
            LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);

            // Inflated with attachToRoot false and then added explicitly, so the layout's root
            // becomes a child of this view.
            var inflatedView = LayoutInflater.From(context).Inflate(Resource.Layout.LeaderboardView, this, false);
            AddView(inflatedView);

            SvLeaderboardViewContainer = inflatedView.FindViewById<ScrollView>(Resource.Id.svLeaderboardViewContainer);
            RoundIndicator = inflatedView.FindViewById<TextView>(Resource.Id.tvRoundIndicator);
            LeaderboardContainer = inflatedView.FindViewById<LinearLayout>(Resource.Id.llLeaderboardContainer);
            TargetOverviewContainer = inflatedView.FindViewById<LinearLayout>(Resource.Id.llTargetOverviewContainer);
        }

        /// <summary>
        /// Does nothing before the label has been found; text stored earlier is applied only on the
        /// next assignment.
        /// </summary>
        private void RefreshRoundIndicator()
        {
            if (RoundIndicator != null)
            {
                RoundIndicator.Text = _roundIndicatorText;
            }
        }

        private void RefreshTargetOverview()
        {
            if (TargetOverviewContainer != null)
            {
                // Clears the old rows first, so each assignment replaces the list rather than
                // appending to it. Assigning three items gives three rows in list order, and a
                // null list leaves the container empty.
                TargetOverviewContainer.RemoveAllViews();

                if (_targetOverviewItems != null)
                {
                    foreach (var targetOverviewItem in _targetOverviewItems)
                    {
                        TargetOverviewView targetOverviewView = new TargetOverviewView(this._context);
                        targetOverviewView.Create(targetOverviewItem);
                        TargetOverviewContainer.AddView(targetOverviewView);
                    }
                }
            }
        }
    }
}
