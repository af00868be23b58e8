/*
 * Shows the final results of a game and offers play again, share and quit buttons. Game name and
 * winner texts are bound from GameResultsViewModel, and a property-changed handler toggles the
 * secondary winners line. Sharing takes one of two paths. If the layout has a leaderboard
 * container, the container is captured as a screenshot after the storage permission is granted,
 * possibly through a permission request. Otherwise the view model's share command is run. The
 * fragment is placed in the activity flow host with no back stack entry, and the back button runs
 * the quit command.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyvaTro.AppCore.Utility;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Games;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Games.Game
{
    public class GameResultsView : BaseFragment<GameResultsViewModel>, IMvxOverridePresentationAttribute
    {
        private BigButton _btnPlayAgain;
        private BigButton _btnShareResult;
        private BigButton _btnQuitGame;
        private TextView _tvFinalResultTitle;
        private TextView _tvFinalResultsWinners;
        private TextView _tvFinalResultsTrophyType;
        private TextView _tvGameName;
        private TextView _tvSecondaryWinners;

        private static readonly int _imageCaptureRequestCode = 1;
        /// <summary>
        /// With request code 1 this gives the fixed name "__TM_ImageCapture_1", so each capture
        /// uses the same file name.
        /// </summary>
        private static readonly string _imageCaptureStandardFilename =  "__TM_ImageCapture_" + _imageCaptureRequestCode;

        /// <summary>
        /// Only looked up, not required; ShareResult_Click uses whether it is null to pick the
        /// sharing path.
        /// </summary>
        private View _leaderboardContainer;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.GameResultsView, container, false);
            InitializeUi(view);
            InitializeBindings();
            return view;
        }


        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }
        
        public override bool OnBackButtonPressed()
        {
            // Back always quits the game through the view model and returns true, marking the
            // press as handled.
            ViewModel.QuitGameCommand.Execute();
            return true;
        }

        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<GameResultsView, GameResultsViewModel>();
            set.Bind(_tvGameName).To(vm => vm.GameName);
            set.Bind(_tvFinalResultsWinners).To(vm => vm.WinnerName);
            set.Bind(_tvSecondaryWinners).To(vm => vm.SecondaryWinnerName);
            set.Apply();            
            // Removing first keeps a single subscription if the view is created again for the same
            // view model.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Runs only when one of these two properties changes, so until then the secondary line
            // keeps the visibility set in the layout.
            if (e.PropertyName == nameof(ViewModel.SecondaryWinnerName) || e.PropertyName == nameof(ViewModel.GameName))
            {
                // A null GameName hides the line; the secondary winners line is shown
                // only for the game whose name matches this exact, case-sensitive text.
                if(string.Equals(ViewModel.GameName, "HIT IT!"))
                {
                    _tvSecondaryWinners.Visibility = ViewStates.Visible;
                }
                else
                {
                    _tvSecondaryWinners.Visibility = ViewStates.Gone;
                }
            }
        }

        public override void OnDestroyView()
        {
            if(_btnShareResult != null)
            {
                _btnShareResult.Click -= ShareResult_Click;
            }
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }
            base.OnDestroyView();
        }

        #region ActivityPresentationAttribute override

        /// <summary>
        /// Overrides the presentation for this view. It goes into the activity flow host's content
        /// frame, is not added to the back stack, and is not cached, so back cannot return to it.
        /// </summary>
        public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            var attribute = new MvxFragmentPresentationAttribute()
            {
                ActivityHostViewModelType = typeof(ActivityFlowHostViewModel),
                FragmentContentId = Resource.Id.activityFlowHostViewContentFrame,
                AddToBackStack = false,
                IsCacheableFragment = false
            };
            return attribute;
        }

        #endregion

        #region Private Methods

        private void InitializeUi(View view)
        {
            var titleFont = TypefaceHelper.TitleFont(Activity.Assets);
            var regularFont = TypefaceHelper.Regular(Activity.Assets);

            _btnPlayAgain = view.FindViewById<BigButton>(Resource.Id.btnPlayAgain);
            _btnPlayAgain.Typeface = titleFont;
            _btnPlayAgain.Text = Strings.GamesPlayAgainButtonText;
            _btnPlayAgain.CornerRadiusDp = Common.ButtonRadiusDp;
            _btnPlayAgain.SetTestIdentifier("GameResult_PlayAgainButtonID");
            
            _btnShareResult = view.FindViewById<BigButton>(Resource.Id.btnShareResult);
            // The share button, title and game name views are optional per layout and are
            // null-checked; the other views are used as if always present.
            if (_btnShareResult != null)
            {
                _btnShareResult.Typeface = titleFont;
                // The button text depends on IsPhone: one string for phones, another for other
                // devices.
                _btnShareResult.Text = IsPhone ? Strings.FinalResults : Strings.GamesPlayShareResultsButtonText;
                _btnShareResult.CornerRadiusDp = Common.ButtonRadiusDp;
                _btnShareResult.BackgroundColor = Colors.ButtonDarkGrey.ToAndroidColor();
                _btnShareResult.SetTestIdentifier("GameResult_ShareResultsButtonID");
                _btnShareResult.Click += ShareResult_Click;
            }

            _btnQuitGame = view.FindViewById<BigButton>(Resource.Id.btnQuitGame);
            _btnQuitGame.Typeface = titleFont;
            _btnQuitGame.Text = Strings.GamesEndGameButtonText;
            _btnQuitGame.CornerRadiusDp = Common.ButtonRadiusDp;
            _btnQuitGame.BackgroundColor = Colors.ButtonRed.ToAndroidColor();
            _btnQuitGame.SetTestIdentifier("GameResult_QuitGameButtonID");

            _tvFinalResultTitle = view.FindViewById<TextView>(Resource.Id.tvFinalResultTitle);
            if (_tvFinalResultTitle != null)
            {
                _tvFinalResultTitle.Typeface = titleFont;
                _tvFinalResultTitle.Text = Strings.GamesFinalResultText;
            }
            _tvGameName = view.FindViewById<TextView>(Resource.Id.tvGameName);
            if(_tvGameName != null)
            {
                _tvGameName.Typeface = titleFont;
                // A placeholder only; the GameName binding applied afterwards in
                // InitializeBindings sets this text from the view model.
                _tvGameName.Text = Strings.GamesFinalResultText;
            }
            
            _tvFinalResultsWinners = view.FindViewById<TextView>(Resource.Id.tvFinalResultsWinners);
            _tvFinalResultsWinners.Typeface = titleFont;
            _tvSecondaryWinners = view.FindViewById<TextView>(Resource.Id.tvSecondaryWinners);
            _tvSecondaryWinners.Typeface = titleFont;

            _tvFinalResultsTrophyType = view.FindViewById<TextView>(Resource.Id.tvFinalResultsTrophyType);
            _tvFinalResultsTrophyType.Typeface = titleFont;
            _leaderboardContainer = view.FindViewById<LinearLayout>(Resource.Id.leaderboardContainer);
        }

        private void ShareResult_Click(object sender, EventArgs e)
        {
            if (_leaderboardContainer != null)
            {
                // The screenshot path is used only with a leaderboard container, and the capture
                // waits until write access to external storage is granted.
                if (ContextCompat.CheckSelfPermission(Activity, Android.Manifest.Permission.WriteExternalStorage) != Android.Content.PM.Permission.Granted)
                {
                    // The request code must match the case in OnRequestPermissionsResult, or
                    // the screenshot is never taken after the grant.
                    RequestPermissions(new string[] { Android.Manifest.Permission.WriteExternalStorage }, Common.PermissionsRequestCode);
                }
                else
                {
                    GetScreenshot();
                }
            }
            else
            {
                // Without a leaderboard container, sharing is left entirely to the view model
                // command.
                isStarted = false;
                ViewModel.ShareResultsCommand.Execute();

            }
        }

        private void GetScreenshot()
        {
            var intent = UIHelpers.ShareViewScreenshot(_leaderboardContainer, Activity, _imageCaptureStandardFilename);
            // The chooser is started with request code 1, the same number used in the capture file
            // name.
            StartActivityForResult(Intent.CreateChooser(intent, Strings.GamesPlayShareResultsButtonText), _imageCaptureRequestCode);
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            switch (requestCode)
            {
                case Common.PermissionsRequestCode:
                    // An empty result array counts as not granted, so in that case no screenshot
                    // is taken and nothing else happens.
                    if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                    {
                        GetScreenshot();
                    }
                    break;
                default:
                    // Other request codes go to the base fragment.
                    base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                    break;
            }
        }
        #endregion
    }
}
