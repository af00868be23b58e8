/*
 * Warns a user on a temporary account during bay-selection onboarding and lets them carry on, sign
 * in or create a profile. ViewAppeared decides whether to show the warning or pass straight
 * through by continuing the onboarding flow. Signing in and creating a profile both end the
 * current session activity and force-close the activity flow, with IsSignInClicked marked as
 * clicked first.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System.Threading.Tasks;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection
{
    public class TempUserWarningViewModel : BaseActivityFlowViewModel
    {
        /// <summary>
        /// Remembers that the warning has already been shown, so the next appearance continues the
        /// flow instead of showing it again.
        /// </summary>
        private bool _isRedirected;
        private readonly ISettingsService _settingsService;
        private readonly ISessionService _sessionService;
        private string _title;

        public TempUserWarningViewModel(IMvxNavigationService navigationService,
            IQuavitoEventService eventService,
            ISettingsService settingsService,
            INavigationFlowService navigationFlowService,
            ISessionService sessionService) : base(eventService, navigationService, navigationFlowService)
        {
            _settingsService = settingsService;
            _sessionService = sessionService;
            CancelCommand = new MvxAsyncCommand(DoCancel);
            CreateProfileCommand = new MvxAsyncCommand(DoCreateProfileCommand);
            SignInCommand = new MvxAsyncCommand(DoSignInCommand);

        }

        public override void ViewAppeared()
        {
            // Example: on a temporary account the first appearance sets the flag and shows the
            // warning; the next appearance, such as a return to this view, clears it and
            // continues. Any other account continues at once.
            if (!_settingsService.TemporaryAccount || _isRedirected)
            {
                _isRedirected = false;
                // The returned task is not awaited, so base.ViewAppeared runs while the flow is
                // continuing.
                DoCancel();
            }
            else
            {
                _isRedirected = true;
            }
            base.ViewAppeared();
        }

        private Task DoCancel()
        {
            // Marks the warning as handled in the shared onboarding parameters before the flow
            // continues.
            OnboardingParameters.SkipTemporaryAccountWarning = true;
            return NavigationFlowService.Continue(OnboardingParameters);
        }

        public IMvxAsyncCommand CancelCommand { get; }

        public IMvxCommand CreateProfileCommand { get; }
        private async Task DoCreateProfileCommand()
        {
            IsSignInClicked = true;
            await _sessionService.EndActivity();
            await DoForceCloseActivityFlow();
        }

        public IMvxCommand SignInCommand { get; }
        private async Task DoSignInCommand()
        {
            // Sign-in also sets the redirect flag, so a later appearance of this view continues
            // the flow instead of warning again.
            _isRedirected = true;
            IsSignInClicked = true;
            await _sessionService.EndActivity();
            await DoForceCloseActivityFlow();
        }


        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        bool _isSignInClicked;
        public bool IsSignInClicked
        {
            get => _isSignInClicked;
            set
            {
                // SignInCommand is notified on every set, even when SetProperty finds the value
                // unchanged.
                SetProperty(ref _isSignInClicked, value);
                SignInCommand.RaiseCanExecuteChanged();
            }
        }
    }
}
