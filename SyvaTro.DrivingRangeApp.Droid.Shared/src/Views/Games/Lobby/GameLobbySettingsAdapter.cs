using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Models.Games.GameSettings;
using SyvaTro.DrivingRangeApp.ViewModels.Games;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games.Lobby
{
    public class GameLobbySettingsAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// Holds the item last returned by GetItem, which OnCreateViewHolder hands to the new
        /// holder.
        /// </summary>
        private GameSettingItemViewModel _item;
        
        public GamesSettingsTabViewModel GamesSettingsTabViewModel { get; set; }
        
        public GameLobbySettingsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
            // Null when the binding context's data is not a settings tab view model.
            GamesSettingsTabViewModel = bindingContext.DataContext as GamesSettingsTabViewModel;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context so its bindings are independent of the
            // other rows.
            var bindingContext = new MvxAndroidBindingContext(
                parent.Context,
                BindingContext.LayoutInflaterHolder);

            return new GameSettingItemView(InflateViewForHolder(parent, viewType, bindingContext),
                bindingContext,
                _item,
                GamesSettingsTabViewModel);
        }
        
        public override object GetItem(int viewPosition)
        {
            // Caching here means a new holder receives whichever item was fetched most recently,
            // not necessarily the one it will display; OnBindViewHolder gives it its row's item.
            _item = (GameSettingItemViewModel) base.GetItem(viewPosition);
            return _item;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // A holder is bound to other rows as the list scrolls, so it takes its row's item on
            // each bind, before its bindings run.
            ((GameSettingItemView) holder).BindItem((GameSettingItemViewModel) GetItem(position));
            base.OnBindViewHolder(holder, position);
        }
    }
}
