/*
 * Feeds a RecyclerView column whose first row is a header bound to the PlayersColumnViewModel
 * itself, followed by one row per entry of its Values list. Position 0 always maps to the header
 * view type and every later position to a player row, and GetItem shifts positions down by one so
 * that Values[0] appears at position 1. Header rows inflate a layout and bind title and subtitle
 * through MvvmCross delayed bindings, while player rows build a PlayerScoreView in code and bind
 * its name and colour. PlayersColumnViewModel has to be assigned before the RecyclerView asks for
 * ItemCount, since ItemCount dereferences it.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Color;
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport.Cells;
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport.ScoreCard;

namespace SyvaTro.DrivingRangeApp.Droid.Views.CourseReport
{
    public class PlayersColumnAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// View-type ids; GetItem also compares a position with HeaderView, which lines up because
        /// the header sits at position 0.
        /// </summary>
        private const int HeaderView = 0;
        private const int PlayerView = 1;

        public PlayersColumnViewModel PlayersColumnViewModel { get; set; }

        public PlayersColumnAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Without a binding context there is nothing to build per-row bindings from, so
            // creation falls back to the MvvmCross base behaviour.
            if (BindingContext is null)
            {
                return base.OnCreateViewHolder(parent, viewType);
            }

            // Each holder gets its own binding context that shares the adapter's layout inflater
            // holder, so its bindings are independent of other rows.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            switch (viewType)
            {
                case HeaderView:
                    var headerView = InflateViewForHolder(parent, Resource.Layout.PlayersColumn_HeaderView, bindingContext);
                    return new HeaderViewHolder(headerView, bindingContext);
                case PlayerView:
                    // Player rows are constructed in code rather than inflated from a layout
                    // resource.
                    return new ItemViewHolder(new PlayerScoreView(parent.Context), bindingContext);
                default:
                    throw new Java.Lang.IllegalArgumentException("Not Supported view type");
            }
        }

        /// <summary>
        /// The extra one is the header row; for example three values give four items: header at 0
        /// and players at 1 to 3.
        /// </summary>
        public override int ItemCount => PlayersColumnViewModel.Values.Count + 1;

        /// <summary>
        /// Returns the object that MvvmCross sets as the holder's data context, which is the whole
        /// column view model for the header.
        /// </summary>
        public override object GetItem(int viewPosition)
        {
            if (viewPosition == HeaderView)
            {
                return PlayersColumnViewModel;
            }

            // remove header holde
            return PlayersColumnViewModel.Values[viewPosition - 1];
        }

        public override int GetItemViewType(int position)
        {
            return position == 0 ? HeaderView : PlayerView;
        }

        private class HeaderViewHolder : MvxRecyclerViewHolder
        {
            private readonly TextView _titleTextView;
            private readonly TextView _subtitleTextView;

            public HeaderViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
            {
                _titleTextView = itemView.FindViewById<TextView>(Resource.Id.playerBoardHeaderTextView);
                _subtitleTextView = itemView.FindViewById<TextView>(Resource.Id.playerBoardSubHeaderTextView);
                InitializeBindings();
            }

            private void InitializeBindings()
            {
                // DelayBind defers creating the bindings until the holder receives a data context,
                // which is the value GetItem returns for its position.
                this.DelayBind(() =>
                {
                    var bindingSet = this.CreateBindingSet<HeaderViewHolder, PlayersColumnViewModel>();

                    bindingSet.Bind(_titleTextView).For(v => v.Text).To(model => model.Title);
                    bindingSet.Bind(_subtitleTextView).For(v => v.Text).To(model => model.SubTitle);
                    bindingSet.Apply();
                });
            }
        }

        private class ItemViewHolder : MvxRecyclerViewHolder
        {
            private readonly PlayerScoreView _playerScoreView;

            public ItemViewHolder(PlayerScoreView itemView, IMvxAndroidBindingContext context) : base(itemView, context)
            {
                _playerScoreView = itemView;
                InitializeBindings();
            }

            private void InitializeBindings()
            {
                this.DelayBind(() =>
                {
                    var bindingSet = this.CreateBindingSet<ItemViewHolder, EdgeItemViewModel>();

                    bindingSet.Bind(_playerScoreView).For(v => v.PlayerName).To(model => model.Value);
                    // The converter turns the view model's colour value into a native Android
                    // colour before it reaches PlayerColor.
                    bindingSet.Bind(_playerScoreView).For(v => v.PlayerColor).To(model => model.PlayerColor).WithConversion(new MvxNativeColorValueConverter());
                    bindingSet.Apply();
                });
            }
        }
    }
}
