/*
 * Shows a game's final leaderboard as a list of player rows and lets the user share a screenshot
 * of it. OnCreateView inflates the layout, builds the UI and then wires the bindings. That order
 * matters because the bindings fill views that InitializeUi creates. Rows are rebuilt from the
 * view model's LeaderBoardPlayers on first display and on every change notification. Sharing first
 * checks the storage write permission. It captures the leaderboard container either straight away
 * or after the permission is granted in OnRequestPermissionsResult.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.Presenters.Attributes;
using MvvmCross.Presenters;
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Models.Games.Leaderboard;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Debugging.Views.SimulateShot
{
    public class GameResultsLeaderboardView : BaseFragment<GameResultsLeaderboardViewModel>, IMvxOverridePresentationAttribute
    {
        private static readonly int _imageCaptureRequestCode = 1;
        /// <summary>
        /// Built from the request code, so the capture file name stays fixed and each share reuses
        /// the same name.
        /// </summary>
        private static readonly string _imageCaptureStandardFilename = $"__TM_ImageCapture_{_imageCaptureRequestCode.ToString()}";
        private TextView _tvFinalResultTitle;
        private TextView _tvGameName;
        private LinearLayout _llResultsContainer;
        private FrameLayout _flLeaderboardContainerParent;
        private BigButton _btnShareResult;
        private ViewPager _vpGameResult;
        private TabLayout _tlGameResultDots;

        /// <summary>
        /// Kept in a field only so Dispose can release the chooser's source intent.
        /// </summary>
        private Intent _shareIntent;

        /// <summary>
        /// Guards Dispose so repeated calls release the views once.
        /// </summary>
        private bool _isDisposed = false;

        public GameResultsLeaderboardView()
        {
        }

        protected GameResultsLeaderboardView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.GameLeaderboardResultsContainer, container, false);
            InitializeUi(view);
            InitializeBindings();
            return view;
        }

        private void InitializeBindings()
        {
            // Only the game name is bound. Leaderboard rows are rebuilt by hand, since they are
            // created views rather than bound text.
            var set = this.CreateBindingSet<GameResultsLeaderboardView, GameResultsLeaderboardViewModel>();
            set.Bind(_tvGameName).To(vm => vm.GameName);
            set.Apply();
            // Draws the rows already present, because PropertyChanged reports only later changes.
            RefreshLeaderboardResults(ViewModel.LeaderBoardPlayers);
            // Removing before adding keeps a single subscription when the view is recreated for
            // this cached fragment. OnDestroyView removes it again.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.LeaderBoardPlayers))
            {
                RefreshLeaderboardResults(ViewModel.LeaderBoardPlayers);
            }
        }

        private void RefreshLeaderboardResults(List<GameLeaderBoardItem> leaderBoardPlayers)
        {
            // Skips the update if a change arrives before InitializeUi has created the container.
            if (_llResultsContainer != null)
            {
                // Clears the old rows first, so the rows always match the list one for one rather
                // than piling up.
                _llResultsContainer.RemoveAllViews();
                foreach (var leaderBoardPlayer in leaderBoardPlayers)
                {
                    _llResultsContainer.AddView(CreatePlayerRatingView(leaderBoardPlayer));
                }
            }
        }

        private View CreatePlayerRatingView(GameLeaderBoardItem boardItem)
        {
            if (boardItem == null)
                return null;

            // Each row fills the width. The margin that follows converts 4 dp to pixels with
            // rounding: at density 2.0 it is 2 × 4 + 0.5 = 8.5, cast to 8 px above each row.
            var ratingView = new PlayerRatingView(RequireContext(), false, false)
            {
                BackgroundColor = boardItem.Color.SystemColorToAndroidColor(),
                PlayerName = boardItem.Name,
                Rank = boardItem.CurrentRankString,
                TotalPoints = boardItem.PrimaryScore.ToString(),
                ShowFlag = boardItem.UsesFlagIcon,
                IsDouble = false,
                ScoreShortUnit = boardItem.ScoreShortUnit,
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };

            (ratingView.LayoutParameters as LinearLayout.LayoutParams)?.SetMargins(0, (int)(Context.Resources.DisplayMetrics.Density * 4 + 0.5f), 0, 0);
            // Applies the properties assigned above to the row's inner views.
            ratingView.SetProperties();
            return ratingView;
        }

        public override void OnDestroyView()
        {
            // Detaches handlers so the destroyed view and the view model hold no references back
            // to this fragment.
            if (_btnShareResult != null)
            {
                _btnShareResult.Click -= ShareResult_Click;
            }

            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }

            base.OnDestroyView();
        }

        public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            // Overrides the default presentation: the fragment goes into the
            // flHostViewFragmentContainer of the activity hosting ActivityFlowHostViewModel. It is
            // pushed on the back stack and cached for reuse.
            var attr = new MvxFragmentPresentationAttribute()
            {
                ActivityHostViewModelType = typeof(ActivityFlowHostViewModel),
                FragmentContentId = Resource.Id.flHostViewFragmentContainer,
                AddToBackStack = true,
                IsCacheableFragment = true
            };
            return attr;
        }

        private void InitializeUi(View view)
        {
            var titleTypeface = TypefaceHelper.TitleFont(Activity.Assets);
            var regularTypeface = TypefaceHelper.Regular(Activity.Assets);

            _tvFinalResultTitle = view.FindViewById<TextView>(Resource.Id.tvFinalResultTitle);
            _tvFinalResultTitle.Typeface = titleTypeface;
            // The title text is set here from the strings resources, not through binding.
            _tvFinalResultTitle.Text = Strings.GamesFinalResultText;

            _btnShareResult = view.FindViewById<BigButton>(Resource.Id.btnShareResult);
            // The share button is optional in the layout. Styling and the click handler apply only
            // when it is found.
            if (_btnShareResult != null)
            {
                _btnShareResult.CornerRadiusDp = Common.ButtonRadiusDp;
                _btnShareResult.Typeface = titleTypeface;
                _btnShareResult.Text = Strings.GamesPlayShareResultsButtonText;

                // Unsubscribing first prevents a double handler if InitializeUi runs again on the
                // same button.
                _btnShareResult.Click -= ShareResult_Click;
                _btnShareResult.Click += ShareResult_Click;
            }

            _tvGameName = view.FindViewById<TextView>(Resource.Id.tvGameName);

            _vpGameResult = view.FindViewById<ViewPager>(Resource.Id.vpGameResult);
            _tlGameResultDots = view.FindViewById<TabLayout>(Resource.Id.tlGameResultDots);
            // The dots follow the pager's pages. They stay hidden because the pager below is given
            // a single page.
            _tlGameResultDots.SetupWithViewPager(_vpGameResult, true);
            _tlGameResultDots.Visibility = ViewStates.Gone;
            _flLeaderboardContainerParent = view.FindViewById<FrameLayout>(Resource.Id.flLeaderboardContainerParent);

            var views = new List<View>();
            // The rows go into this vertical container. RefreshLeaderboardResults fills it, and
            // the ScrollView below lets a long leaderboard scroll within the single pager page.
            _llResultsContainer = new LinearLayout(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent),
                Orientation = Orientation.Vertical
            };

            var scrollView = new ScrollView(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };
            scrollView.AddView(_llResultsContainer);
            views.Add(scrollView);
            // The adapter serves the list holding only the ScrollView.
            var adapter = new GameResultsPagerAdapter(views);
            _vpGameResult.Adapter = adapter;
        }

        private void ShareResult_Click(object sender, EventArgs e)
        {
            var permissionCheck = ContextCompat.CheckSelfPermission(Activity, Android.Manifest.Permission.WriteExternalStorage);
            // Without the permission the capture is deferred. OnRequestPermissionsResult calls
            // GetScreenshot once the user grants it.
            if (permissionCheck != Android.Content.PM.Permission.Granted)
            {
                // The same request code is checked in OnRequestPermissionsResult.
                RequestPermissions(new string[] { Android.Manifest.Permission.WriteExternalStorage }, Common.PermissionsRequestCode);
            }
            else
            {
                GetScreenshot();
            }
        }

        private void GetScreenshot()
        {
            // Hides the share button while the container is captured, so it does not appear in the
            // image. It is restored right after the chooser is launched.
            _btnShareResult.Visibility = ViewStates.Invisible;
            _shareIntent = _flLeaderboardContainerParent.ShareViewScreenshot(Activity, _imageCaptureStandardFilename);
            // Shows a system chooser for the screenshot intent, titled with the share button's
            // text, and tags it with the image capture request code.
            StartActivityForResult(Intent.CreateChooser(_shareIntent, Strings.GamesPlayShareResultsButtonText), _imageCaptureRequestCode);
            _btnShareResult.Visibility = ViewStates.Visible;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == Common.PermissionsRequestCode)
            {
                // A denied or cancelled request leaves an empty or non-granted result, so nothing
                // happens and the user must tap share again.
                if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
                {
                    GetScreenshot();
                }
            }
            else
            {
                // Other request codes go to the base fragment untouched.
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            // Managed wrappers are released only on explicit disposal. During finalization only
            // the flag is set and the base is called.
            if (disposing)
            {
                _tlGameResultDots?.Dispose();
                _vpGameResult?.Dispose();
                _flLeaderboardContainerParent?.Dispose();
                _llResultsContainer?.Dispose();
                _tvGameName?.Dispose();
                _tvFinalResultTitle?.Dispose();
                _shareIntent?.Dispose();
                if (_btnShareResult != null)
                {
                    // The handler is detached before the button is disposed, so the button no
                    // longer refers to this fragment.
                    _btnShareResult.Click -= ShareResult_Click;
                    _btnShareResult?.Dispose();
                }
            }

            _isDisposed = true;
            base.Dispose(disposing);
        }

    }
}
