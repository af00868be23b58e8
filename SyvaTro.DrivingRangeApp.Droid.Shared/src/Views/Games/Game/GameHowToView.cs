/*
 * Shows the how-to-play screen for a game as an MvvmCross fragment. OnCreateView inflates the
 * GameHowTo layout with binding support, looks up the child views, and then binds them to the view
 * model's texts, illustration path and commands. The views must be found before the binding set is
 * built, because the bindings target those fields. A back press that returns to a games lobby also
 * resets the lobby's players page before the normal back handling runs.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Bindings;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Navigation;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games.Lobby;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Player;
using SyvaTro.DrivingRangeApp.ViewModels.Games;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games.Game
{
	public class GameHowToView : BaseActivityFlowFragment<GameHowToViewModel>
    {
        #region Private Members

        #region UI Initialize

        // TextView
        TextView _gameHowToPlayTitle;
        TextView _gameHowToPlayDescription;
        TextView _gameHowToPlaySettingsHeader;
        TextView _gameHowToPlaySettingsRound;
        TextView _gameHowToPlaySettingsDistance;

        // ImageView
        ImageView _gameHowToPlayBackButton;
        ImageView _gameHowToPlayImage;
        BigButton _gameHowToPlayContinue;

        #endregion

        #endregion

        #region Inherited Methods
        
        /// <summary>
        /// The base OnCreateView is called, but its returned view is discarded and the
        /// BindingInflate result is returned instead.
        /// </summary>
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container,
                                                        Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with attachToRoot false, because the fragment manager adds the returned
            // view to the container itself.
            var view = this.BindingInflate(Resource.Layout.GameHowTo, container, false);

            InitializeUi(view);
            InitializeBindings();

            return view;
        }

        public override void OnStart()
        {
            // Call when the fragment is visible to the user and actively running
            base.OnStart();
            // Hides the soft keyboard each time the fragment starts, using the fragment's root
            // view.
            View.Context.HideKeyboard(View);
        }

        void InitializeBindings()
        {
            var set = this.CreateBindingSet<GameHowToView, GameHowToViewModel>();

            set.Bind(_gameHowToPlayTitle).To(vm => vm.Title);

            set.Bind(_gameHowToPlayBackButton)
               .For(v => v.BindClick())
               .To(vm => vm.CloseCommand);

			set.Bind(_gameHowToPlayImage)
			   .For(v => v.BindImagePath())
			   .To(vm => vm.IllustrationName);
			
            set.Bind(_gameHowToPlayDescription).To(vm => vm.Description);
            
            set.Bind(_gameHowToPlaySettingsHeader).To(vm => vm.SettingsOverviewHeader);
            set.Bind(_gameHowToPlaySettingsRound).To(vm => vm.RoundCount);
            set.Bind(_gameHowToPlaySettingsDistance).To(vm => vm.DistanceSetting);

            // The continue button is bound twice, once for its Text property and once below.
            set.Bind(_gameHowToPlayContinue).For(v => v.Text)
               .To(vm => vm.Continue);

            // This binding has no For, so it uses the button's default binding target for
            // StartGameCommand.
            set.Bind(_gameHowToPlayContinue).To(vm => vm.StartGameCommand);
            
            // Apply activates every binding declared on the set; the views receive no view model
            // values before this call.
            set.Apply();
        }
        
        public override bool OnBackButtonPressed()
        {
            // Index count - 2 is the entry just below the top of the back stack, the screen this
            // back press returns to. With three entries, that is index 1.
            var previousEntryIndex = FragmentManager.BackStackEntryCount - 2;
            var tag = FragmentManager.GetBackStackEntryAt(previousEntryIndex).Name;

            // The entry's name is used as a fragment tag, so this lookup works only when entries
            // are added with their fragment tag as the back stack name.
            var previousFragment = FragmentManager.FindFragmentByTag(tag);
            if (previousFragment is GamesLobbyView gamesLobbyView)
            {
				// When going back to the lobby, we have to reset the IsStarted flag of the players view from true to false
				// which will let us create smaller target rects

	            var lobbyPagerAdapter = gamesLobbyView.GameLobbyViewPager?.Adapter as MvxCachingFragmentStatePagerAdapter;
	            // Only the first page of the lobby pager is checked. It is looked up in the
	            // lobby's child fragment manager by the tag the caching adapter recorded for it.
	            if (lobbyPagerAdapter != null && lobbyPagerAdapter.FragmentsInfo != null && lobbyPagerAdapter.FragmentsInfo.Count > 0)
	            {
		            if (previousFragment.ChildFragmentManager.FindFragmentByTag(lobbyPagerAdapter.FragmentsInfo[0].Tag) is GamesLobbyPlayersView gamesLobbyPlayersView)
		            {
			            gamesLobbyPlayersView.IsStarted = false;
		            }
				}
            }

            // Base handling runs in every case, after the lobby reset, and its result decides
            // whether the back press is consumed.
            return base.OnBackButtonPressed();
        }

        #region Private Methods

        /// <summary>
        /// Each lookup expects the id in the GameHowTo layout; an id that is absent leaves its
        /// field null.
        /// </summary>
        void InitializeUi(View view)
        {
            _gameHowToPlayTitle = view.FindViewById<TextView>(Resource.Id.gameHowToPlayTitle);
            _gameHowToPlayBackButton = view.FindViewById<ImageView>(Resource.Id.gameHowToPlayBackButton);
            _gameHowToPlayImage = view.FindViewById<ImageView>(Resource.Id.gameHowToPlayImage);
            _gameHowToPlayDescription = view.FindViewById<TextView>(Resource.Id.gameHowToPlayDescription);
            _gameHowToPlaySettingsHeader = view.FindViewById<TextView>(Resource.Id.gameHowToPlaySettingsHeader);
            _gameHowToPlaySettingsRound = view.FindViewById<TextView>(Resource.Id.gameHowToPlaySettingsRound);
            _gameHowToPlaySettingsDistance = view.FindViewById<TextView>(Resource.Id.gameHowToPlaySettingsDistance);
            _gameHowToPlayContinue = view.FindViewById<BigButton>(Resource.Id.gameHowToPlayContinue);
        }

        #endregion

        #endregion
    }
}
