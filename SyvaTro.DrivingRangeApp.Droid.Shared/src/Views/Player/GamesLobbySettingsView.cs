/*
 * Shows the settings tab of the game lobby as a vertical, single-column RecyclerView whose items
 * come from the view model's GameSettings. InitializeUi finds the list and sets its item template,
 * adapter and layout manager. InitializeBindings then binds the list's ItemsSource, so it must run
 * second.
 */
using Android.OS;
using Android.Views;

using AndroidX.RecyclerView.Widget;

using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;

using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games.Lobby;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Games;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Player
{
    /// <summary>
    /// Gives the fragment a fixed Java class name.
    /// </summary>
    [Android.Runtime.Register("syvatro.drivingrangeapp.droid.views.player.GamesLobbySettingsView")]
    public class GamesLobbySettingsView : BaseFragment<GamesSettingsTabViewModel>, MvvmCross.Presenters.IMvxOverridePresentationAttribute
    {
        private MvxRecyclerView _rvSettingsContainer;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.GamesLobbySettings, container, false);
            SetShowDemoButtons(false);
            InitializeUi(view);
            InitializeBindings();
            return view;
        }

        public override void OnResume()
        {
            // Phones use portrait and tablets landscape, as on the players tab, set before
            // base.OnResume.
            if (!Resources.GetBoolean(Resource.Boolean.isTablet))
            {
                Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            }
            else
            {
                Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
            }
            base.OnResume();
        }

        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<GamesLobbySettingsView, GamesSettingsTabViewModel>();
            set.Bind(_rvSettingsContainer).For(v => v.ItemsSource).To(vm => vm.GameSettings);
            set.Apply();
        }

        /// <summary>
        /// Hosts this fragment in the same GamesLobbyView tab layout and view pager as the players
        /// tab, titled SettingsText. It is not cached and not kept on the back stack.
        /// </summary>
        public MvvmCross.Presenters.Attributes.MvxBasePresentationAttribute PresentationAttribute(MvvmCross.ViewModels.MvxViewModelRequest request)
        {
            return new MvvmCross.Platforms.Android.Presenters.Attributes.MvxTabLayoutPresentationAttribute
            {
                FragmentHostViewType = typeof(GamesLobbyView),
                TabLayoutResourceId = Resource.Id.gameLobbyTabs,
                ViewPagerResourceId = Resource.Id.gameLobbyViewPager,
                Title = Strings.SettingsText,
                IsCacheableFragment = false,
                AddToBackStack = false
            };
        }

        private void InitializeUi(View view)
        {
            _rvSettingsContainer = view.FindViewById<MvxRecyclerView>(Resource.Id.rvSettingsContainer);
            // Each setting row is inflated from the GameLobbySetting layout.
            _rvSettingsContainer.ItemTemplateId = Resource.Layout.GameLobbySetting;
            _rvSettingsContainer.Adapter = new GameLobbySettingsAdapter(BindingContext as IMvxAndroidBindingContext);
            // A grid with a span count of 1 lays rows out as a single vertical column.
            var layoutManager = new MvxGuardedGridLayoutManager(_rvSettingsContainer.Context, 1)
            {
                Orientation = MvxGuardedLinearLayoutManager.Vertical,
                ReverseLayout = false,
            };
            _rvSettingsContainer.SetLayoutManager(layoutManager);
        }
    }
}
