/*
 * Shows the player's profile tab and, for a temporary user, a sign-in screen whose embedded
 * WebView also acts as the OIDC client's browser. OnCreateView inflates the layout. InitializeUi
 * then looks up the views, places chart and metric views into the stats tiles and attaches the web
 * view client, and only after that InitializeBindings ties those fields to the view model.
 * OnResume hands the fragment to the view model as its Browser, and the view model's sign-in calls
 * InvokeAsync, which loads the start URL and returns a task that the web view client's
 * LoginCompleted event completes. OnDestroyView detaches the web view handlers and cancels any
 * pending sign-in.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using Google.Android.Material.AppBar;
using IdentityModel.OidcClient.Browser;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using SyvaTro.AppCore.UiComponents;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Views.Player.Profile;
using SyvaTro.DrivingRangeApp.Droid.Widgets.Android;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using SyvaTro.DrivingRangeApp.Models.Friends;
using SyvaTro.DrivingRangeApp.ViewModels.Player;
using AView = Android.Views.View;
using MvvmCross.Plugin.Color;
using MvvmCross.Plugin.Color.Platforms.Android.Binding;
using Serilog;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Player
{
    /// <summary>
    /// Fragment bound to PlayerProfileTabViewModel; implementing IBrowser lets the OIDC client run
    /// its sign-in through this fragment's own WebView.
    /// </summary>
    public class PlayerProfileTabView : BaseFragment<PlayerProfileTabViewModel>, IBrowser
    {
        /// <summary>
        /// Completion source of the sign-in in progress. It is null until the first InvokeAsync and
        /// is replaced on each attempt. The login handler completes it, and a later attempt or
        /// OnDestroyView cancels it.
        /// </summary>
        private TaskCompletionSource<BrowserResult> _loginTask;
        /// <summary>
        /// Backing field for IsRoundsScoreViewEmpty, written only through its setter.
        /// </summary>
        private bool _isRoundsScoreViewEmpty;
        private Button _registerButton;
        private Button _signInButton;
        private Button _createProfileLaterButton;
        private ConstraintLayout _signInContainer;
        private ScrollView _overviewScrollView;
        private WebView _oidcWebView;
        private OidcWebViewClient _webViewClient;
        private ImageView _headerSettingsIcon;
        private PlayerProfileAvatarView _avatarView;
        private PlayerProfileMyBagButton _myBagButtonView;
        private TextView _statsText;
        private StatsTile _fairwaysButton;
        private StatsTile _greensInRegulationButton;
        private StatsTile _driveStatsButton;
        private StatsTile _scoresByPar;
        private StatsTile _roundsScoreStatsButton;
        private HandicapButton _handicapButton;
        private TextView _createProfileTitleText;
        private TextView _personalisedBagInfoText;
        private TextView _progressText;
        private TextView _insightsText;
        private ImageView _settingsImage;
        private AppBarLayout _appBarLayout;
        private FriendsSectionView _friendsSectionView;
        private TextView _averageTitle;
        private TextView _averageValue;
        private TextView _averageUnit;
        private TextView _longestTitle;
        private TextView _longestValue;
        private TextView _longestUnit;
        private TextView _roundsNumberView;
        private TextView _averageScoreView;
        private TextView _trendView;
        /// <summary>
        /// Chart views are created in code rather than found in the layout. Each is placed into its
        /// stats tile by an Add...Tile method and receives its chart through a DataContext binding.
        /// </summary>
        private QuavitoSkiaChartView _fairwaysSkia;
        private QuavitoSkiaChartView _greensSkia;
        private QuavitoSkiaChartView _scoresByParSkia;
        private QuavitoSkiaChartView _roundsScoreSkiaChart;

        public override AView OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with attachToRoot false because the framework attaches the returned view to
            // the container itself.
            var view = inflater.Inflate(Resource.Layout.profile_tab_new, container, false);

            // InitializeUi must come first, because the bindings target the fields it assigns and
            // those fields must already hold the views.
            InitializeUi(view);
            InitializeBindings();

            return view;
        }

        public override void OnViewCreated(AView view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Each friends section state the view model emits is passed to FriendsSectionState,
            // which pushes it into the friends view.
            ViewModel.FriendsSectionStateObservable()
                .Observe(state => FriendsSectionState(state));
        }

        public override void OnResume()
        {
            base.OnResume();

            // Re-registered on every resume so the view model's sign-in goes through this
            // fragment's WebView; the null check skips this while no view model is attached.
            if (ViewModel != null)
            {
                ViewModel.Browser = this;
            }
        }

        public override void OnDestroyView()
        {
            // Removing a handler that was never added does nothing, so this is harmless when
            // InvokeAsync never ran.
            _webViewClient.PageLoaded -= WebViewClientPageLoaded;
            _webViewClient.LoginCompleted -= WebViewClientOnLoginCompleted;

            // Cancelling lets a caller awaiting InvokeAsync finish with a cancellation once the
            // WebView is gone; TrySetCanceled does nothing if the task already completed.
            _loginTask?.TrySetCanceled();

            base.OnDestroyView();
        }

        public Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            // Each sign-in attempt replaces the completion source. The returned task finishes only
            // when WebViewClientOnLoginCompleted sets a result, or when OnDestroyView or a later
            // attempt cancels it.
            _loginTask?.TrySetCanceled();
            _loginTask = new TaskCompletionSource<BrowserResult>();
            // Removing both handlers before adding them leaves exactly one subscription each
            // across repeated attempts; each handler also unsubscribes itself once it fires.
            _webViewClient.PageLoaded -= WebViewClientPageLoaded;
            _webViewClient.LoginCompleted -= WebViewClientOnLoginCompleted;
            _webViewClient.PageLoaded += WebViewClientPageLoaded;
            _webViewClient.LoginCompleted += WebViewClientOnLoginCompleted;

            // Session cookies are cleared first so the login page starts without an earlier
            // session. The page loads only when the removal reports back through Callback, which
            // runs whatever action the static OnReceivedValue holds at that moment.
            CookieManager.Instance.RemoveSessionCookies(new Callback());
            Callback.OnReceivedValue = () =>
                                       {
                                           // Cache is cleared and disabled and JavaScript enabled
                                           // before the start URL loads; WebViewClientPageLoaded
                                           // later makes the WebView visible.
                                           _oidcWebView.ClearCache(true);
                                           _oidcWebView.Settings.CacheMode = CacheModes.NoCache;
                                           _oidcWebView.Settings.SetAppCacheEnabled(false);
                                           _oidcWebView.Settings.JavaScriptEnabled = true;
                                           _oidcWebView.LoadUrl(options.StartUrl);
                                       };

            return _loginTask.Task;
        }

        private void InitializeBindings()
        {
            // Disposing the binding set applies every binding described in it, including those
            // added by the Bind... helpers called inside this block.
            using (var bindingSet = this.CreateBindingSet<PlayerProfileTabView, PlayerProfileTabViewModel>())
            {
                // TemporaryUser switches the whole screen: when true the sign-in container shows
                // and the overview and app bar are hidden, and when false the reverse.
                bindingSet.Bind(_signInContainer).For(v => v.BindVisible()).To(vm => vm.TemporaryUser);
                bindingSet.Bind(_overviewScrollView).For(v => v.BindHidden()).To(vm => vm.TemporaryUser);
                bindingSet.Bind(_appBarLayout).For(v => v.BindHidden()).To(vm => vm.TemporaryUser);
                bindingSet.Bind(_createProfileTitleText).To(vm => vm.TitleText);
                bindingSet.Bind(_personalisedBagInfoText).To(vm => vm.PersonalizedBagText);
                bindingSet.Bind(_progressText).To(vm => vm.FollowProgressText);
                bindingSet.Bind(_insightsText).To(vm => vm.GetInsightsText);
                // The sign-in container's settings image and the header icon both run
                // ShowSettingsCommand, so settings can be reached in either state.
                bindingSet.Bind(_settingsImage).For(v => v.BindClick()).To(vm => vm.ShowSettingsCommand);
                bindingSet.Bind(_friendsSectionView).For(v => v.BindClick()).To(vm => vm.NavigateToFriendsCommand);
                bindingSet.Bind(_friendsSectionView).For(v => v.BindVisible()).To(vm => vm.IsFriendsEnabled);
                bindingSet.Bind(_signInButton).For(v => v.Text).To(vm => vm.SignInText);
                // A button bound without For uses its default click binding, so these bindings run
                // the sign-in and register commands.
                bindingSet.Bind(_signInButton).To(vm => vm.SignInCommand);
                bindingSet.Bind(_registerButton).For(v => v.Text).To(vm => vm.RegisterText);
                bindingSet.Bind(_registerButton).To(vm => vm.RegisterCommand);
                bindingSet.Bind(_headerSettingsIcon).For(v => v.BindClick()).To(vm => vm.ShowSettingsCommand);
                bindingSet.Bind(_handicapButton).For(v => v.Title).To(vm => vm.TMHandicapButtonTitle);
                bindingSet.Bind(_handicapButton).For(v => v.HandicapString).To(vm => vm.DisplayHandicap);
                bindingSet.Bind(_handicapButton).For(v => v.HandicapChange).To(vm => vm.HandicapChange);
                bindingSet.Bind(_handicapButton).For(v => v.HandicapChangeString).To(vm => vm.DisplayHandicapChange);
                bindingSet.Bind(_handicapButton).For(v => v.BindClick()).To(vm => vm.ShowHandicapCommand);
                bindingSet.Bind(_avatarView).For(v => v.PlayerName).To(vm => vm.PlayerName);
                bindingSet.Bind(_avatarView).For(v => v.PlayerNickname).To(vm => vm.PlayerNickname);
                bindingSet.Bind(_avatarView).For(v => v.ProfilePictureUrl).To(vm => vm.ProfilePictureUrl);
                bindingSet.Bind(_avatarView).For(v => v.BindClick()).To(vm => vm.ShowEditProfileCommand);
                bindingSet.Bind(_myBagButtonView).For(v => v.ClickCommand).To(vm => vm.ShowMyBagCommand);
                bindingSet.Bind(_myBagButtonView).For(v => v.ButtonTitle).To(vm => vm.MyBagTitle);

                bindingSet.Bind(_statsText).For(v => v.BindText()).To(vm => vm.StatsText);

                // Each helper binds one tile's title and content to the Model of that tile's own
                // chart view model.
                BindFairwaysStats(bindingSet);

                BindGreensStats(bindingSet);

                BindRoundsScoreStats(bindingSet);

                BindDriveStats(bindingSet);

                BindScoresByPar(bindingSet);
            }
        }

        private void BindScoresByPar(MvxFluentBindingDescriptionSet<PlayerProfileTabView, PlayerProfileTabViewModel> set)
        {
            set.Bind(_scoresByPar.TitleView).For(v => v.BindText()).To(vm => vm.ScoresByParViewModel.Model.Title);
            set.Bind(_scoresByParSkia).For(v => v.DataContext).To(vm => vm.ScoresByParViewModel.Model.Chart);
        }

        private void BindRoundsScoreStats(MvxFluentBindingDescriptionSet<PlayerProfileTabView, PlayerProfileTabViewModel> set)
        {
            set.Bind(_roundsScoreStatsButton.TitleView).For(v => v.BindText()).To(vm => vm.RoundScoresChartViewModel.Model.Title);

            set.Bind(_roundsScoreSkiaChart).For(v => v.DataContext).To(vm => vm.RoundScoresChartViewModel.Model.Chart);
            set.Bind(_averageScoreView).For(v => v.BindText()).To(vm => vm.RoundScoresChartViewModel.Model.AverageScoreValue);
            // Model colors pass through MvxNativeColorValueConverter to become Android colors
            // before BindTextColor applies them.
            set.Bind(_averageScoreView).For(v => v.BindTextColor()).To(vm => vm.RoundScoresChartViewModel.Model.AverageScoreTextColor).WithConversion<MvxNativeColorValueConverter>();
            set.Bind(_roundsNumberView).For(v => v.BindText()).To(vm => vm.RoundScoresChartViewModel.Model.RoundsNumberValue);
            set.Bind(_roundsNumberView).For(v => v.BindTextColor()).To(vm => vm.RoundScoresChartViewModel.Model.RoundsNumberTextColor).WithConversion<MvxNativeColorValueConverter>();
            set.Bind(_trendView).For(v => v.BindText()).To(vm => vm.RoundScoresChartViewModel.Model.TrendValue);
            set.Bind(_trendView).For(v => v.BindTextColor()).To(vm => vm.RoundScoresChartViewModel.Model.TrendTextColor).WithConversion<MvxNativeColorValueConverter>();
            set.Bind(_trendView).For(v => v.BindVisible()).To(vm => vm.RoundScoresChartViewModel.Model.IsTrendVisible);
            // Binding to the fragment itself lets the empty flag resize the average score text
            // through the IsRoundsScoreViewEmpty setter.
            set.Bind(this).For(v => v.IsRoundsScoreViewEmpty).To(vm => vm.RoundScoresChartViewModel.Model.IsEmpty);
        }

        /// <summary>
        /// Binding target only. The setter sets the average score text to 40sp while the rounds
        /// score model reports IsEmpty true, and to 50sp when it is false.
        /// </summary>
        public bool IsRoundsScoreViewEmpty
        {
            get => _isRoundsScoreViewEmpty;
            set
            {
                _isRoundsScoreViewEmpty = value;
                _averageScoreView.SetTextSize(ComplexUnitType.Sp, _isRoundsScoreViewEmpty ? 40 : 50);
            }
        }

        private void BindGreensStats(MvxFluentBindingDescriptionSet<PlayerProfileTabView, PlayerProfileTabViewModel> set)
        {
            set.Bind(_greensInRegulationButton.TitleView).For(v => v.BindText()).To(vm => vm.GreensInRegulationChartViewModel.Model.Title);
            set.Bind(_greensSkia).For(v => v.DataContext).To(vm => vm.GreensInRegulationChartViewModel.Model.Chart);
        }

        private void BindFairwaysStats(MvxFluentBindingDescriptionSet<PlayerProfileTabView, PlayerProfileTabViewModel> set)
        {
            set.Bind(_fairwaysButton.TitleView).For(v => v.BindText()).To(vm => vm.FairwaysViewModel.Model.Title);
            set.Bind(_fairwaysSkia).For(v => v.DataContext).To(vm => vm.FairwaysViewModel.Model.Chart);
        }

        private void BindDriveStats(MvxFluentBindingDescriptionSet<PlayerProfileTabView, PlayerProfileTabViewModel> set)
        {
            set.Bind(_driveStatsButton.TitleView).For(v => v.BindText()).To(vm => vm.DriveNumbersViewModel.Model.Title);
            // Both drive titles share the model's TextColor, and both unit labels show the same
            // Unit value.
            set.Bind(_averageTitle).For(v => v.BindTextColor()).To(vm => vm.DriveNumbersViewModel.Model.TextColor).WithConversion<MvxNativeColorValueConverter>();
            set.Bind(_longestTitle).For(v => v.BindTextColor()).To(vm => vm.DriveNumbersViewModel.Model.TextColor).WithConversion<MvxNativeColorValueConverter>();

            set.Bind(_averageTitle).For(v => v.BindText()).To(vm => vm.DriveNumbersViewModel.Model.AverageDriveTitle);
            set.Bind(_averageValue).For(v => v.BindText()).To(vm => vm.DriveNumbersViewModel.Model.AverageDriveValue);
            set.Bind(_averageUnit).For(v => v.BindText()).To(vm => vm.DriveNumbersViewModel.Model.Unit);
            set.Bind(_longestTitle).For(v => v.BindText()).To(vm => vm.DriveNumbersViewModel.Model.LongestDriveTitle);
            set.Bind(_longestValue).For(v => v.BindText()).To(vm => vm.DriveNumbersViewModel.Model.LongestDriveValue);
            set.Bind(_longestUnit).For(v => v.BindText()).To(vm => vm.DriveNumbersViewModel.Model.Unit);
        }

        private void WebViewClientPageLoaded(object sender, WebViewEventArgs e)
        {
            // The WebView becomes visible only once a loaded URL contains the view model's
            // LoginUri, and pages before that leave its visibility unchanged. The handler then
            // removes itself so later pages do not repeat this.
            if (e.Url != null && e.Url.Contains(ViewModel.LoginUri))
            {
                _oidcWebView.Visibility = ViewStates.Visible;
                _webViewClient.PageLoaded -= WebViewClientPageLoaded;
            }
        }

        private void WebViewClientOnLoginCompleted(object sender, WebViewEventArgs e)
        {
            // The URL that completed the login becomes the BrowserResult response handed back to
            // the OIDC client. Before that, the WebView is hidden and the handler unsubscribes;
            // afterwards the soft keyboard is hidden.
            _oidcWebView.Visibility = ViewStates.Gone;
            _webViewClient.LoginCompleted -= WebViewClientOnLoginCompleted;
            _loginTask.SetResult(new BrowserResult { Response = e.Url });
            Context.HideKeyboard(View);
        }

        private void InitializeUi(AView view)
        {
            // Looks up the views the bindings use, so these IDs must exist in profile_tab_new.
            _createProfileTitleText = view.FindViewById<TextView>(Resource.Id.createProfileTitle);
            _personalisedBagInfoText = view.FindViewById<TextView>(Resource.Id.personalisedBagInfo);
            _progressText = view.FindViewById<TextView>(Resource.Id.progressText);
            _insightsText = view.FindViewById<TextView>(Resource.Id.insightsText);
            _settingsImage = view.FindViewById<ImageView>(Resource.Id.settingsImage);
            _appBarLayout = view.FindViewById<AppBarLayout>(Resource.Id.appBarLayout);
            _registerButton = view.FindViewById<Button>(Resource.Id.registerButton);
            _signInButton = view.FindViewById<Button>(Resource.Id.signInButton);
            _createProfileLaterButton = view.FindViewById<Button>(Resource.Id.createProfileLater);
            _friendsSectionView = view.FindViewById<FriendsSectionView>(Resource.Id.friendsSectionView);
            _headerSettingsIcon = view.FindViewById<ImageView>(Resource.Id.settings_icon);
            _headerSettingsIcon.SetTestIdentifier("SettingsButton");
            _avatarView = view.FindViewById<PlayerProfileAvatarView>(Resource.Id.avatarView);
            _myBagButtonView = view.FindViewById<PlayerProfileMyBagButton>(Resource.Id.myBagButtonView);
            _handicapButton = view.FindViewById<HandicapButton>(Resource.Id.handicapButton);
            _statsText = view.FindViewById<TextView>(Resource.Id.statsText);

            // The tile helpers create or inflate each tile's content and keep references to its
            // inner views for the bindings.
            AddGreensTile(view);
            AddRoundsScoreTile(view);
            AddDriveTile(view);
            AddFairwaysTile(view);
            AddScoresByParTile(view);

            _signInContainer = view.FindViewById<ConstraintLayout>(Resource.Id.signInContainer);
            _overviewScrollView = view.FindViewById<ScrollView>(Resource.Id.overviewScrollView);

            // The WebView must be found before AddWebViewClient attaches the client to it.
            _oidcWebView = view.FindViewById<WebView>(Resource.Id.OidcWebView);
            _avatarView.IsAvatarCameraVisible = false;
            _avatarView.ImageBackgroundColor = ColorExtensions.ToAndroidColor(Colors.SyvaTroOrange, -1);

            AddWebViewClient();
            AdjustSignInContainer();
        }

        private void AddScoresByParTile(AView view)
        {
            _scoresByPar = view.FindViewById<StatsTile>(Resource.Id.scoresByParTile);
            // If the tile is not found, the null-conditional call skips adding the chart, but the
            // chart view is still created and later bound.
            _scoresByParSkia = new QuavitoSkiaChartView(Context);
            _scoresByPar?.AddViewToContainer(_scoresByParSkia);
        }

        private void AddRoundsScoreTile(AView view)
        {
            _roundsScoreStatsButton = view.FindViewById<StatsTile>(Resource.Id.roundsScoreTile);
            // Inflated without a parent, so layout params for the tile container are supplied
            // explicitly; a null result stops view creation with InvalidOperationException.
            var roundsScoreMetricView = LayoutInflater.Inflate(Resource.Layout.profile_rounds_score_tile, null);

            if (roundsScoreMetricView == null)
            {
                throw new System.InvalidOperationException("Rounds Score Tile error");
            }

            _roundsNumberView = roundsScoreMetricView.FindViewById<TextView>(Resource.Id.roundsNumberMetricView);
            _averageScoreView = roundsScoreMetricView.FindViewById<TextView>(Resource.Id.averageScoreMetricView);
            _trendView = roundsScoreMetricView.FindViewById<TextView>(Resource.Id.trendMetricView);
            // Full width and wrap-content height, aligned to the container's end. The metrics view
            // is added before the chart, so it comes first in the container.
            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            layoutParams.AddRule(LayoutRules.AlignParentEnd, Resource.Id.roundsScoreTile);
            _roundsScoreStatsButton?.AddViewToContainer(roundsScoreMetricView, layoutParams);
            _roundsScoreSkiaChart = new QuavitoSkiaChartView(Context);
            _roundsScoreStatsButton?.AddViewToContainer(_roundsScoreSkiaChart);
        }

        private void AddGreensTile(AView view)
        {
            _greensInRegulationButton = view.FindViewById<StatsTile>(Resource.Id.greensTile);
            _greensSkia = new QuavitoSkiaChartView(Context);
            _greensInRegulationButton?.AddViewToContainer(_greensSkia);
        }

        private void AddFairwaysTile(AView view)
        {
            _fairwaysButton = view.FindViewById<StatsTile>(Resource.Id.fairwaysTile);
            _fairwaysSkia = new QuavitoSkiaChartView(Context);
            _fairwaysButton?.AddViewToContainer(_fairwaysSkia);
        }

        private void AddDriveTile(AView view)
        {
            _driveStatsButton = view.FindViewById<StatsTile>(Resource.Id.drivesTitleTile);
            // Inflated without a parent like the rounds tile; a null result throws before any
            // inner view lookup.
            var driveMetricView = LayoutInflater.Inflate(Resource.Layout.profile_drive_tile, null);

            if (driveMetricView == null)
            {
                throw new System.InvalidOperationException("Drive Tile error");
            }

            // Placed below the drivesContentTile view with a 4dp bottom margin, converted to
            // pixels for the current Context.
            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            layoutParams.AddRule(LayoutRules.Below, Resource.Id.drivesContentTile);
            layoutParams.BottomMargin = (int)Conversions.DpToPx(4, Context);

            _averageTitle = driveMetricView.FindViewById<TextView>(Resource.Id.average_title);
            _averageValue = driveMetricView.FindViewById<TextView>(Resource.Id.average_value);
            _averageUnit = driveMetricView.FindViewById<TextView>(Resource.Id.average_unit);
            _longestTitle = driveMetricView.FindViewById<TextView>(Resource.Id.longest_title);
            _longestValue = driveMetricView.FindViewById<TextView>(Resource.Id.longest_value);
            _longestUnit = driveMetricView.FindViewById<TextView>(Resource.Id.longest_unit);
            // The six inner text views are looked up before the metric view is added, so the
            // bindings can reach them even if the tile lookup returned null.
            _driveStatsButton?.AddViewToContainer(driveMetricView, layoutParams);
        }

        private void AddWebViewClient()
        {
            // The client is constructed with the app's callback URI. Its PageLoaded and
            // LoginCompleted events drive the sign-in started in InvokeAsync.
            _webViewClient = new OidcWebViewClient("com.syvatro.rangeapp://oauth");
            _oidcWebView.SetWebViewClient(_webViewClient);
        }

        private void AdjustSignInContainer()
        {
            // Prepares the sign-in screen regardless of layout defaults: the settings icon is set
            // and tinted white, the "later" button is hidden and the sign-in button shown.
            var settingsIconDrawable = ContextCompat.GetDrawable(Context, Resource.Drawable.settings);
            _settingsImage.SetImageDrawable(settingsIconDrawable);
            _settingsImage.SetColorFilter(Color.White);
            _createProfileLaterButton.Visibility = ViewStates.Gone;
            _signInButton.Visibility = ViewStates.Visible;

            _registerButton.SetTestIdentifier("ProfileTab_CreateTab_CreateWithEmailID");
            _signInButton.SetTestIdentifier("ProfileTab_CreateTab_CreateWithFaceBookID");
        }

        private void FriendsSectionState(ProfileFriendsSectionState state)
        {
            // Copies the emitted state's title, text, request flag and images into the view's own
            // State type.
            _friendsSectionView.SetState(new FriendsSectionView.State(state.Title, state.Text, state.HasRequests, state.Images));
        }

        /// <summary>
        /// Java-bridged value callback for RemoveSessionCookies. It holds no data of its own and
        /// forwards each call to the static OnReceivedValue, ignoring the value passed in.
        /// </summary>
        private class Callback : Java.Lang.Object, IValueCallback
        {
            /// <summary>
            /// Static, so one action is shared by every instance and every fragment; InvokeAsync
            /// overwrites it on each attempt.
            /// </summary>
            public static Action OnReceivedValue { get; set; }
            public void OnReceiveValue(Java.Lang.Object value)
            {
                OnReceivedValue?.Invoke();
            }
        }
    }
}
