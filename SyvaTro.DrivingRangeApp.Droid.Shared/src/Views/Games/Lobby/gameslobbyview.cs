/*
 * Hosts the game lobby as a fragment with a view pager and a tab layout for a players tab and an
 * optional settings tab. OnCreateView inflates the layout, wires the pager and tabs and binds
 * Interaction; OnViewCreated then runs ShowChildViewModelsCommand and waits for it. Each tab
 * selection rebuilds the custom tab views, sizes the labels to fit, and dims the unselected tabs.
 * The keyboard is hidden on a page change or when the view model raises Interaction, the back
 * button closes the game, and OnDestroyView detaches the handlers.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using MvvmCross.Binding.Attributes;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using Google.Android.Material.Tabs;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.SupportViews;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using SyvaTro.DrivingRangeApp.Localization;
using MvvmCross.Plugin.Color;
using MvvmCross.Binding.BindingContext;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games.Lobby
{
    public class GamesLobbyView : BaseActivityFlowFragment<GamesLobbyViewModel>

    {
        private IMvxInteraction _interaction;
        private TabLayout _gameLobbyTabs;
        private View _playersTabView;
        private View _settingsTabView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the view from BindingInflate is the one returned.
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = this.BindingInflate(Resource.Layout.GamesLobby, container, false);

            InitializeUi(view);
            InitializeBindings();

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Blocks until the command completes, so the child view models are shown before this
            // method returns.
            ViewModel.ShowChildViewModelsCommand.ExecuteAsync(null).Wait();
        }

        /// <summary>
        /// Waits 250 ms after the keyboard closes, then restores immersive full-screen flags; the
        /// null check covers the activity or window being gone by then.
        /// </summary>
        protected override async void OnKeyboardClosed(int keyboardHeight)
        {
            base.OnKeyboardClosed(keyboardHeight);
            await Task.Delay(250);

            if (Activity?.Window?.DecorView == null) return;
            Activity.Window.DecorView.SystemUiVisibility = (StatusBarVisibility)(SystemUiFlags.ImmersiveSticky | SystemUiFlags.Fullscreen | SystemUiFlags.HideNavigation);
        }

        /// <summary>
        /// Asks the view model to close the game and returns true to mark the back press as
        /// handled.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            ViewModel.CloseGameCommand.Execute();

            return true;
        }

        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<GamesLobbyView, GamesLobbyViewModel>();
            // requests
            set.Bind(this)
               .For(view => view.Interaction)
               .To(viewModel => viewModel.Interaction)
               .OneWay();
            set.Apply();
        }

        #region UI 

        private void OnDismissKeyboardRequested(object sender, EventArgs e)
        {
            Context.HideKeyboard(View);
        }

        public ExtendedViewPager GameLobbyViewPager { get; set; }

        /// <summary>
        /// The setter unsubscribes from the previous interaction before subscribing to the new one,
        /// so only one handler is attached at a time.
        /// </summary>
        public IMvxInteraction Interaction
        {
            get => _interaction;

            set
            {
                if (_interaction != null) _interaction.Requested -= OnDismissKeyboardRequested;
                _interaction = value;
                _interaction.Requested += OnDismissKeyboardRequested;
            }
        }

        private void InitializeUi(View view)
        {
            //Main Pager View
            GameLobbyViewPager = view.FindViewById<ExtendedViewPager>(Resource.Id.gameLobbyViewPager);
            GameLobbyViewPager.PageSelected += OnPageSelected;

            //Bottom Navigation
            _gameLobbyTabs = view.FindViewById<TabLayout>(Resource.Id.gameLobbyTabs);
            // SetupWithViewPager creates the tabs from the pager; the direct call with null args
            // then builds the custom tab views once without selection styling.
            _gameLobbyTabs.SetupWithViewPager(GameLobbyViewPager);
            GameLobbyTabs_TabSelected(_gameLobbyTabs, null);
            _gameLobbyTabs.TabSelected -= GameLobbyTabs_TabSelected;
            _gameLobbyTabs.TabSelected += GameLobbyTabs_TabSelected;
        }
        
        private void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            View.Context.HideKeyboard(View);
        }

        public override void OnDestroyView()
        {
            GameLobbyViewPager.PageSelected -= OnPageSelected;
            _gameLobbyTabs.TabSelected -= GameLobbyTabs_TabSelected;
            _interaction.Requested -= OnDismissKeyboardRequested;
            base.OnDestroyView();
        }

        private void GameLobbyTabs_TabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {
            Typeface titleFont = TypefaceHelper.TitleFont(Activity.Assets);
            LayoutInflater layoutInflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            // Each tab view is inflated once and reused on later selections, with only its icon,
            // font and colours reapplied.
            if (_playersTabView == null)
            {
                _playersTabView = layoutInflater.Inflate(Resource.Layout.GameLobbyTabItem, _gameLobbyTabs, false);
            }
            _playersTabView.FindViewById<ImageView>(Resource.Id.ivIcon).SetImageResource(ResourceHelper.GetDrawableValue("ic_tab_game_lobby_player"));


            TextView tvPlayers = _playersTabView.FindViewById<TextView>(Android.Resource.Id.Text1);
            tvPlayers.Typeface = titleFont;
            _gameLobbyTabs.GetTabAt(0)?.SetCustomView(_playersTabView);

            
            TextView tvSetting = null;
            // The settings tab view is built only when the pager has more than one page; otherwise
            // tvSetting stays null.
            if (_gameLobbyTabs.TabCount > 1)
            {
                if (_settingsTabView == null)
                {
                    _settingsTabView = layoutInflater.Inflate(Resource.Layout.GameLobbyTabItem, _gameLobbyTabs, false);
                }
                _settingsTabView.FindViewById<ImageView>(Resource.Id.ivIcon).SetImageResource(ResourceHelper.GetDrawableValue("ic_tab_game_lobby_settings"));

                tvSetting = _settingsTabView.FindViewById<TextView>(Android.Resource.Id.Text1);
                tvSetting.Typeface = titleFont;
                _gameLobbyTabs.GetTabAt(1)?.SetCustomView(_settingsTabView);
            }

            // The initial call passes null args and stops here, after the tab views exist.
            if (e == null) return;

            //update player tab text size
            RelativeLayout.LayoutParams tabLayoutParams = _gameLobbyTabs.LayoutParameters as RelativeLayout.LayoutParams;
            DisplayMetrics metrics = new DisplayMetrics();
            Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
            // Half the width left after the tab margins and four 30 dp gaps; for 1080 px wide, 16
            // px margins each side and 30 dp = 90 px, (1080 - (32 + 360)) / 2 = 344 px per tab.
            int maxTabWidth = ((metrics.WidthPixels - (tabLayoutParams.MarginStart + tabLayoutParams.MarginEnd + (4 * (int)Conversions.DpToPx(30, _gameLobbyTabs)))) / 2);
            // The longer label is sized, with ties going to the settings label; its resulting size
            // is then copied to every tab label below, so both tabs share one text size.
            TextView longTextView = tvPlayers.Text.Length > (tvSetting?.Text.Length ?? 0) ? tvPlayers : tvSetting;
            longTextView.AdjustTextSize(maxTabWidth, 0, Conversions.SpToPx(18, _gameLobbyTabs));

            //update state of icons
            for (var i = 0; i < _gameLobbyTabs.TabCount; i++)
            {
                TabLayout.Tab tab = _gameLobbyTabs.GetTabAt(i);

                // Selection comes from the event's tab position, so only that tab gets full alpha
                // 255 and the secondary colour, and the others get 125 and transparent white.
                bool isSelectedTab = (i == e.Tab.Position);
                if (tab?.CustomView == null) continue;
                
                var icon = tab.CustomView.FindViewById<ImageView>(Resource.Id.ivIcon);
                TextView text = tab.CustomView.FindViewById<TextView>(Android.Resource.Id.Text1);
                if (icon != null)
                {
                    icon.ImageAlpha = isSelectedTab ? 255 : 125;
                }

                if (text != null)
                {
                    text.SetTextColor(isSelectedTab ? Colors.SecondaryTextColor.ToAndroidColor(-1) : Colors.TransparentWhiteTextColor.ToAndroidColor(-1));
                    text.SetTextSize(ComplexUnitType.Px, longTextView.TextSize);
                }
            }
        }

        #endregion

    }
}
